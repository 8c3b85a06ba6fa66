/*
 * Plays an ending fireworks show chosen by GameController.Instance.level and then returns to the
 * main scene. Each burst is a tk2d sprite animation whose AnimationCompleted callback hides it,
 * turns the torrazo sprite off and starts the next coroutine step, so control passes from callback
 * to coroutine to callback. Level 1 runs a bottom burst, four random top bursts and a final bottom
 * burst before returning and showing the text; level 2 swaps in torrazoItaly and fires six top
 * bursts. Other levels only set the background.
 */
using UnityEngine;
using System.Collections;
using MadLevelManager;

public class EndingController : MonoBehaviour {
	
	public GameObject[] 	particleTop;
	public GameObject[] 	particleBottom;
	public tk2dSprite	torrazo;
	public Material[]	endingMaterial;
	public Renderer		endingBackground;
	public Renderer		torrazoItaly;
	
	/// <summary>
	/// Set only by LoadTorrazo while its flash runs.
	/// </summary>
	private bool			isRunning;
	/// <summary>
	/// Counts top bursts: in level 1, bursts started at count 0 to 2 chain to TorrazoOff and the
	/// one at 3 ends the loop; level 2's loop stops at 6.
	/// </summary>
	private int 			count;
	private GameObject		text;
	/// <summary>
	/// Once true, the next bottom burst ends with TorrazoFinish instead of ParticleFinish.
	/// </summary>
	private bool			isLast;
	
	void Awake() {
		foreach(GameObject particle in particleTop) {
			particle.SetActiveRecursively(false);
		}
		foreach(GameObject particle in particleBottom) {
			particle.SetActiveRecursively(false);
		}
		
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		isRunning = false;
		
		text = GameObject.Find("text");
		text.SetActiveRecursively(false);
		count = 0;
		
		torrazoItaly.enabled = false;
	}
	
	void Start() {
		// Indexed by level minus 1, so level 2 uses element 1 and the array needs an entry for
		// every level.
		endingBackground.material = endingMaterial[GameController.Instance.level - 1];
		switch(GameController.Instance.level) {
			case 1:
				StartCoroutine(LoadFireworks(0));
				break;
				
			case 2:
				torrazo.renderer.enabled = false;
				StartCoroutine(LoadItalyFireworks());
				torrazoItaly.enabled = true;
				break;
		}
	}
	
	/// <summary>
	/// stateNum 0 is a bottom burst, 1 a single random top burst and 2 a bottom burst that always
	/// hands off to ParticleFinish.
	/// </summary>
	private IEnumerator LoadFireworks(int stateNum) {
		switch(stateNum) {
			case 0:
				yield return new WaitForSeconds(0.5f);
					foreach(GameObject particle in particleBottom) {
					particle.SetActiveRecursively(true);
					particle.GetComponent<tk2dSpriteAnimator>().Play();
					if(isLast) {
						particle.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = TorrazoFinish;
					} else {
						particle.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = ParticleFinish;
					}
					torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_on");
				}
				break;
				
			case 1:
				yield return new WaitForSeconds(0.3f);
				// Random.Range with ints excludes the upper bound, so any top particle can be
				// picked, including one picked before.
				var animSprite = particleTop[Random.Range(0, particleTop.Length)].GetComponent<tk2dSpriteAnimator>();
				animSprite.gameObject.SetActiveRecursively(true);
				animSprite.Play();
				if(count < 3) {
					animSprite.AnimationCompleted = TorrazoOff;
				} else {
					animSprite.AnimationCompleted = LastAnimation;
					isLast = true;
				}
				torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_on");
				
				count++;
				break;
				
			case 2:
				yield return new WaitForSeconds(0.3f);
				foreach(GameObject particle in particleBottom) {
					particle.SetActiveRecursively(true);
					particle.GetComponent<tk2dSpriteAnimator>().Play();
					particle.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = ParticleFinish;
					torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_on");
				}
				break;
				
			case 3:
				break;
		}
	}
	
	private IEnumerator LoadItalyFireworks() {
		tk2dSpriteAnimator animSprite;
		do {
			yield return new WaitForSeconds(0.3f);
			animSprite = particleTop[Random.Range(0, particleTop.Length)].GetComponent<tk2dSpriteAnimator>();
			animSprite.gameObject.SetActiveRecursively(true);
			animSprite.Play();
			
			count++;
		} while (count < 6);
		// Only the sixth burst gets TorrazoFinish; nothing in this loop hides the five earlier
		// ones.
		animSprite.AnimationCompleted = TorrazoFinish;
	}
	
	/// <summary>
	/// Runs for each bottom particle's animator, and each run starts its own LoadFireworks(1).
	/// </summary>
	private void ParticleFinish(tk2dSpriteAnimator tk2dSprite, tk2dSpriteAnimationClip animationClip) {
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		foreach(GameObject particle in particleBottom) {
			particle.SetActiveRecursively(false);
		}
		
		StartCoroutine(LoadFireworks(1));
	}
	
	private void TorrazoOff(tk2dSpriteAnimator tk2dSprite, tk2dSpriteAnimationClip animationClip) {
		tk2dSprite.gameObject.SetActiveRecursively(false);
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		StartCoroutine(LoadFireworks(1));
	}
	
	/// <summary>
	/// isLast was already set in LoadFireworks(1), so the bottom burst started here ends with
	/// TorrazoFinish.
	/// </summary>
	private void LastAnimation(tk2dSpriteAnimator tk2dSprite, tk2dSpriteAnimationClip animationClip) {
		tk2dSprite.gameObject.SetActiveRecursively(false);
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		StartCoroutine(LoadFireworks(0));
		isLast = true;
	}
	
	private void TorrazoFinish(tk2dSpriteAnimator tk2dSprite, tk2dSpriteAnimationClip animationClip) {
		tk2dSprite.gameObject.SetActiveRecursively(false);
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		// GotoMain waits one second before loading main, so the level-1 text shows for that
		// second.
		StartCoroutine(GotoMain());
		if(GameController.Instance.level == 1) {
			text.SetActiveRecursively(true);
		}
		
	}
	
	private IEnumerator GotoMain() {
		yield return new WaitForSeconds(1f);
		EventManager.ChangeLevel("main", GameController.Instance.level,GameController.Instance.stage, GameController.Instance.challenge);
	}
	
	/// <summary>
	/// Lights the torrazo sprite for 0.5 seconds, with isRunning true meanwhile.
	/// </summary>
	private IEnumerator LoadTorrazo() {
		isRunning = true;
		
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_on");
		
		yield return new WaitForSeconds(0.5f);
		
		torrazo.spriteId = torrazo.GetSpriteIdByName("torrazo_off");
		
		isRunning = false;
	}
	
}
