/*
 * Runs one timed trivia question. Awake gathers the text meshes, buttons and sprites, and Start
 * picks a random question and a random slot for its right answer. CountTimeLimit then shrinks the
 * time bar. An answer press, or the timer running out, calls GameOverSequence, which shows the
 * result and turns the first slot into a next button. After that, only the button named "ans1"
 * acts, changing to GameController's next scene.
 */
using UnityEngine;
using System.Collections;

public class TriviaController : MonoBehaviour {
	public tk2dButton[] answerButtons;
	GameObject coin;
	
	/// <summary>
	/// Questions are drawn from 1 to this value, giving keys such as question7 and answer_7_yes.
	/// </summary>
	int				TRIVIA_NUM = 25;
	
	tk2dTextMesh question;
	tk2dTextMesh answer1;
	tk2dTextMesh answer2;
	tk2dTextMesh answer3;
	
	tk2dButton[] button;
	//TriviaArray
	bool[] triviaArray;
	
	/// <summary>
	/// Set once the next button starts a scene change, so later presses only play the click.
	/// </summary>
	bool lockButton;
	
	/// <summary>
	/// False while the question is open; true once it has been answered or has timed out.
	/// </summary>
	bool isGameOver;
	
	tk2dSprite timeSprite;
	tk2dSprite hourglass;
	float timeLimit = 5f;
	float timeValue;
	
	Vector3 timeVector;
	
	/// <summary>
	/// button is built in Awake, which runs before OnEnable, so the array is ready here.
	/// </summary>
	void OnEnable()
	{
		for(int i = 0; i < answerButtons.Length; i++)
		{
			button[i].ButtonPressedEvent += OnAnswerPressed;
		}
	}
	
	void OnDisable()
	{
		for(int i = 0; i < answerButtons.Length; i++)
		{
			button[i].ButtonPressedEvent -= OnAnswerPressed;
		}
	}

	void Awake () {
		button = new tk2dButton[answerButtons.Length];
		for(int i = 0; i < answerButtons.Length; i++)
		{
			// Each entry is searched, with its children, for the tk2dButton whose event is
			// subscribed to.
			button[i] = answerButtons[i].GetComponentInChildren<tk2dButton>();
		}
		question = GameObject.Find ("Question").GetComponent<tk2dTextMesh>();
		answer1 = GameObject.Find ("Answer1").GetComponent<tk2dTextMesh>();
		answer2 = GameObject.Find ("Answer2").GetComponent<tk2dTextMesh>();
		answer3 = GameObject.Find ("Answer3").GetComponent<tk2dTextMesh>();
		timeSprite = GameObject.Find("timeSprite").GetComponent<tk2dSprite>();
		hourglass = GameObject.Find ("hourglass").GetComponent<tk2dSprite>();
		hourglass.renderer.enabled = false;			
		// One flag per button; SetTrivia clears them all and sets exactly one.
		triviaArray = new bool[answerButtons.Length];
		
		coin = GameObject.Find("Coin");
		coin.SetActiveRecursively(false);
	}
	
	void Start () 
	{
		SetTrivia();
		StartCoroutine(CountTimeLimit());
	}
	
	void OnAnswerPressed(tk2dButton source)
	{
		if(!lockButton)
		{
			if(isGameOver)//Next Button Pressed
			{
				if(source.name == "ans1")
				{
					isGameOver = false;
					lockButton = true;
					hourglass.renderer.enabled = true;
					EventManager.ChangeLevel(SingletonMonoBehaviour<GameController>.Instance.nextScene,SingletonMonoBehaviour<GameController>.Instance.level,SingletonMonoBehaviour<GameController>.Instance.stage,SingletonMonoBehaviour<GameController>.Instance.challenge);
				}
			}
			else
			{
				ProcessTrivia(source.name);
			}
		}
		// Plays even when the press is ignored.
		AudioController.Play("Sound_Button",1f,0f,0f);
	}
	
	void ProcessTrivia(string s)
	{
		switch(s)
		{
			case "ans1":
				if(triviaArray[0])
				{
					GameOverSequence(true);
				}
				else
				{
					GameOverSequence(false);
				}
				break;
			
			case "ans2":
				if(triviaArray[1])
				{
					GameOverSequence(true);
				}
				else
				{
					GameOverSequence(false);
				}
				break;
			
			case "ans3":
				if(triviaArray[2])
				{
					GameOverSequence(true);
				}
				else
				{
					GameOverSequence(false);
				}
				break;
		}
	}
	
	void SetTrivia()
	{
		// The integer Random.Range excludes its upper bound, so val runs from 1 to 25.
		int val = Random.Range(1,TRIVIA_NUM+1);
		ChangeText(question, Localization.instance.Get("question"+val).Replace("\\n","\n"));
		for(int i = 0; i < triviaArray.Length; i++)
		{
			triviaArray[i] = false;
		}
		
		// Example: ans 1 puts the right answer on answer2, and SetAnswerNoText puts the two wrong
		// ones on answer1 and answer3 in random order.
		int ans = Random.Range(0,answerButtons.Length);//3개의 버튼 (0,1,2)
		triviaArray[ans] = true;
		switch(ans)
		{
			case 0:
				ChangeText(answer1, Localization.instance.Get("answer_"+val+"_yes"));
				break;
			
			case 1:
				ChangeText(answer2, Localization.instance.Get("answer_"+val+"_yes"));
				break;
			
			case 2:
				ChangeText(answer3, Localization.instance.Get("answer_"+val+"_yes"));
				break;
		}
		SetAnswerNoText(ans,val);
	}
	
	void ChangeText(tk2dTextMesh t, string s)
	{
		t.text = s;
		t.Commit();
	}
	
	void GameOverSequence(bool correct)
	{
		isGameOver = true;
		if(correct)
		{
			// A right answer shows the coin and adds 5 currency, which is saved at once.
			ChangeText(question, Localization.instance.Get("correctAnswer").Replace("\\n","\n"));
			coin.SetActiveRecursively(true);
			EventManager.OnChangeCurrency(5);
			EventManager.OnSaveInventory();
		}
		else
		{
			ChangeText(question, Localization.instance.Get("wrongAnswer").Replace("\\n","\n"));
		}
		// The first slot becomes the next button, which is why OnAnswerPressed only acts on ans1
		// after the game ends.
		ChangeText(answer1, Localization.instance.Get("nextButton"));
		answer2.gameObject.SetActiveRecursively(false);
		answer3.gameObject.SetActiveRecursively(false);
	}
	
	void SetAnswerNoText(int ans, int val)
	{
		switch(ans)
		{
			case 0:
				if(Random.value < 0.5f)
				{
					ChangeText(answer2, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer3, Localization.instance.Get("answer_"+val+"_no2"));
				}
				else
				{
					ChangeText(answer3, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer2, Localization.instance.Get("answer_"+val+"_no2"));
				}
				break;
			
			case 1:
				if(Random.value < 0.5f)
				{
					ChangeText(answer1, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer3, Localization.instance.Get("answer_"+val+"_no2"));
				}
				else
				{
					ChangeText(answer3, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer1, Localization.instance.Get("answer_"+val+"_no2"));
				}
				break;
			
			case 2:
				if(Random.value < 0.5f)
				{
					ChangeText(answer2, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer1, Localization.instance.Get("answer_"+val+"_no2"));
				}
				else
				{
					ChangeText(answer1, Localization.instance.Get("answer_"+val+"_no1"));
					ChangeText(answer2, Localization.instance.Get("answer_"+val+"_no2"));
				}
				break;
		}	
	}
	
	IEnumerator CountTimeLimit()
	{
		timeValue = timeLimit;
		timeVector = timeSprite.scale;
		while(timeValue > 0 && !isGameOver)
		{
			// The bar's x scale tracks the share of 5 s still left; at timeValue 2.5 it is half
			// its starting width.
			timeSprite.scale = new Vector3(timeValue/timeLimit * timeVector.x, timeVector.y, timeVector.z);
			yield return new WaitForSeconds(0.1f);
			// The loop also ends early once an answer sets isGameOver.
			timeValue -= 0.1f;
		}
		
		if(!isGameOver)
		{
			GameOverSequence(false);
			// Overwrites the wrongAnswer text that GameOverSequence has just set.
			ChangeText(question, Localization.instance.Get("timeUp"));
		}
		// Runs on both paths, so the bar disappears once the question is over.
		timeSprite.gameObject.SetActiveRecursively(false);
	}
}
