using UnityEngine;

/// <summary>
/// Chooses which spawner runs on the "RandomSpawnController" object, based on the current challenge
/// type. Awake reads chapter, stage and challenge from GameController and looks up the level's
/// details. For "progressive" or "timedProgressive" challenges it enables ContinousRandomSpawn and
/// disables TargetSpawner; any other type does the reverse.
/// </summary>
public class SpawnController : MonoBehaviour {

	private GameObject randomSpawn = null;

	private int levelChapter;
	private int levelStage;
	private int challenge;

	private LevelData levelData;
	private LevelDetails levelDetail;


	void Awake()
	{
		levelChapter = SingletonMonoBehaviour<GameController>.Instance.level;
		levelStage = SingletonMonoBehaviour<GameController>.Instance.stage;
		challenge = SingletonMonoBehaviour<GameController>.Instance.challenge;

		GameObject levelObject = GameObject.FindGameObjectWithTag("Level Data");
		levelData = levelObject.GetComponent<LevelData>();
		levelDetail = levelData.getLevelInfo(levelChapter, levelStage);

		randomSpawn = GameObject.Find("RandomSpawnController");

		// Done in Awake, so the enabled flags are set before the scene's Start calls run.
		switch(levelDetail.challengeTypes[challenge]){
			case "progressive":
			case "timedProgressive":
				// Each component is checked for before use, so an object lacking one of them keeps
				// only the other one switched.
				if(randomSpawn.GetComponent<TargetSpawner>()){
					randomSpawn.GetComponent<TargetSpawner>().enabled = false;
				}
				if(randomSpawn.GetComponent<ContinousRandomSpawn>()){
					randomSpawn.GetComponent<ContinousRandomSpawn>().enabled = true;
				}
				break;
			default:
				if(randomSpawn.GetComponent<TargetSpawner>()){
					randomSpawn.GetComponent<TargetSpawner>().enabled = true;
				}
				if(randomSpawn.GetComponent<ContinousRandomSpawn>()){
					randomSpawn.GetComponent<ContinousRandomSpawn>().enabled = false;
				}
				break;
		}
	}
}
