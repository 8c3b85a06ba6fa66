using UnityEngine;

/// <summary>
/// Logs the name of any pressed button in buttons, and shows the renderer of the "info" object
/// while the "buttonTutorial" button is held. Awake finds both objects and hides that renderer.
/// </summary>
public class TestMultipleButton : MonoBehaviour {
	
	public tk2dButton[] buttons;
	
	private tk2dButton buttonTutorial;
	
	private GameObject info;
	
	private int counter;
	
	
	
	
	void OnEnable()
	{
		foreach( tk2dButton button in buttons)
		{
			button.ButtonPressedEvent += OnButtonPressed;
		}
		
		// buttonTutorial is assigned in Awake, which Unity calls before OnEnable.
		buttonTutorial.ButtonDownEvent += OnTutorialDown;
		buttonTutorial.ButtonUpEvent += OnTutorialUp;
	}
	
	void OnDisable()
	{
		foreach( tk2dButton button in buttons)
		{
			button.ButtonPressedEvent -= OnButtonPressed;
		}
		
		buttonTutorial.ButtonDownEvent -= OnTutorialDown;
		buttonTutorial.ButtonUpEvent -= OnTutorialUp;
	}
	
	void Awake()
	{
		info = GameObject.Find("info");
		info.renderer.enabled = false;
		
		counter = 0;
		
		buttonTutorial = GameObject.Find("buttonTutorial").GetComponent<tk2dButton>();
	}
	
	void OnButtonPressed(tk2dButton source)
	{
		Debug.Log(source.name);
	}
	
	void OnTutorialDown (tk2dButton source)
	{
		info.renderer.enabled = true;
	}
	
	void OnTutorialUp (tk2dButton source)
	{
		info.renderer.enabled = false;
	}
}
