/*
 * Builds a grid of waypoints along each line object at startup and publishes it through static
 * fields, so other scripts can read columnCount, stepPerLine and the waypoint list. Awake clamps
 * the row count, then places rowCount evenly spaced waypoints from one end of each line to the
 * other. Update recolors each waypoint gizmo blue while active, or back to its stored red shade.
 */
using UnityEngine;
using System.Collections.Generic;

public class GladiatorGameController : MonoBehaviour {

	// public variable
	public GameObject[] lines;
	public GameObject waypointPrefab;
	
	public int rowCount = 15;
	
	// private variable
	public static int columnCount;
	public static int stepPerLine;
	
	private float lineLength = 0;
	private float stepLength = 0;
	private float zeroPositionThreshold = 0;
	
	public static List<Waypoint> waypoints;
	
	//==========
	
	void Awake () {
		SetStaticVariable();
		
		MakeWayPoint();
	}
	// Use this for initialization
	void Start () {
	}
	
	//===event===
	void OnEnable() {
		EnableEventListener();
	}
	
	void OnDisable() {
		DisableEventListener();
	}
	
	//set static variable before everthing, ex. columnCount
	void SetStaticVariable() {
		
		// At least two rows are needed because the spacing divides by stepPerLine - 1.
		if (rowCount < 2) {
			rowCount = 2;
		}
		
		stepPerLine = rowCount;
		columnCount = lines.Length;
	}

	// Update is called once per frame
	void Update () {
		ChangeWaypointColor();
	}
	
	//===update===
	void FixedUpdate() {
	}
	
	void LateUpdate() {
	}
	
	void EnableEventListener() {
		Gesture.onMouse1UpE		+= OnMousePressed;
	}
	
	void DisableEventListener() {
		Gesture.onMouse1UpE		-= OnMousePressed;
	}
	
	void OnMousePressed(Vector2 pos) {
	}
	
	void MakeWayPoint() {
		
		waypoints = new List<Waypoint>();
		
		// loop through line
		for(int i=0; i < lines.Length; i++) {
			
			lineLength = ( lines[i].transform.localScale.z );
			stepLength = ( lineLength / (stepPerLine - 1) );
			
			zeroPositionThreshold = ( lines[i].transform.position.z );
			
			float halfLength = ( lineLength / 2.0f );
			
			
			// loop on line distance
			for(int k=0; k< stepPerLine; k++) {
				GameObject waypointObj = Instantiate(waypointPrefab) as GameObject;
				
				// waypoint color debug
				float myColor = 0.1f * k;
				Color changeColor = new Color(myColor,0f,0f);
				waypointObj.GetComponent<Gizmo>().color = changeColor;
				
				// Example: line scale z 14 and 15 rows give step 1 and half length 7, so k runs
				// from z 7 down to -7; dividing by the scale 14 turns that into local 0.5 to -0.5
				// under the scaled parent.
				float calculateZ = (halfLength - (stepLength * k));
				
				waypointObj.transform.parent = lines[i].transform;
				waypointObj.transform.localPosition = new Vector3(0, 0, ( calculateZ / lines[i].transform.localScale.z ));
				
				// make waypoint and store them to list
				Waypoint createWaypoint = new Waypoint(k, i, waypointObj, false, changeColor);
				
				waypoints.Add(createWaypoint);
			}
		}
	}
	
	void ChangeWaypointColor() {
		foreach(Waypoint var in waypoints) {
			Gizmo objGizmo = var.WaypointGameobject.GetComponent<Gizmo>();
			if(var.IsActive) {
				objGizmo.color = Color.blue;
			}
			else {
				objGizmo.color = var.GetColor;
			}
		}
	}
}
