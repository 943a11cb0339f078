/*
 * A sliding panel that lists the dice still available after a throw and lets the player mark which
 * to keep. UpdateAfterThrow reloads the list from Game, disables all six buttons, fills one button
 * per die and shows the score. A positive score slides the panel open; a score of zero goes
 * straight to Finalize. Finalize writes each button's mark into its die, closes the panel and asks
 * the game to examine the result. UnableToDekeep shakes the button that last asked to unkeep.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIDiceKeeper : MonoBehaviour
{

	public Game game;
	public RectTransform mainRect;
	public CanvasGroup mainGroup;
	public UIDiceKeepBtn[] buttons;
	public Text txtScore;

	private bool isOpen;
	private List<Dice> listOfDice = new List<Dice> ();
	/// <summary>
	/// The panel slides in x between -130 when open and 365 when closed, at a fixed y, over 0.2 s.
	/// </summary>
	private Vector2 openPos = new Vector2 (-130, 162);
	private Vector2 closedPos = new Vector2 (365, 162);
	private UIDiceKeepBtn lastClickedButton;


	public void HidePanel ()
	{
		if (isOpen) {
			isOpen = false;
			TransformFunctions.instance.MoveInCanvas (mainRect, openPos, closedPos, 0.2f);
		}
	}

	public void Dim ()
	{
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
	}

	public void UnDim ()
	{
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}

	public void UnkeepDice (Dice dice, UIDiceKeepBtn button)
	{
		// The button is remembered so that a refusal from the game can be shown on it.
		lastClickedButton = button;
		game.UnkeepDice (dice);
	}

	public void UnableToDekeep ()
	{
		if(lastClickedButton !=null){
			lastClickedButton.Fail ();
		}
		
	}

	public void Finalize ()
	{
		for (int i = 0; i < 6; i++) {
			buttons [i].SetAsSelected ();
		}

		if (isOpen) {
			isOpen = false;
			TransformFunctions.instance.MoveInCanvas (mainRect, openPos, closedPos, 0.2f);
		}
		game.ExamineResult (true);
	}

	public void RekeepDice(Dice dice){
		// When the clicked die is kept but no longer keepable, another die is sent in its place.
		// The first choice is a not-kept, was-keepable die with the same face. Failing that, it is
		// any not-kept, was-keepable die whose currentIndexUp is neither 0 nor 4. If neither is
		// found, the clicked die itself is sent.
		bool foundLesser = true;
		if (dice.keep == true && dice.isKeepable == false) {
			for (int i = 0; i < listOfDice.Count; i++) {
				if (listOfDice [i].currentIndexUp == dice.currentIndexUp && listOfDice[i].keep == false  && listOfDice[i].wasKeepable == true) {
					dice = listOfDice [i];
					foundLesser = false;
					break;
				}
			} 
			if (foundLesser == true) {
					for (int i = 0; i < listOfDice.Count; i++) {
						if (listOfDice [i].currentIndexUp != 0 && listOfDice [i].currentIndexUp != 4 && listOfDice[i].keep == false && listOfDice[i].wasKeepable == true) {
							foundLesser = false;
							dice = listOfDice [i];
							break;
						}
					} 
			}
		}
		game.RekeepDice (dice);
	}

	public void UpdateAfterThrow (Dice dice)
	{
		// A die that is no longer keepable loses its keep flag before the buttons are rebuilt.
		if (dice.isKeepable == false) {
			dice.keep = false;
		}
		UpdateAfterThrow ();

	}

	public void UpdateAfterThrow ()
	{
		listOfDice.Clear ();
		listOfDice = game.GetAvailabeDice ();
		int score;
		for (int i = 0; i < 6; i++) {
			buttons [i].Disable ();
		}
		if (listOfDice.Count > 0) {
			for (int i = 0; i < listOfDice.Count; i++) {
				// Button i shows listOfDice[i]; buttons past the list's count stay disabled from
				// the loop above.
				buttons [i].SetSide (listOfDice [i]);

			}
		} 
		score = game.GetScore ();
		txtScore.text = score.ToString ();

		if (score > 0) {

			if (isOpen == false) {
				isOpen = true;
				TransformFunctions.instance.MoveInCanvas (mainRect, closedPos, openPos, 0.2f);
			}
		} else {
			// With nothing to score, the choice ends at once.
			this.Finalize ();
		}
	}

}
