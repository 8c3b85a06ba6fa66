/*
 * A component holding one color, white unless set; it has no behavior.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {

	public Color color = Color.white;
}
