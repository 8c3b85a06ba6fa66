using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks a random set of placeholder objects in three distance bands and puts a randomly chosen
/// prefab at each picked spot. Awake collects the placeholders by the tags "targetNEAR",
/// "targetMED" and "targetFAR". Start reads the per-band amounts for the current level, stage and
/// challenge and caps them at the number of placeholders found. RandomActiveTargets hides all
/// placeholders, activates exactly that many per band and calls SpawnPrefabs, which clones one
/// prefab per active placeholder and raises OnSpawnFinished.
/// </summary>
public class TargetSpawner : MonoBehaviour {
	
	private GameObject level;
	public List<GameObject> targetPrefabs;
	
	private LevelData levelData;
	private LevelDetails levelDetail;

	private List<GameObject> nearList;
	private List<GameObject> medList;
	private List<GameObject> farList;
	
	private int limitNear, limitMed, limitFar;

    private int _lvl;
    private int _stg;
    private int _chl;


    private GameObject[] cloneNear,cloneMed,cloneFar;
	
	
	void Awake() 
	{
		// FindGameObjectsWithTag returns only active objects, so these lists must be filled before
		// RandomActiveTargets hides the placeholders.
		nearList = GameObject.FindGameObjectsWithTag("targetNEAR").ToList<GameObject>();
		medList = GameObject.FindGameObjectsWithTag("targetMED").ToList<GameObject>();
		farList = GameObject.FindGameObjectsWithTag("targetFAR").ToList<GameObject>();
		
		level = GameObject.Find("Level");
	}

	void Start()
	{
        _lvl = SingletonMonoBehaviour<GameController>.Instance.level;
        _stg = SingletonMonoBehaviour<GameController>.Instance.stage;
        _chl = SingletonMonoBehaviour<GameController>.Instance.challenge;
		
		GameObject levelObject = GameObject.FindGameObjectWithTag("Level Data");
		levelData = levelObject.GetComponent<LevelData>();
		
		levelDetail = levelData.getLevelInfo(_lvl, _stg);
        
		limitNear = levelDetail.targetAmtsNear [_chl];
		limitMed = levelDetail.targetAmtsMedium [_chl];
		limitFar = levelDetail.targetAmtsFar [_chl];



		// Capping keeps the random draw from wanting more placeholders than exist; for example, 6
		// wanted with 4 found gives 4.
		if (limitNear > nearList.Count) 
		{
			limitNear = nearList.Count;
		}
		
		if (limitMed > medList.Count) 
		{
			limitMed = medList.Count;
		}
		
		if (limitFar > farList.Count) 
		{
			limitFar = farList.Count;
		}

		RandomActiveTargets();
	}
	
	void SpawnPrefabs()
	{
		// Sized by the capped limits, which equal the number of placeholders left active in each
		// band.
		cloneNear = new GameObject[limitNear];
		cloneMed = new GameObject[limitMed];
		cloneFar = new GameObject[limitFar];
	
		int count = 0;
		
		foreach (GameObject child in nearList)
		{
			if(child.active) {
				// With int bounds Random.Range excludes the maximum, so the index runs from 0 to
				// Count−1.
				int index = UnityEngine.Random.Range(0, targetPrefabs.Count);
				cloneNear[count] = Instantiate(targetPrefabs[index]) as GameObject;
				// The clone takes the placeholder's parent and local position, so it lands on that
				// spot; the rotation is not copied.
				cloneNear[count].transform.parent = child.transform.parent;
				cloneNear[count].transform.localPosition = child.transform.localPosition;
				count++;
			}
		}
		
		count = 0;
		
		foreach (GameObject child in medList)
		{
			if(child.active) {
				int index = UnityEngine.Random.Range(0, targetPrefabs.Count);
				cloneMed[count] = Instantiate(targetPrefabs[index]) as GameObject;
				cloneMed[count].transform.parent = child.transform.parent;
				cloneMed[count].transform.localPosition = child.transform.localPosition;
				count++;
			}
		}
		
		count = 0;
		
		foreach (GameObject child in farList)
		{
			if(child.active) {
				int index = UnityEngine.Random.Range(0, targetPrefabs.Count);
				cloneFar[count] = Instantiate(targetPrefabs[index]) as GameObject;
				cloneFar[count].transform.parent = child.transform.parent;
				cloneFar[count].transform.localPosition = child.transform.localPosition;
				count++;
			}
		}


		EventManager.OnSpawnFinished();
	}
	
	void RandomActiveTargets()
	{	
		foreach (GameObject child in nearList)
		{
			child.SetActiveRecursively(false);
		}
		foreach (GameObject child in medList)
		{
			child.SetActiveRecursively(false);
		}
		foreach (GameObject child in farList)
		{
			child.SetActiveRecursively(false);
		}
		
		// Random indexes are drawn until the band has limitNear active; hitting an already active
		// one just draws again. Example: 4 placeholders, a limit of 2 and rolls 1, 1, 3 activate
		// indexes 1 and 3.
		while(CountActiveTargets(nearList) < limitNear)
		{
			int r = UnityEngine.Random.Range(0, nearList.Count);
			if(!nearList[r].active) nearList[r].SetActiveRecursively(true);
		}
		while(CountActiveTargets(medList) < limitMed)
		{
			int r = UnityEngine.Random.Range(0, medList.Count);
			if(!medList[r].active) medList[r].SetActiveRecursively(true);
		}
		while(CountActiveTargets(farList) < limitFar)
		{
			int r = UnityEngine.Random.Range(0, farList.Count);
			if(!farList[r].active) farList[r].SetActiveRecursively(true);
		}
		
		SpawnPrefabs();
	}
	
	/// <summary>
	/// Called once per loop test above, so every draw rescans the whole list.
	/// </summary>
	int CountActiveTargets(List<GameObject> list)
	{
		int count = 0;
		
		foreach (GameObject child in list)
		{
			if(child.active) count++;
		}
		
		return count;
	}
	
	void OnButtonPressed()
	{
	}
}
