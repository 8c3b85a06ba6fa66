using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hides every child that has a collider and re-shows initialSpawn of them at random. After that it
/// shows one more hidden child each time EventManager reports a ball trigger. SpawnChild gives each
/// hidden child a 30% chance per pass and stops when enough are shown or none are left hidden.
/// </summary>
public class StackRandomSpawn : MonoBehaviour {
		
	public int initialSpawn = 5;

	private List<GameObject> targetList;

	void Start () 
	{
		targetList = new List<GameObject>();
		
		// GetComponentsInChildren also returns this object's own collider, if it has one.
		foreach (Collider child in transform.GetComponentsInChildren<Collider>())
		{
			targetList.Add(child.gameObject);
			child.gameObject.SetActiveRecursively(false);
		}
		
		SpawnChild(initialSpawn);
	}
	
	void SpawnChild (int spawnCount) 
	{
		int count = 0;
		float randomProb = 0.30f;
		
		do
		{
			foreach (GameObject child in targetList)
			{
				if(count < spawnCount)
				{
					if (Random.value < randomProb && !child.active)
					{
						child.SetActiveRecursively(true);
						count++;
					}
				}
			}	
		} while (count < spawnCount && targetList.Exists(t => !t.active));
	}
	
	void OnEnable()
	{
		EventManager.onBallTriggerE += BallHit;
	}
	
	void OnDisable()
	{
		EventManager.onBallTriggerE -= BallHit;
	}
	
	void BallHit(Collider collider) 
	{
		SpawnChild(1);
	}

}
