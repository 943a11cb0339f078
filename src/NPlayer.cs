using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the dice given to the player; the list is returned as-is, not copied.
/// </summary>
public class NPlayer : MonoBehaviour
{

	private List<NDice> dices = new List<NDice> ();

	public List<NDice> diceInHand {
		get{ return dices;}
	}

	/// <summary>
	/// Scores the dice in hand by the game's table: single 1s and 5s, three to six of a kind, six
	/// different faces and three pairs.
	/// </summary>
	public void CountScore ()
	{
		int[] counts = new int[7];
		foreach (NDice die in dices) {
			counts [die.value]++;
		}
		int score = 0, pairs = 0, singles = 0;
		for (int face = 1; face < 7; face++) {
			if (counts [face] == 1) singles++;
			if (counts [face] == 2) pairs++;
			if (counts [face] < 3) {
				if (face == 1) score += 100 * counts [face];
				if (face == 5) score += 50 * counts [face];
			} else {
				// Four of a kind doubles three of a kind, five triples it and six quadruples it.
				score += (face == 1 ? 1000 : 100 * face) * (counts [face] - 2);
			}
		}
		if (singles == 6) score = 3000;
		if (pairs == 3) score = 1500;
		Debug.Log ("Score: " + score);
	}

	public void Pickup (NDice dice)
	{
		dices.Add (dice);
	}

}
