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

	public void CountScore ()
	{
		
	}

	public void Pickup (NDice dice)
	{
		dices.Add (dice);
	}

}
