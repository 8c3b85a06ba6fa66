using UnityEngine;

/// <summary>
/// Logs at start how many children of level tagged "target" are named "can", "cola_can", "bottle"
/// and "pot". The float counters go only to the debug log.
/// </summary>
public class TargetCounter : MonoBehaviour {

	public GameObject level;
	
	private float countCan;
	private float countColaCan;
	private float countBottle;
	private float countPot;
	
	// Use this for initialization
	void Start () {
		Transform[] allTransforms = level.transform.GetComponentsInChildren<Transform>();
		
		
		foreach (Transform child in allTransforms)
		{
			// Names other than these four, such as "bottle_cola" or "flowerpot_empty", are not
			// counted.
			if (child.tag == "target"){					
				switch (child.name)
				{
				case "can":
					countCan++;
					break;
					
				case "cola_can":
					countColaCan++;
					break;
					
				case "bottle":
					countBottle++;
					break;
					
				case "pot":
					countPot++;
					break;
				}
			}
		}
		
		Debug.Log("can : " + countCan);
		Debug.Log("cola can : " + countColaCan);
		Debug.Log("bottle : " + countBottle);
		Debug.Log("pot : " + countPot);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
