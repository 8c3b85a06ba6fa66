/*
 * Slides the board back and forth with iTween. Start launches one linear MoveBy of (x, y, z). Each
 * completion mirrors the board's X scale, negates the offset so the next move goes back, and
 * starts another move while isLooping is set. With isRandom set, each later leg first gets a fresh
 * pause of 0.5 to 2 s and a duration of 1.5 to 3 s.
 */
using UnityEngine;

public class ByPassBoardController : MonoBehaviour {
	public float x = 6.0f;	//tergantung orientasi board
	public float y;			//0
	public float z; 		//0
	
	public float animationTime = 3.0f;
	private const float AnimationTimeMin = 1.5f;
	private const float AnimationTimeMax = 3.0f;
	
	private float delay;
	private const float DelayRandomMin = 0.5f;
	private const float DelayRandomMax = 2.0f;
	
	public bool isLooping = true;
	public bool isRandom = true;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		Move();
	}

	void OnEnable(){
	}
	
	void OnDisable(){
	}
	
	void OnCollisionEnter(Collision collision) {
		switch(collision.collider.name){
			case "Ball":
				break;
		}
	}
	
	void Move()
	{		
		// The callback is named by string, so renaming OnCompleteMove stops the loop. The first
		// move has no pause because delay starts at 0 and is only set on the random path.
		iTween.MoveBy(gameObject, iTween.Hash("x", x, "y", y, "z", z, "delay", delay, "time", animationTime, "easetype", iTween.EaseType.linear,
											"oncomplete", "OnCompleteMove", "oncompletetarget", gameObject));
	}
	
	void OnCompleteMove()
	{
		if(isRandom){
			SetRandomDelay(DelayRandomMin,DelayRandomMax);
			SetRandomAnimationTime(AnimationTimeMin, AnimationTimeMax);
		}
		
		FlipBoard();
		SetPingPongParameter();
		if(isLooping)Move();
	}
	
	void SetRandomDelay(float min, float max)
	{
		delay = Random.Range(min, max);
	}
	
	void FlipBoard()
	{
		Vector3 scale = transform.localScale;
		transform.localScale = Vector3.Scale(scale, new Vector3(-1,1,1));
	}
	
	void SetPingPongParameter()
	{
		x*=-1;
		y*=-1;
		z*=-1;
	}
	
	void SetRandomAnimationTime(float min, float max)
	{
		animationTime = Random.Range(min, max);
	}
}
