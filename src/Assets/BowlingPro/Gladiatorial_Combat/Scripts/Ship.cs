/*
 * Moves the object 0.1 units per physics step along its own axes while W, A, S or D is held, and
 * subscribes Pressed to mouse-up gestures while enabled.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
	private const float speed = 0.1f;

	public GameObject projectilePrefab;

	private void OnEnable ()
	{
		Gesture.onMouse1UpE += Pressed;
	}
	
	private void OnDisable ()
	{
		Gesture.onMouse1UpE -= Pressed;
	}

	private void Pressed (Vector2 pos)
	{

	}

	private void FixedUpdate ()
	{
		if (Input.GetKey (KeyCode.W)) {
			transform.Translate (0.0f, speed, 0.0f);
		}
		if (Input.GetKey (KeyCode.A)) {
			transform.Translate (-speed, 0.0f, 0.0f);
		}
		if (Input.GetKey (KeyCode.S)) {
			transform.Translate (0.0f, -speed, 0.0f);
		}
		if (Input.GetKey (KeyCode.D)) {
			transform.Translate (speed, 0.0f, 0.0f);
		}
	}
}
