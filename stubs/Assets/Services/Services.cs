// Stand-ins for the game's online services, which are not rebuilt: AdsManager (ads), MatchmakingController
// (multiplayer) and SocialController (Facebook posting). Each logs what it was asked and reaches no network:
// a Facebook post shows the game's posting notice (EventManager.TryPost) and, a frame later, fails.
using UnityEngine;
using System.Collections;

public class AdsManager : MonoBehaviour
{
	static AdsManager instance;
	public static AdsManager Instance { get { if (instance == null) instance = new AdsManager (); return instance; } }
	public void DisplayAds () { Debug.Log ("AdsManager: display ads (no ad service here)"); }
}

public class MatchmakingController : MonoBehaviour
{
	public static MatchmakingController instance;
	void Awake () { instance = this; }
	public static void ShowMatchmakingDashboard () { Debug.Log ("Matchmaking: show dashboard (no multiplayer service here)"); }
	public void AbortMultiplayerGame () { Debug.Log ("Matchmaking: abort game"); }
	public void EndMultiplayerGame (int score) { Debug.Log ("Matchmaking: end game with " + score); }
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
