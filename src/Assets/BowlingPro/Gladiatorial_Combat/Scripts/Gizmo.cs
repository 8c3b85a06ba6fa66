using UnityEngine;

public class Gizmo : MonoBehaviour {

	public Color color = Color.white;

	void OnDrawGizmos ()
	{
		Gizmos.color = color;
	}
}
