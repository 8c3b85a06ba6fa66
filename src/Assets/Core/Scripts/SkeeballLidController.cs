using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Shows numberOfLids randomly chosen objects tagged "lid" at start and, when autoRandom is set,
/// reshuffles them every delay seconds. Each shuffle hides all lids, then SetLids re-shows them,
/// giving each hidden lid a 20% chance per pass until enough are shown.
/// </summary>
public class SkeeballLidController : MonoBehaviour
{
	public bool autoRandom = false;
	public float delay = 3f;
	public int numberOfLids = 3;

	private float randomProb = 0.2f;

	GameObject[] lids;

	void Start ()
	{
		lids = GameObject.FindGameObjectsWithTag("lid");
		DisableLids();
		SetLids(numberOfLids);

		if(autoRandom)
		{
			StartCoroutine(LoadLids());
		}
	}
		
	void SetLids(int activeLids) 
	{
		int count = 0;
		
		if (lids.Length > 0)
		{
			// Capped at the lids found; for example, numberOfLids 3 with only 2 lids shows both.
			if(activeLids > lids.Length)
				activeLids = lids.Length;
			
			do
			{
				foreach (GameObject child in lids)
				{							
					if (count < activeLids)
					{							
						if (UnityEngine.Random.value < randomProb && !child.active)
						{
							child.SetActiveRecursively(true);
							count++;
						}
					}
				}
			} while (count < activeLids);
		}
	}
		
	void DisableLids() 
	{
		foreach (GameObject child in lids)
		{
			child.SetActiveRecursively(false);
		}
	}

	
	IEnumerator LoadLids()
	{
		// autoRandom is checked once per cycle, so clearing it ends the reshuffling after the
		// current wait.
		while(autoRandom)
		{
			yield return new WaitForSeconds(delay);
			
			DisableLids();
			SetLids(numberOfLids);
		}
	
	}

}
