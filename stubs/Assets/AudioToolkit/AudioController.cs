// Stand-in for the ClockStone Audio Toolkit asset-store package, written from this game's calls. No sound
// device is here: it keeps what plays (one music at a time) and the global volume, and logs each play.
// A new start (Host.Reset) begins at full volume with nothing playing.
using UnityEngine;
using System.Collections.Generic;

public class AudioObject : MonoBehaviour { }

public class AudioController : MonoBehaviour
{
	static readonly HashSet<string> playing = new HashSet<string> ();
	static string music;
	public static float GlobalVolume { get; private set; } = 1f;

	static AudioController () { Host.Resetting += () => { playing.Clear (); music = null; GlobalVolume = 1f; }; }

	public static AudioObject Play (string audioID) { return Play (audioID, 1f); }
	public static AudioObject Play (string audioID, float volume, float delay = 0, float startTime = 0)
	{
		playing.Add (audioID);
		Debug.Log ("Audio: play " + audioID);
		return null;
	}
	public static AudioObject Play (string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay = 0, float startTime = 0)
	{
		return Play (audioID, volume, delay, startTime);
	}
	public static AudioObject PlayMusic (string audioID, float volume = 1, float delay = 0, float startTime = 0)
	{
		if (music != null) playing.Remove (music);
		music = audioID;
		return Play (audioID, volume, delay, startTime);
	}
	public static bool IsPlaying (string audioID) { return playing.Contains (audioID); }
	public static bool Stop (string audioID)
	{
		if (audioID == music) music = null;
		return playing.Remove (audioID);
	}
	public static void SetCategoryVolume (string name, float volume) { }
	public static void SetGlobalVolume (float volume) { GlobalVolume = volume; }
}
