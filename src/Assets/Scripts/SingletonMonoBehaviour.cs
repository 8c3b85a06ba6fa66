/*
 * The first T whose Awake runs becomes Instance and survives scene loads; any later copy destroys
 * its GameObject. Instance is null until then, and a subclass that overrides Awake must call
 * base.Awake.
 */
using UnityEngine;


public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance = null;
	
	//Singleton property
	public static T Instance
	{
		get { return instance; }
	}
	
	//===============FOR SINGLETON CLASS==========================
	protected virtual void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		else
		{
			instance = this as T;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
}
