using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds prefab references and a count; every lifecycle method here is empty.
/// </summary>
public class PrefabLoader : MonoBehaviour {
	public GameObject[] prefab;
	public int objectCount;
	
	void OnEnable () {
	} //end if OnEnable
	
	void OnDisable () {
	} //end if OnDisable
	
	void Awake () {
	} //end if Awake

	void Start () {
	} //end if Start
	
	private void LoadObjects() {
	}
}
