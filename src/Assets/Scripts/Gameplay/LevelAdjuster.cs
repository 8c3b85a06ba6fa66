/*
 * Repositions this object at Start from GameController's level, stage and challenge. Only level 1
 * stage 7 has a case, where Silver and Golden share one position, and every other combination
 * leaves the scene position untouched.
 */
using UnityEngine;

public class LevelAdjuster : MonoBehaviour {

	// PRIVATE
	private int _lvl;
	private int _stg;
	private int _chl;
	
	// Use this for initialization
	void Start () {
		_lvl = SingletonMonoBehaviour<GameController>.Instance.level;
		_stg = SingletonMonoBehaviour<GameController>.Instance.stage;
		_chl = SingletonMonoBehaviour<GameController>.Instance.challenge;
		
		switch(_lvl){
			case 1:
				switch(_stg){
					case 7:
						switch(_chl){
							case Challenge.BRONZE:
								transform.position = new Vector3(121.5102f,8.54f,-30.932f);
							break;
							case Challenge.SILVER:
							case Challenge.GOLDEN:
								transform.position = new Vector3(120.136f,8.54f,-45.667f);
							break;
						}
					break;
				}
			break;
		}
	}
}
