/*
 * One button in the dice-keeping panel, showing a die's face and whether it is marked to keep.
 * SetSide maps a Dice's state onto the button. Saved dice show faces[6] and are disabled; keepable
 * dice mirror their keep flag; dice that were keepable show as unmarked; all others are disabled.
 * Clicks are forwarded to the parent UIDiceKeeper, which can answer with Fail to play a sound and
 * shake the button. SetAsSelected writes the marked state back into the die's keep flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIDiceKeepBtn : MonoBehaviour
{

	public UIDiceKeeper parent;
	public RectTransform mainRect;
	public Sprite[] faces;
	public Image marker;
	public Image dice;
	public bool isMarked;

	private Dice currentDice;
	private Color clrOn = new Color (1, 1, 1, 1);
	private Color clrOff = new Color (1, 1, 1, 0.3f);


	void Start ()
	{
	
		Disable ();
	}

	public IEnumerator Bump ()
	{
		float timeBumped = 0;
		float timeToBump = 0.35f;
		float amplitude = 1.5f;
		float frequency = 0.015f;
		Vector2 startPos = mainRect.anchoredPosition;
     




		while (timeBumped < timeToBump) {

			// The phase comes from the time since level load, so the shake starts at whatever
			// phase that time gives. The divisor 0.015 gives a period of about 0.094 s, so the
			// 0.35 s bump makes about 3.7 swings of up to 1.5 units in x.
			float theta = Time.timeSinceLevelLoad / frequency;
			float distance = amplitude * Mathf.Sin (theta);			// the sinusoidal calculation
			float distX = startPos.x + distance;
			float distY = startPos.y;

			mainRect.anchoredPosition = new Vector2 (distX, distY);
			timeBumped += Time.deltaTime;
			yield return null;
		}
		// Puts the button back at the position it had when the bump began.
		mainRect.anchoredPosition = startPos;
	}

	public void Fail ()
	{
		SoundManager.instance.PlayClip (15);
		StartCoroutine (Bump ());

	}

	public void Clicked ()
	{
		// A disabled button has no die, so clicking it does nothing.
		if (currentDice != null) {
			if (isMarked) {
				parent.UnkeepDice (currentDice, this);
                
			} else {
				parent.RekeepDice (currentDice);
			}
		}
	}

	public void SetAsSelected ()
	{
		if (currentDice != null) {
			if (isMarked) {
				currentDice.keep = true;
			} else {
				currentDice.keep = false;
			}
		}

	}

	public void SetSide (Dice dicescript)
	{

		currentDice = dicescript;
		if (dicescript.saved) {
			dice.sprite = faces [6];
			Disable ();
		} else {
			// The face sprite is indexed by currentIndexUp, and faces[6] is the saved-die image.
			dice.sprite = faces [dicescript.currentIndexUp];
			if (dicescript.isKeepable) {

				if (dicescript.keep) {
					SetMarked ();
				} else {
					SetUnmarked ();
				}
				Enable ();
			} else if (dicescript.wasKeepable) {
				SetUnmarked ();
				Enable ();
			} else {
				Disable ();
			}
		}
	}

	public void SetMarked ()
	{
		isMarked = true;
		marker.color = new Color (1, 1, 1, 1);
	}

	public void SetUnmarked ()
	{
		isMarked = false;
		marker.color = new Color (1, 1, 1, 0);
	}

	public void Disable ()
	{
		isMarked = false;
		// Clearing the die makes Clicked and SetAsSelected do nothing until the next SetSide.
		currentDice = null;
		dice.color = clrOff;
		marker.color = new Color (1, 1, 1, 0);
	}

	public void Enable ()
	{
		dice.color = clrOn;
	}

}
