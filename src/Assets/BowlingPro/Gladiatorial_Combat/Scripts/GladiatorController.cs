/*
 * Drives the gladiator through a state machine built on FSMSystem. Awake stores this instance in a
 * static field. Start resets the step fields, registers the three state objects, gives each a
 * back-reference to this controller and enters the moving-forward state.
 */
using UnityEngine;

public class GladiatorController : FSMSystem
{

	public float animationTime = 1.5f;

	private int currentRow;
	private int nextRow;
	private int currentColumn;
	private int nextColumn;
	private Transform _nextPos;
	private Transform _currentPos;
	private Vector3[] path;
	private int stepCount;

	private bool isAnimating;
	private bool isGameOver = false;

	/* Singleton */
	private static GladiatorController gladiatorController;
	
	[HideInInspector] public GladiatorMovingForward s_gladiatorMovingForward;
	[HideInInspector] public GladiatorVulnerable s_gladiatorVulnerable;
	[HideInInspector] public GladiatorSteppingBack s_gladiatorSteppingBack;

	protected void Awake ()
	{
		// Holds the most recently awakened instance.
		gladiatorController = this;
	}

	protected void Start ()
	{
		SetInitialParameter ();
		StartFSM ();
	}

	protected void OnEnable ()
	{

	}

	protected void OnDisable ()
	{

	}

	private void SetInitialParameter ()
	{
		currentRow = 0;
		currentColumn = 1;
		path = new Vector3[2];
		path [0] = path [1] = Vector3.zero;
		isGameOver = false;
	}

	private void StartFSM ()
	{

		// The three state fields must be non-null here, since each is registered and then
		// dereferenced to set its parent.
		AddState (s_gladiatorMovingForward);
		AddState (s_gladiatorSteppingBack);
		AddState (s_gladiatorVulnerable);
		s_gladiatorMovingForward.parent = this;
		s_gladiatorSteppingBack.parent = this;
		s_gladiatorVulnerable.parent = this;


		GoToState (s_gladiatorMovingForward);
	}

	private void OnCollisionEnter (Collision collision)
	{
	}
}
