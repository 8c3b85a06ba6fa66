// Stand-ins for the game's online services, which are not rebuilt: AdsManager (ads), MatchmakingController
// (multiplayer) and SocialController (Facebook posting). Each logs what it was asked and reaches no network.
using UnityEngine;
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
	public static readonly List<string> Posts = new List<string> ();
	public static SocialController Instance { get { if (instance == null) instance = new SocialController (); return instance; } }
	public void PostToFacebook (string message) { Posts.Add (message); Debug.Log ("Social: post to Facebook (no network here): " + message); }
}
