// Stand-in for Cartoon FX's CFX_SpawnSystem (Jean Moreno), written from this game's calls: a pool that
// reuses an inactive instance of a prefab, or makes one.
using UnityEngine;
using System.Collections.Generic;

public class CFX_SpawnSystem : MonoBehaviour
{
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>> ();

	public static GameObject GetNextObject (GameObject sourceObj, bool activateObject = true)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue (sourceObj, out pool)) pools [sourceObj] = pool = new List<GameObject> ();
		pool.RemoveAll (o => o == null);
		GameObject next = pool.Find (o => !o.activeSelf);
		if (next == null) {
			next = (GameObject)Instantiate (sourceObj);
			pool.Add (next);
		}
		if (activateObject) next.SetActive (true);
		return next;
	}
}
