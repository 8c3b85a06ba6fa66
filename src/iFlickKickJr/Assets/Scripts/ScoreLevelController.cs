/*
 * Shows the current score on this object's tk2dTextMesh each time onScoreUpdateE fires, ignoring
 * the streak, curve, chain and bounce values.
 */
using UnityEngine;

public class ScoreLevelController : MonoBehaviour {

	tk2dTextMesh textScore;

	void Start () {
		textScore = transform.GetComponent<tk2dTextMesh>();
	}

	void OnEnable(){
		EventManager.onScoreUpdateE	+= ScoreUpdate;
	}
	
	void OnDisable(){
		EventManager.onScoreUpdateE -= ScoreUpdate;
	}
	
	void ScoreUpdate(int score, int streak, int curve, int chain, int bounce){
		textScore.text = score.ToString();
		textScore.Commit();
	}
}
