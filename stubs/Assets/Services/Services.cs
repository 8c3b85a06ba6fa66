// Stand-ins for the game's online services, which are not rebuilt: AdsManager (ads), MatchmakingController
// (multiplayer) and SocialController (Facebook posting). Each logs what it was asked and reaches no network:
// a Facebook post shows the game's posting notice (EventManager.TryPost) and, a frame later, fails.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdsManager : MonoBehaviour
{
	static AdsManager instance;
	public static readonly List<string> Requests = new List<string> ();
	public static AdsManager Instance { get { if (instance == null) instance = new AdsManager (); return instance; } }
	public void DisplayAds () { Requests.Add ("DisplayAds"); Debug.Log ("AdsManager: display ads (no ad service here)"); }
}

public class MatchmakingController : MonoBehaviour
{
	public static MatchmakingController instance;
	public static readonly List<string> Requests = new List<string> ();
	void Awake () { instance = this; }
	public static void ShowMatchmakingDashboard () { Requests.Add ("ShowMatchmakingDashboard"); Debug.Log ("Matchmaking: show dashboard (no multiplayer service here)"); }
	public void AbortMultiplayerGame () { Requests.Add ("AbortMultiplayerGame"); Debug.Log ("Matchmaking: abort game"); }
	public void EndMultiplayerGame (int score) { Requests.Add ("EndMultiplayerGame " + score); Debug.Log ("Matchmaking: end game with " + score); }
}

public class SocialController : MonoBehaviour
{
	static SocialController instance;
	public static SocialController Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("SocialController");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<SocialController> ();
			}
			return instance;
		}
	}
	public void PostToFacebook (string message)
	{
		Debug.Log ("Social: post to Facebook (no network here): " + message);
		EventManager.TryPost ("facebook");
		StartCoroutine (PostFailed ());
	}
	IEnumerator PostFailed ()
	{
		yield return null;
		EventManager.PostNotification (0, false);
	}
}
