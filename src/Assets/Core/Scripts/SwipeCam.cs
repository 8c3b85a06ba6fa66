using UnityEngine;

/// <summary>
/// Turns the level around its vertical axis in small steps when the on-screen left or right arrow
/// is pressed. Mouse and touch presses reach Pressed, which ignores them while a swipe is in
/// progress or while the parameter page is open. Opening the page also hides both arrows. Each step
/// makes the level's rigidbodies kinematic and then rotates the level.
/// </summary>
public class SwipeCam : MonoBehaviour {
	
	public GameObject level;
	public GUITexture leftArrow;
	public GUITexture rightArrow;

	/// <summary>
	/// Base step in degrees; a button step is twice this, 0.2 degrees.
	/// </summary>
	private float rotYSpeedModifier = 0.1f;

	private float dist;
	private float height;

	private float orbitSpeedY;

	private bool rotateEnable = true;
	
	private bool gameButtonEnable = true;
	
	// Use this for initialization
	void Start () {
		dist = level.transform.localPosition.z;
		height = level.transform.localPosition.y;
	}
	
	void OnEnable()
	{
		Gesture.onMouse1E += Pressed;
		Gesture.onTouchE += Pressed;
		Gesture.onSwipeStartE += OnSwipeStart;
		Gesture.onSwipeEndE += OnSwipeEnd;
		
		EventManager.onParamPageOpenE += OnParamPageOpen;
		EventManager.onParamPageCloseE += OnParamPageClose;
	}
	
	void OnDisable()
	{
		Gesture.onMouse1E -= Pressed;
		Gesture.onTouchE -= Pressed;
		Gesture.onSwipeStartE -= OnSwipeStart;
		Gesture.onSwipeEndE -= OnSwipeEnd;
		
		EventManager.onParamPageOpenE -= OnParamPageOpen;
		EventManager.onParamPageCloseE -= OnParamPageClose;
	}
	
	/// <summary>
	/// Clears rotateEnable when the drag point hits an object tagged "ball". Otherwise it freezes
	/// the level's rigidbodies and sets orbitSpeedY from the horizontal drag delta. Nothing in this
	/// class sets rotateEnable back to true.
	/// </summary>
	void OnDragging(DragInfo dragInfo)
	{
		Ray ray = Camera.main.ScreenPointToRay(dragInfo.pos);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if(hit.transform.tag == "ball"){
				rotateEnable = false;
			}
		}
		
		if(rotateEnable) {
			
			foreach (Rigidbody rigidbody in level.transform.GetComponentsInChildren<Rigidbody>()) 
			{ 
				rigidbody.isKinematic = true;
			}

			orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier * 1.0f;

		}
	}
	
	void Pressed(Vector2 pos)
	{
		if(gameButtonEnable){
			// The left arrow passes false, which gives a positive step; the right arrow gives a
			// negative one.
			if(leftArrow.HitTest(pos))
			{
				RotateScreenRight(false);

			}	
			if(rightArrow.HitTest(pos))
			{
				RotateScreenRight(true);

			}
		}
	}
	
	void OnSwipeStart(SwipeInfo sw)
	{
		gameButtonEnable = false;
		
	}
	
	void OnSwipeEnd(SwipeInfo sw)
	{
		gameButtonEnable = true;
		
	}
	
	void OnParamPageOpen()
	{
		
		gameButtonEnable = false;
		
		leftArrow.enabled = false;
		rightArrow.enabled = false;
	}
	void OnParamPageClose()
	{
		gameButtonEnable = true;
		
		leftArrow.enabled = true;
		rightArrow.enabled = true;
	}

	private void RotateScreenRight(bool condition)
	{
		// Kinematic rigidbodies are not moved by physics while the level turns.
		foreach (Rigidbody rigidbody in level.transform.GetComponentsInChildren<Rigidbody>()) 
		{ 
			rigidbody.isKinematic = true;
		}

		orbitSpeedY = rotYSpeedModifier * 2.0f;
		if (condition) {
			orbitSpeedY = -1.0f * rotYSpeedModifier * 2.0f; 
		}
		
		
		float levelRotationY = level.transform.rotation.eulerAngles.y;

		// Maps the 0 to 360 Euler angle onto −180 to 180 so the clamp works on both sides; for
		// example, 357 becomes −3.
		if ( levelRotationY > 180 ) levelRotationY -= 360;
		
		int clampOrbitAngle = 4;

		// Scene "level_1_2" allows ±10 degrees instead of ±4.
		if( Application.loadedLevelName == "level_1_2" ) clampOrbitAngle = 10; 

		// The current angle is clamped first and the step is added afterwards, so the result can
		// sit one step past the limit. Example with a limit of 4: 4 plus 0.2 gives 4.2, and the
		// next right step clamps 4.2 to 4 and adds 0.2 again, giving 4.2.
		Quaternion targetAngle = Quaternion.Euler(0, Mathf.Clamp(levelRotationY, -clampOrbitAngle, clampOrbitAngle ), 0) * Quaternion.Euler(0,orbitSpeedY,0);
		
		level.transform.rotation = targetAngle;
	}
}
