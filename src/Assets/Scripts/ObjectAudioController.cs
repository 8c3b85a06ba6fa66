/*
 * Has no behaviour, because its Start method is empty.
 */
using UnityEngine;

public class ObjectAudioController : MonoBehaviour {
	void Start () {
	}
}
