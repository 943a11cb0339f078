/*
 * Drives the dice table. It spawns six dice on Start and turns touch gestures into moving dice
 * between the field, the cup and the player. A downward swipe puts the cup at the touch, scoops
 * every field die into it, and switches input from swipe to pan. Panning drags the cup, and when
 * the pan completes the dice are dropped and input switches back to swipe. senseSwipe and sensePan
 * gate the gesture handlers, so swipe and pan are never active together. Dice report selection
 * here, which moves them between the field list and selectedDice.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGame : MonoBehaviour
{

	public NDiceField diceField;
	public NCup diceCup;
	public GameObject dicePrefab;
	public Camera mainCam;
	public NPlayer player;

	private TKPanRecognizer panRecognizer;
	private TKSwipeRecognizer swipeRecognizer;
	private bool senseSwipe;
	private bool sensePan;

	public bool allowSetScore;
	public bool allowDiceSelect;
	private List<NDice> selectedDice = new List<NDice> ();
	private Vector3[] diceStartPos = new Vector3[6];

	void Awake ()
	{
		// Six start positions in a two-by-three grid at height 0.5, one for each spawned die.
		diceStartPos [0] = new Vector3 (-1, 0.5f, -1f);
		diceStartPos [1] = new Vector3 (-1, 0.5f, 0.5f);
		diceStartPos [2] = new Vector3 (-1, 0.5f, 2f);
		diceStartPos [3] = new Vector3 (0.5f, 0.5f, -1f);

		diceStartPos [4] = new Vector3 (0.5f, 0.5f, 0.5f);
		diceStartPos [5] = new Vector3 (0.5f, 0.5f, 2f);
	}

	void Start ()
	{
		panRecognizer = new TKPanRecognizer ();
		swipeRecognizer = new TKSwipeRecognizer ();

		// Both recognizers only respond inside the same rectangle, TKRect(50, 0, 220, 280).
		panRecognizer.boundaryFrame = new TKRect (50, 0, 220, 280);
		swipeRecognizer.boundaryFrame = new TKRect (50, 0, 220, 280);

		// On iPhone builds the pan needs two fingers.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			panRecognizer.minimumNumberOfTouches = 2;
		}

		// Two handlers are attached to the same swipe event, and both run while senseSwipe is
		// true; Swiped only logs.
		swipeRecognizer.gestureRecognizedEvent += ( r ) => {
			if (senseSwipe == true)   
				Swiped (r);		
		};

		swipeRecognizer.gestureRecognizedEvent += ( r ) => {
			if (senseSwipe == true)   
				SwipeComplete (r);		
		};

		panRecognizer.gestureRecognizedEvent += ( r ) => {      
												if (sensePan == true)
													Panning (r);
		
		};

		panRecognizer.gestureCompleteEvent += ( r ) => {       
													if (sensePan == true)
														PanningOver (r);
		};

		TouchKit.addGestureRecognizer (panRecognizer);
		TouchKit.addGestureRecognizer (swipeRecognizer);

		// The walls are sized to the current camera before any die is placed.
		diceField.SetBarriers ();
   
		for (int i = 0; i < 6; i++) {
			GameObject newObj = Instantiate (dicePrefab);
			NDice newDice = newObj.GetComponent<NDice> ();
			newDice.SetGame (this);
			newDice.SetPos (diceStartPos [i]);
			diceField.AddDice (newDice);

		}
		// Swipe input is turned on only after all six dice are on the field.
		senseSwipe = true;
	}

	void Swiped (TKSwipeRecognizer r)
	{
		Debug.Log ("Swiped");


	}

	void SwipeComplete (TKSwipeRecognizer r)
	{
		// Only downward swipes act; any other direction leaves the mode unchanged.
		if (r.completedSwipeDirection == TKSwipeDirection.Down) {
			diceCup.SetPos (r.touchLocation ());
			MoveDiceToCup ();
			senseSwipe = false;
			sensePan = true;
		}
	}

	void Panning (TKPanRecognizer r)
	{
		diceCup.SetPos (r.touchLocation ());
	}

	void PanningOver (TKPanRecognizer r)
	{
		diceCup.Drop ();
		senseSwipe = true;
		sensePan = false;
	}

	public void AddDiceToField (NDice die)
	{
		diceField.AddDice (die);
	}

	public void DiceSelected (NDice dice)
	{
		
		// A selected die leaves the field list, so the next scoop skips it.
		diceField.RemoveDice (dice);
		selectedDice.Add (dice);
	}

	public void DiceUnselected (NDice dice)
	{
		
		selectedDice.Remove (dice);
		diceField.AddDice (dice);
	}

	void MoveDiceToCup ()
	{
		// The field count is read once before the loop because TakeDice shrinks the list. Checking
		// the live count would stop early: with 6 dice, n reaches 3 when only 3 remain, so only
		// half would move.
		for (int i = diceField.diceOnField, n = 0; n < i; n++) {
			diceCup.Pickup (diceField.TakeDice ());
		}
	}

	void MoveDiceToPlayer ()
	{
		for (int i = diceField.diceOnField, n = 0; n < i; n++) {
			player.Pickup (diceField.TakeDice ());
		}
	}



	/// <summary>
	/// Debug keys: Space resizes the table, D drops the cup, P scoops the field, G gives field dice
	/// to the player, C counts the player's score.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Space)) {
			diceField.SetBarriers ();
		}

		if (Input.GetKeyUp (KeyCode.D)) {
			diceCup.Drop ();
		}
		if (Input.GetKeyUp (KeyCode.P)) {
			MoveDiceToCup ();
		}
		if (Input.GetKeyUp (KeyCode.G)) {
			MoveDiceToPlayer ();
		}
		if (Input.GetKeyUp (KeyCode.C)) {
			player.CountScore ();
		}
	}
}
