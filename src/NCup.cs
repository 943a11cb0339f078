/*
 * A cup that follows the player's drag along the table's depth axis and carries picked-up dice in
 * holder slots. When dropped, it releases them with a push taken from its own motion. A coroutine
 * samples the cup's velocity every frame, so Drop uses the latest value. Dropped dice are handed
 * back to the game's field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NCup : MonoBehaviour
{

	public NGame game;
	public Transform[] holders;

	private List<NDice> dices = new List<NDice> ();

	private Vector3 prevPos = Vector3.zero;
	private Vector3 velocity = Vector3.zero;
	private bool calcVel = true;

	public void SetPos (Vector2 coords)
	{
		// The touch is projected at depth 7.5 and only its z is kept, clamped to -2.5..2.7. x and
		// y are pinned to 0 and 4.5, so the cup slides along depth only.
		Vector3 worldCoord = game.mainCam.ScreenToWorldPoint (new Vector3 (coords.x, coords.y, 7.5f));
		if (worldCoord.z < -2.5f) {
			worldCoord.z = -2.5f;
		} else if (worldCoord.z > 2.7f) {
			worldCoord.z = 2.7f;
		}
		worldCoord = new Vector3 (0, 4.5f, worldCoord.z);
		transform.position = worldCoord; 

		for (int i = 0, n = dices.Count; i < n; i++) {
			dices [i].SetPos (holders [i].position);
		}
	}

	public void Pickup (NDice die)
	{
		dices.Add (die);
		int index = dices.Count - 1;
		die.Sleep ();
		die.ClearRotation (Random.Range (1, 7));

		// The n-th die picked up goes to holders[n-1], so there must be at least as many holders
		// as dice.
		die.MoveToPos (holders [index].position);
	}

	public void Drop ()
	{
		// Only the depth component is passed on. velocity is measured as previous minus current
		// position, so its sign is opposite to the cup's motion.
		float val = velocity.z;
		for (int i = 0, n = dices.Count; i < n; i++) {
			NDice die = dices [i];
			die.Wake ();
			die.Kick (val);
			game.AddDiceToField (die);
		}
		dices.Clear ();
	
	
	}

	void Start ()
	{

		StartCoroutine (CalcVelocity ());
	}

	
	IEnumerator CalcVelocity ()
	{
		while (calcVel) {
			prevPos = transform.position;
			yield return new WaitForEndOfFrame ();
			// Moving +0.1 in z during a 0.02 s frame gives a z velocity of -5.
			velocity = (prevPos - transform.position) / Time.deltaTime;
			yield return new WaitForFixedUpdate ();
		}
	}
}
