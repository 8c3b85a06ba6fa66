using UnityEngine;

/// <summary>
/// Turns a world map between three stops, "japan", "rio" and "udine", when a drag that ends on a
/// "ball" object goes left or right. Tapping a "target" while at "rio" loads "Chapter Select".
/// state holds the current stop, and pressedEnable lets one tap act until the next turn.
/// </summary>
public class WorldMapController : MonoBehaviour {
	
	float rotateSpeed;
	float rotateSpeedModifier = 1f;
	float rotateTime = 0.8f;
	bool pressedEnable;
	
	string state;
	
	
	// Use this for initialization
	void Start () {
		transform.Rotate(0,0,0);
		
		state = "japan";
		pressedEnable = true;
	}
	
	void OnEnable()
	{
		Gesture.onDraggingEndE += OnDragEnd;
		Gesture.onMouse1E += OnPressed;
		Gesture.onTouchE += OnPressed;
	}
	
	void OnDisable()
	{
		Gesture.onDraggingEndE -= OnDragEnd;
		Gesture.onMouse1E -= OnPressed;
		Gesture.onTouchE -= OnPressed;
	}
	
	void OnPressed(Vector2 pos)
	{
		
		Ray ray = Camera.main.ScreenPointToRay(pos);

		RaycastHit hit;

		if( pressedEnable && Physics.Raycast(ray, out hit, Mathf.Infinity) )
		{

			if(hit.transform.tag == "target")
			{
				Debug.Log(state);
				// Cleared on any target hit, so later taps do nothing until a drag turn sets it
				// again.
				pressedEnable = false;
				if(state == "rio")
					Application.LoadLevel("Chapter Select"); 
			}
		}
			

	}
	
	void OnDragEnd(DragInfo dragInfo)
	{
		Ray ray = Camera.main.ScreenPointToRay(dragInfo.pos);
		
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if(hit.transform.tag == "ball"){
				
				// Z angles are japan 0, rio 101 and udine 238. A leftward drag (negative x) goes
				// japan to rio to udine to japan, a rightward drag goes the other way, and a drag
				// with zero x does nothing.
				switch( state ){
					
				case "japan" : 
					if(dragInfo.delta.x < 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 101), rotateTime);
						state = "rio";
						pressedEnable = true;
					}
					if(dragInfo.delta.x > 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 238), rotateTime);
						state = "udine";
						pressedEnable = true;
					}
					break;
				case "rio" : 
					if(dragInfo.delta.x < 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 238), rotateTime);
						state = "udine";
						pressedEnable = true;
					}
					if(dragInfo.delta.x > 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 0), rotateTime);
						state = "japan";
						pressedEnable = true;
					}
					break;
				case "udine" : 
					if(dragInfo.delta.x < 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 0), rotateTime);
						state = "japan";
						pressedEnable = true;
					}
					if(dragInfo.delta.x > 0) {
						iTween.RotateTo(this.gameObject, new Vector3(0, 0, 101), rotateTime);
						state = "rio";
						pressedEnable = true;
					}
					break;
				}	
				
				
			}
		}
	}
}
