using UnityEngine;

public class TargetFloatingMovement : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves one unit per second along local x, whatever the frame rate.
		transform.Translate(Time.deltaTime,0f,0f);
	}
}
