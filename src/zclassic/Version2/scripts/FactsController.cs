/*
 * Shows a random localised fact and an animated now loading label for three seconds, then loads
 * GameController.Instance.nextScene with the current level, stage and challenge.
 */
using UnityEngine;
using System.Collections;

public class FactsController : MonoBehaviour {
	private tk2dTextMesh text;
	private tk2dTextMesh textNowLoading;
	private int state;
	
	private string[] facts = {"Arthur Antunes Coimbra\nis Torrazo's fullname", 
							"\"Camisa 10 da Gavea\"\nby Jorge Benjor\ndedicated to Torrazo",
							"Japanese soccer fans\ngave Torrazo nickname\n\"God of Soccer\"",
							"in 1996\nTorrazo founded CFZ\n(Torrazo Football Centre)\nin Rio de Janeiro",
							"A statue in his honor\nstands outside\nKashima Soccer Stadium"};
	
	private int FACTS_NUM = 5;
		
	// Use this for initialization
	void Start () {
		text = GameObject.Find("Facts").GetComponent<tk2dTextMesh>();
		textNowLoading = GameObject.Find("tmNowLoading").GetComponent<tk2dTextMesh>();
		
		SetFactsText();
		
		// Started by name so that ChangeScene can stop it by the same name; Unity stops by string
		// only coroutines started by string.
		StartCoroutine("NowLoading");
		StartCoroutine(ChangeScene());
	}
	
	private IEnumerator ChangeScene() {
		yield return new WaitForSeconds(3f);
		StopCoroutine("NowLoading");
		EventManager.ChangeLevel(GameController.Instance.nextScene, GameController.Instance.level, GameController.Instance.stage, GameController.Instance.challenge);
	}
	
	private IEnumerator NowLoading() {
		while(true) {
			// state cycles 0 to 3 every 0.5 s, giving zero to three dots; it updates about six
			// times before ChangeScene stops it.
			switch(state) {
				case 0:
					ChangeText(textNowLoading, "now loading");
					break;
					
				case 1:
					ChangeText(textNowLoading, "now loading .");
					break;
					
				case 2:
					ChangeText(textNowLoading, "now loading ..");
					break;
					
				case 3:
					ChangeText(textNowLoading, "now loading ...");
					break;
			}
			state++;
			if(state > 3) {
				state = 0;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	void ChangeText(tk2dTextMesh textMesh, string msg) {
        textMesh.text = msg;
        // Commit applies the new text to the tk2d mesh; setting text alone is not enough for it to
        // show.
        textMesh.Commit();
    }
	
	private void SetFactsText() {
		// Random.Range with ints excludes the upper bound, so FACTS_NUM + 1 gives 1 to 5, and
		// FACTS_NUM must match the number of factsN keys.
		int randomNum = Random.Range(1, FACTS_NUM + 1);
		// Localised strings hold line breaks as a literal backslash-n, which Replace turns into
		// real newlines; a roll of 3 reads key facts3.
		ChangeText(text,Localization.instance.Get("facts" + randomNum).Replace("\\n", "\n"));
	}
}
