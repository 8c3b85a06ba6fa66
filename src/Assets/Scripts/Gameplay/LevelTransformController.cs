/*
 * Places this object in Awake from GameController's level, stage and challenge. Level 1 stages 4
 * and 8 each get one position per challenge, moving further along z from Bronze to Golden; all
 * other combinations keep the scene position.
 */
using UnityEngine;

public class LevelTransformController : MonoBehaviour {

	void Awake () {
	
		switch(SingletonMonoBehaviour<GameController>.Instance.level) {
			
			case 1:
				switch(SingletonMonoBehaviour<GameController>.Instance.stage) {
					
					case 4:
						switch(SingletonMonoBehaviour<GameController>.Instance.challenge) {
							
							case Challenge.BRONZE:
								transform.position = new Vector3(0.13f, 0.11f, -5.1f);
							break;
							case Challenge.SILVER:
								transform.position = new Vector3(0.13f, 0.11f, -0.42f);
							break;
							case Challenge.GOLDEN:
								transform.position = new Vector3(0.13f, 0.11f, 6f);
							break;
	
						}					
					break;
					
					case 8:
						
						switch(SingletonMonoBehaviour<GameController>.Instance.challenge) {
							
							case Challenge.BRONZE:
								// Bronze here also sets x to 0, unlike the other five cases, which
								// use 0.13.
								transform.position = new Vector3(0f, 0.11f, -17.24f);
							break;
							case Challenge.SILVER:
								transform.position = new Vector3(0.13f, 0.11f, -7.4f);
							break;
							case Challenge.GOLDEN:
								transform.position = new Vector3(0.13f, 0.11f, 1f);
							break;
	
						}
						
					break;
					
				}		
			break;
		
		}
		
		
	}
	
}
