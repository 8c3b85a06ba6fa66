// Stand-in for the 2D Toolkit asset-store package (Unikron), written from this game's calls. The art is
// missing: a sprite collection gives each sprite name a stable id, and a sprite can tell which name it
// shows; text meshes show their text after Commit (); buttons are tapped through the pointer; animation
// clips end after a short fixed time.
using UnityEngine;
using System;
using System.Collections.Generic;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	static readonly List<string> names = new List<string> ();
	internal static readonly tk2dSpriteCollectionData shared = new tk2dSpriteCollectionData ();

	public int GetSpriteIdByName (string name)
	{
		int id = names.IndexOf (name);
		if (id < 0) { names.Add (name); id = names.Count - 1; }
		return id;
	}

	internal static string NameOf (int id) { return id >= 0 && id < names.Count ? names [id] : ""; }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection { get { return tk2dSpriteCollectionData.shared; } }
	public int spriteId { get; set; }
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = new Vector3 (1, 1, 1);
	public string CurrentSpriteName { get { return tk2dSpriteCollectionData.NameOf (spriteId); } }
	public int GetSpriteIdByName (string name) { return Collection.GetSpriteIdByName (name); }
	public bool SetSprite (string spriteName) { spriteId = GetSpriteIdByName (spriteName); return true; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; }
}

public class tk2dTextMesh : MonoBehaviour
{
	string pending = "";
	public string text { get { return pending; } set { pending = value ?? ""; } }
	public Color color { get; set; } = Color.white;
	// What the mesh shows: the text as of the last Commit ().
	public string shownText { get; private set; } = "";
	public void Commit () { shownText = pending; }
}

// Pressed when the pointer goes down on its collider (through any enabled camera) and released on it.
public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate (tk2dButton source);
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	public GameObject targetObject;
	public string messageName = "";
	// Optional argument for the message, set in the scene.
	public string messageArgument = "";
	bool down;

	bool UnderPointer ()
	{
		foreach (Camera cam in FindObjectsOfType (typeof (Camera)) as Camera[]) {
			RaycastHit hit;
			if (cam.enabled && Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit) && hit.collider.gameObject == gameObject) return true;
		}
		return false;
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown (0) && UnderPointer ()) {
			down = true;
			if (ButtonDownEvent != null) ButtonDownEvent (this);
		}
		if (!Input.GetMouseButtonUp (0) || !down) return;
		down = false;
		if (ButtonUpEvent != null) ButtonUpEvent (this);
		if (!UnderPointer ()) return;
		if (ButtonPressedEvent != null) ButtonPressedEvent (this);
		if (targetObject != null && messageName != "") {
			if (messageArgument != "") targetObject.SendMessage (messageName, messageArgument);
			else targetObject.SendMessage (messageName);
		}
	}

	void OnDisable () { down = false; }
}

public class tk2dSpriteAnimationClip
{
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	const float ClipTime = 0.5f;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	float left;

	public void Play () { Play (""); }
	public void Play (string name)
	{
		CurrentClip = new tk2dSpriteAnimationClip { name = name };
		left = ClipTime;
	}
	public void Stop () { CurrentClip = null; }

	void Update ()
	{
		if (CurrentClip == null || (left -= Time.deltaTime) > 0f) return;
		tk2dSpriteAnimationClip clip = CurrentClip;
		CurrentClip = null;
		if (AnimationCompleted != null) AnimationCompleted (this, clip);
	}
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1024;
	public int nativeResolutionHeight = 768;
	public Vector2 ScaledResolution { get { return new Vector2 (Screen.width, Screen.height); } }
}
