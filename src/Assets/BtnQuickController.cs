/*
 * Sets the quick-mode button's look every frame. Once more than two levels are unlocked, its ring,
 * ball sprite and label are drawn at full brightness and its gear spins; otherwise they are greyed
 * to half brightness and the gear stops.
 */
using UnityEngine;

public class BtnQuickController : MonoBehaviour {

	private RotateGear rotateGear;

	private tk2dSprite ring;
	private tk2dSprite ball;
	private tk2dTextMesh text;
	
	// Use this for initialization
	void Start () {
		// Children are matched by exact object name, so renaming bg_ring, sprite or txt_quick
		// leaves the matching field unset.
		if (GetComponentInChildren<tk2dSprite>()) {
			tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
			foreach(tk2dSprite component in sprites) {
				switch(component.name) {
					case "bg_ring":
						ring = component;
						break;
					case "sprite":
						ball = component;
						break;
				}
			}
		}
		
		if (GetComponentInChildren<tk2dTextMesh>()) {
			tk2dTextMesh[] texts = GetComponentsInChildren<tk2dTextMesh>();
			
			foreach(tk2dTextMesh component in texts) {
				switch(component.name) {
					case "txt_quick":
						text = component;
						break;
				}
			}
		}

		rotateGear = GetComponentInChildren<RotateGear>();
		
		// The gear starts still until the first Update decides its speed.
		rotateGear.speed = 0;
	}

	// Update is called once per frame
	void Update () {
		if (GameController.Instance.unlockedLevelCount > 2) { // if you complete level 3 you will get new fantastic game mode
			
			ring.color = new Color(1.0f, 1.0f, 1.0f);
			ball.color = new Color(1.0f, 1.0f, 1.0f);
			text.color = new Color(1.0f, 1.0f, 1.0f);
			text.Commit();
			
			rotateGear.speed = 1;
		}
		else {
			ring.color = new Color(0.5f, 0.5f, 0.5f);
			ball.color = new Color(0.5f, 0.5f, 0.5f);
			text.color = new Color(0.5f, 0.5f, 0.5f);
			text.Commit();
			
			rotateGear.speed = 0;
		}
	}
}
