/*
 * Hides every child of level tagged "target", then randomly re-shows a capped number of each of
 * five kinds of target and raises EventManager.OnSpawnFinished. Start does all of it in one pass.
 * A first scan counts each kind by name and counts children tagged "targetNonRandom" as fixed
 * ones, which are left as they are. The max fields then hold how many random candidates each kind
 * has, and the count fields are reused as the number re-shown so far. Each kind's quota is
 * targetLimit minus its fixed ones, capped at its candidates, and repeated passes fill it at
 * random.
 */
using UnityEngine;
using System.Collections.Generic;


public class RandomSpawn : MonoBehaviour {
	
	public GameObject level;
	/// <summary>
	/// Total wanted per kind, including the fixed "targetNonRandom" ones, which are subtracted
	/// before the random draw.
	/// </summary>
	public int targetLimit = 4;

	/// <summary>
	/// Chance that one hidden candidate is re-shown during a single pass over targetList.
	/// </summary>
	private float randomProb = 0.30f;

	/// <summary>
	/// Hidden "target" children in hierarchy order; the draw loops pick from it by name.
	/// </summary>
	private List<GameObject> targetList;

	private int maxCola, maxBottle, maxPot, maxCan, maxPizza;
	private int countCola, countBottle, countPot, countCan, countPizza;
	/// <summary>
	/// Fixed per-kind counts from "targetNonRandom" children, which are neither hidden nor added to
	/// targetList.
	/// </summary>
	private int limitCola, limitBottle, limitPot, limitCan, limitPizza;

	void Start () 
	{
		countCola = countBottle = countPot = countCan = countPizza = 0;
		limitCola = limitBottle = limitPot = limitCan = limitPizza = 0;
		
		targetList = new List<GameObject>();
		
		Transform[] allTransforms = level.transform.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in allTransforms)
		{
			if (child.tag == "target") 
			{	
				switch (child.name)
				{
				case "cola_can":
					countCola++;
					break;
					
				// Both bottle names count as one kind here and in the bottle draw below.
				case "bottle":
				case "bottle_cola":
					countBottle++;
					break;
					
				case "flowerpot_empty":
					countPot++;
					break;
					
				case "can":
					countCan++;
					break;
					
				case "pizza_box":
					countPizza++;
					break;
				}
				// Deactivated before being listed, so the !active test in the draw loops treats
				// every listed object as available at first.
				child.gameObject.SetActiveRecursively(false);
				targetList.Add(child.gameObject);
			}
			
			if (child.tag == "targetNonRandom") 
			{	
				switch (child.name)
				{
				case "cola_can":
					countCola++;
					limitCola++;
					break;
					
				case "bottle":
				case "bottle_cola":
					countBottle++;
					limitBottle++;
					break;
					
				case "flowerpot_empty":
					countPot++;
					limitPot++;
					break;
					
				case "can":
					countCan++;
					limitCan++;
					break;
					
				case "pizza_box":
					countPizza++;
					limitPizza++;
					break;
				}
			}
		}
		
		// Random candidates per kind are all found minus the fixed ones. Example: 5 cola_can with
		// 1 of them tagged targetNonRandom gives maxCola 4.
		maxPot = countPot - limitPot;
		maxBottle = countBottle - limitBottle;
		maxCola = countCola - limitCola;
		maxCan = countCan - limitCan;
		maxPizza = countPizza - limitPizza;

		// From here on the count fields mean how many of each kind have been re-shown.
		countPot = countBottle = countCola = countCan = countPizza = 0;
		
		int tempLimit;
		
		tempLimit = targetLimit;
		
		if (maxCola > 0) 
		{
			// Example: targetLimit 4 and limitCola 1 give a quota of 3; with maxCola 2 it is cut
			// to 2.
			tempLimit -= limitCola;
			if (tempLimit > maxCola) 
			{
				tempLimit = maxCola;
			}
			
			// Each pass walks the whole list and gives each hidden cola_can a 30% chance. Passes
			// repeat until the quota is reached, so which ones appear differs from run to run.
			do
			{
				foreach (GameObject child in targetList)
				{						
					if (child.name == "cola_can" && countCola < tempLimit)
					{	
						if (Random.value < randomProb && !child.active)
						{
							child.gameObject.SetActiveRecursively(true);
							countCola++;
						}
					}
				}
			} while (countCola < tempLimit);
		}
		
		// Reset to the full limit, because the previous kind reduced tempLimit.
		tempLimit = targetLimit;
		
		if (maxBottle > 0)
		{
			tempLimit -= limitBottle;
			if (tempLimit > maxBottle) 
			{
				tempLimit = maxBottle;
			}
			
			do
			{
				foreach (GameObject child in targetList)
				{
					if (child.name == "bottle" || child.name == "bottle_cola") 
					{
						if (countBottle < tempLimit)
						{
							if (Random.value < randomProb && !child.active)
							{
								child.gameObject.SetActiveRecursively(true);
								countBottle++;
							}
						}
					}
				}	
			} while (countBottle < tempLimit);
		}
		
		tempLimit = targetLimit;
		
		if (maxPot > 0)
		{
			tempLimit -= limitPot;
			if (tempLimit > maxPot) 
			{
				tempLimit = maxPot;
			}
			
			do
			{
				foreach (GameObject child in targetList)
				{						
					if (child.name == "flowerpot_empty" && countPot < tempLimit)
					{			
						if (Random.value < randomProb && !child.active)
						{
							child.gameObject.SetActiveRecursively(true);
							countPot++;
						}
					}
				}
			} while (countPot < tempLimit);
		}
		
		tempLimit = targetLimit;
		
		if (maxCan > 0)
		{
			tempLimit -= limitCan;
			if (tempLimit > maxCan) 
			{
				tempLimit = maxCan;
			}
			
			do
			{
				foreach (GameObject child in targetList)
				{						
					if (child.name == "can" && countCan < tempLimit)
					{							
						if (Random.value < randomProb && !child.active)
						{
							child.gameObject.SetActiveRecursively(true);
							countCan++;
						}
					}
				}
			} while (countCan < tempLimit);
		}

		tempLimit = targetLimit;
		
		if (maxPizza > 0)
		{
			tempLimit -= limitPizza;
			if (tempLimit > maxPizza) 
			{
				tempLimit = maxPizza;
			}
			
			do
			{
				foreach (GameObject child in targetList)
				{						
					if (child.name == "pizza_box" && countPizza < tempLimit)
					{							
						if (Random.value < randomProb && !child.active)
						{
							child.gameObject.SetActiveRecursively(true);
							countPizza++;
						}
					}
				}
			} while (countPizza < tempLimit);
		}

		// Signals through EventManager that every kind has been placed.
		EventManager.OnSpawnFinished();
	}
	

}
