using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Collects target objects that enter this trigger area, hides them, and then re-shows a random
/// subset sized by the current level data. Start reads chapter, stage and challenge from
/// GameController, takes this area's amount by the object's name, and starts AsyncLoadTarget.
/// During that coroutine's short wait, OnTriggerEnter collects and hides overlapping objects whose
/// tag contains "target". After the draw the collider stops being a trigger, the area object is
/// deactivated and OnSpawnFinished is raised.
/// </summary>
public class RandomSpawnArea : MonoBehaviour {
	
	public GameObject level;
	private LevelData levelData;
	private LevelDetails levelDetail;


	/// <summary>
	/// Stays 4 if the object's name is none of "AREA_near", "AREA_medium" or "AREA_far".
	/// </summary>
	private int targetLimit = 4;

	private float randomProb = 0.2f;
	private List<GameObject> targetList;
	
	private int maxCount, count;
	private int limitCount;

	private int levelChapter;
	private int levelStage;
	private int challengeType;
	
	void Start () {
		targetList = new List<GameObject>();
		
		maxCount = count = limitCount = 0;

		level = GameObject.Find("Level");

		levelChapter = SingletonMonoBehaviour<GameController>.Instance.level;
		levelStage = SingletonMonoBehaviour<GameController>.Instance.stage;
		challengeType = SingletonMonoBehaviour<GameController>.Instance.challenge;

		GameObject levelObject = GameObject.FindGameObjectWithTag("Level Data");
		levelData = levelObject.GetComponent<LevelData>();
		levelDetail = levelData.getLevelInfo(levelChapter, levelStage);

		switch(gameObject.name){
			case "AREA_near":
				targetLimit = levelDetail.targetAmtsNear[challengeType];
				break;
			case "AREA_medium":
				targetLimit = levelDetail.targetAmtsMedium[challengeType];
				break;
			case "AREA_far":
				targetLimit = levelDetail.targetAmtsFar[challengeType];
				break;
		}

		StartCoroutine(AsyncLoadTarget());
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Contains matches any tag with "target" in it, so "targetNonRandom" objects are collected
		// too.
		if (collider.gameObject.tag.Contains("target"))
		{
			targetList.Add(collider.gameObject);
			collider.gameObject.SetActiveRecursively(false);
			count++;
		}
	}

	IEnumerator AsyncLoadTarget()
	{
		// The wait gives trigger events time to fire, so that count holds the objects inside the
		// area before the draw starts.
		yield return new WaitForSeconds(0.001f);
		
		// count is reused: first the number collected, then the number re-shown.
		maxCount = count;
		count = 0;
		
		int tempLimit;
		
		tempLimit = targetLimit;
		
		if (maxCount > 0) 
		{
			// Example: a limit of 4 with 3 objects collected shows all 3.
			if (tempLimit > maxCount) 
			{
				tempLimit = maxCount;
			}
			
			do
			{
				foreach (GameObject child in targetList)
				{						
					if (count < tempLimit)
					{	
						if (Random.value < randomProb && !child.active)
						{
							child.gameObject.SetActiveRecursively(true);
							count++;
						}
					}
				}
			} while (count < tempLimit);
		}
		
		this.gameObject.collider.isTrigger = false;
		this.gameObject.SetActiveRecursively(false);
		
		EventManager.OnSpawnFinished();
	}
}
