/*
 * Moves a trail object under the finger during a swipe that began on the ball, and colors it by
 * how long the swipe has lasted. gameButtonEnable gates all of this. It opens when the parameter
 * page closes or the game is extended, and it shuts when the page opens or the game ends.
 */
using UnityEngine;

public class SwipeTrail : MonoBehaviour {
	public Camera swipeCam;
	
	public Material[] materials;
	
	private bool dragEnable = false;
	private bool gameButtonEnable = false;
	private float dragDuration;
	
	void OnEnable(){
		Gesture.onDraggingE += OnDrag;
		Gesture.onDraggingStartE += OnDragStart;
		Gesture.onDraggingEndE += OnDragEnd;
		EventManager.onParamPageOpenE += OnPageOpen;
		EventManager.onParamPageCloseE += OnPageClose;
		EventManager.onBallLaunchE += OnBallLaunch;
		EventManager.onGameOverE += OnGameOver;
		EventManager.onExtendGameE += OnExtendGame;
	}
	
	void OnDisable(){
		Gesture.onDraggingE -= OnDrag;
		Gesture.onDraggingStartE -= OnDragStart;
		Gesture.onDraggingEndE -= OnDragEnd;
		EventManager.onParamPageOpenE -= OnPageOpen;
		EventManager.onParamPageCloseE -= OnPageClose;
		EventManager.onBallLaunchE -= OnBallLaunch;
		EventManager.onGameOverE -= OnGameOver;
		EventManager.onExtendGameE -= OnExtendGame;
	}
	
	void OnDragStart(DragInfo drag){
		if(gameButtonEnable){
			// As in the shooter, only a drag that starts on an object tagged ball draws a trail.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(drag.pos.x, drag.pos.y, 10f));
			RaycastHit hitInfo;
			if(Physics.Raycast(ray, out hitInfo)){
				if(hitInfo.transform.tag == "ball"){
					dragEnable = true;
					dragDuration = Time.time;
				}
			}
		}
	}
	
	void OnDragEnd(DragInfo drag){
		if(gameButtonEnable){
			dragEnable = false;
			// Drag end always returns the trail to the first material.
			transform.GetComponent<TrailRenderer>().material = materials[0];
		}
	}
	
	void OnDrag(DragInfo drag){
		float dDur = Time.time - dragDuration;
		if(dragEnable && gameButtonEnable){
			Vector3 touchPos = swipeCam.ScreenToWorldPoint(new Vector3(drag.pos.x, drag.pos.y, 10f));
			transform.position = touchPos;
			
			// From 0.13 to 0.32 s the trail uses the second material, and from 0.32 s on the
			// first. Before 0.13 s it keeps its current material. This window roughly matches the
			// shooter's 0.14 to 0.3 s range without scatter.
			if(dDur > 0.13f && dDur < 0.32f){
				transform.GetComponent<TrailRenderer>().material = materials[1];
			}
			if(dDur >= 0.32f ){
				transform.GetComponent<TrailRenderer>().material = materials[0];
			}
		}
	}
	
	void OnPageOpen(){
		gameButtonEnable = false;
	}
	
	void OnPageClose(){
		gameButtonEnable = true;
	}
	
	void OnBallLaunch(){
		if(gameButtonEnable){
			// A launch stops the trail from following the drag still in progress.
			dragEnable = false;
		}
	}
	
	void OnGameOver(bool isPass){
		gameButtonEnable = false;
	}
	
	void OnExtendGame(){
		gameButtonEnable = true;
	}
}
