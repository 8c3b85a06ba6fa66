using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps targets in the level. When none are left, it activates random spawn nodes, one more each
/// round up to MAX_SPAWN, and spawns a prefab on each.
/// </summary>
public class ContinousRandomSpawn : MonoBehaviour {

	#region Objects
	public List<GameObject> targetPrefabs = null;
	public GameObject particle = null;

	#endregion
	
	#region Variables
	GameObject level = null;
	List<GameObject> targetList = null;
	int targetLimit = 0;
	GameObject[] clone = null;
	#endregion

	private int MAX_SPAWN = 15;

	#region MonoBehaviour methods
	void OnEnable () {
		EventManager.onBallResetPositionE += OnBallReset;
	}

	void OnDisable () {
		EventManager.onBallResetPositionE -= OnBallReset;
	}

	void Awake () {
		level = GameObject.Find("Level");
	}
	
	void Start () {
		targetList = new List<GameObject>();

		//Search for available spawn areas
		foreach (Transform area in level.transform.GetComponentsInChildren<Transform>()) {
			if (area.tag == "targetNEAR" || area.tag == "targetMED" || area.tag == "targetFAR") {
				targetList.Add(area.gameObject);
			}
		}

		clone = new GameObject[MAX_SPAWN];
		// Most stages start with one target; level 1 stages 7 and 11 start with three.
		targetLimit = 1;

		switch (GameController.Instance.level) {
			case 1:
				switch (GameController.Instance.stage) {
					case 7: targetLimit = 3; break;
					case 11: targetLimit = 3; break;
				}
				break;
		}

		RandomActiveTargets();
	} //end Start

	
	void FixedUpdate () {
		// Polled every physics step, so a new round starts as soon as no object tagged target
		// remains.
		LoadObjectIfNone();
	} //end FixedUpdate
	#endregion

	/// <summary>
	/// This method checks if there are no spawned targets
	/// </summary>
	private void LoadObjectIfNone() {
		if (CountObject() == 0) {
			// Each empty round raises the limit by one, capped at MAX_SPAWN and later at the node
			// count.
			targetLimit++;
			if (targetLimit > MAX_SPAWN)
				targetLimit = MAX_SPAWN;

			RandomActiveTargets();
		}
	}

	/// <summary>
	/// Method that spawns prefabs
	/// </summary>
	private void SpawnPrefabs() {
		clone = new GameObject[MAX_SPAWN];
		int i = 0;
		foreach (GameObject target in targetList) {
			if (target.active == true) {
				int random = Random.Range(0,targetPrefabs.Count);
				clone[i] = Instantiate(targetPrefabs[random]) as GameObject;
				// The clone takes the node's parent and local position, so it appears exactly
				// where the node is.
				clone[i].transform.parent = target.transform.parent;
				clone[i].transform.localPosition = target.transform.localPosition;
				i++;
			}
		}

		ShowActiveTargets();
		EventManager.OnSpawnFinished();
	}

	/// <summary>
	/// Method that randomizes which nodes in each level are active and spawns the prefabs on the active nodes
	/// </summary>
	private void RandomActiveTargets() {
		foreach (GameObject target in targetList) {
			target.SetActiveRecursively(false);
		}

		// Capped to the node count; otherwise the loop below could never reach the limit.
		if (targetLimit > targetList.Count)
			targetLimit = targetList.Count;

		// Picks random nodes until enough are active, skipping picks that are already active. With
		// no nodes the limit is 0 and the loop does not run.
		while (CountActiveTargets(targetList) < targetLimit) {
			int rand = Random.Range(0, targetList.Count);
			if (targetList[rand].active == false) {
				targetList[rand].SetActiveRecursively(true);
			}
		}

		SpawnPrefabs();
	}

	/// <summary>
	/// Method to count the number of active spawn area nodes
	/// </summary>
	/// <param name="list"> The list of spawn area nodes</param>
	/// <returns></returns>
	private int CountActiveTargets(List<GameObject> list) {
		int count = 0;

		foreach (GameObject target in list) {
			if (target.active == true) {
				count++;
			}
		}

		return count;
	} //end CountActiveTargets

	/// <summary>
	/// Method to count the number of spawned objects
	/// </summary>
	/// <returns>the number of spawned objects</returns>
	private int CountObject() {
		int count = 0;
		
		foreach (Transform trans in level.transform.GetComponentsInChildren<Transform>()) {
			// Counts by tag only, so every tagged child, colliders included, counts.
			if (trans.tag == "target") {
				count++;
			}
		}
		
		return count;
	} //end CountObject

	/// <summary>
	/// Event for when the show target button is pressed
	/// </summary>
	private void OnButtonPressed() {
		// Destroy is deferred to the end of the frame, so the check below still sees these
		// targets; the respawn comes from a later FixedUpdate.
		foreach (Transform trans in level.transform.GetComponentsInChildren<Transform>()) {
			if (trans.tag == "target") {
				Destroy(trans.gameObject);
			}
		}
		
		LoadObjectIfNone();
	} //end OnButtonPressed

	/// <summary>
	/// Event for when the ball is finished resetting
	/// </summary>
	private void OnBallReset() {
		LoadObjectIfNone();
	} //end OnBallReset

	private void LoadParticle(Vector3 pos) {
	}
	
	private void ShowActiveTargets() {
		foreach (Transform trans in level.transform.GetComponentsInChildren<Transform>()) {
			// Transforms named object_collider get no particle.
			if (trans.tag == "target" && trans.name != "object_collider") {
				GameObject temp = Instantiate(particle,trans.position, Quaternion.identity) as GameObject;
				// Each effect is destroyed after 0.4 seconds.
				Destroy(temp,0.4f);
			}
		}
	}
} //end ContinousRandomSpawn
