// Stand-in for the ClockStone Audio Toolkit asset-store package, written from this game's calls. No sound
// device is here: it keeps what plays (one music at a time) and the volumes, and logs each play.
using UnityEngine;
using System.Collections.Generic;

public class AudioObject : MonoBehaviour { }

public class AudioController : MonoBehaviour
{
	static readonly HashSet<string> playing = new HashSet<string> ();
	static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float> ();
	static string music;
	public static float GlobalVolume { get; private set; } = 1f;
	public static readonly List<string> Played = new List<string> ();
	public static string CurrentMusic { get { return music; } }

	public static AudioObject Play (string audioID) { return Play (audioID, 1f); }
	public static AudioObject Play (string audioID, float volume, float delay = 0, float startTime = 0)
	{
		playing.Add (audioID);
		Played.Add (audioID);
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
	public static void SetCategoryVolume (string name, float volume) { categoryVolumes [name] = volume; }
	public static void SetGlobalVolume (float volume) { GlobalVolume = volume; }
}
