/*
 * Keeps the dice currently lying on the table and sizes the table to the camera view. The list
 * works as a queue: AddDice appends, and TakeDice removes from the front or returns null when the
 * list is empty. RemoveDice takes out a given die when it is selected. SetBarriers projects the
 * screen's edge midpoints and centre into the world, places four walls there, and scales the walls
 * and the ground to match the visible area.
 */
using UnityEngine;
using System.Collections.Generic;

public class NDiceField : MonoBehaviour
{

	public Transform barrierTop;
	public Transform barrierBottom;
	public Transform barrierLeft;
	public Transform barrierRight;
	public Transform ground;
	public Camera mainCam;
	public NDice dice;

	private List<NDice> dices = new List<NDice> ();

	public int diceOnField {
		get{ return dices.Count;}
	}

	public void RemoveDice(NDice dice){
		dices.Remove (dice);
	}

	public NDice TakeDice ()
	{
		if (dices.Count > 0) {
			NDice newDice = dices [0];
			dices.RemoveAt (0);
			return newDice;
		}
		return null;
	}

	public void AddDice (NDice die)
	{
		dices.Add (die);
	}

	public void SetBarriers ()
	{
		// dist equals the camera's absolute height and is used as the projection depth, so for a
		// camera looking straight down the points land at world height 0.
		float dist = Vector3.Distance (new Vector3 (0, 0, 0), new Vector3 (0, mainCam.transform.position.y, 0));
		// pixelWidth and pixelHeight are ints, so halving them rounds down.
		Vector3 ld = mainCam.ScreenToWorldPoint (new Vector3 (0, mainCam.pixelHeight / 2, dist));
		Vector3 rd = mainCam.ScreenToWorldPoint (new Vector3 (mainCam.pixelWidth, mainCam.pixelHeight / 2, dist));
		Vector3 tc = mainCam.ScreenToWorldPoint (new Vector3 (mainCam.pixelWidth / 2, mainCam.pixelHeight, dist));
		Vector3 bc = mainCam.ScreenToWorldPoint (new Vector3 (mainCam.pixelWidth / 2, 0, dist));
		Vector3 cc = mainCam.ScreenToWorldPoint (new Vector3 (mainCam.pixelWidth / 2, mainCam.pixelHeight / 2, dist));
		// The field's own position sits 0.5 below the projected screen centre.
		transform.position = new Vector3 (cc.x, cc.y - 0.5f, cc.z);
		barrierLeft.position = ld;
		barrierRight.position = rd;
		barrierTop.position = tc;
		barrierBottom.position = bc;
        
		// The top-to-bottom distance becomes the z length of the side walls and ground, and the
		// left-to-right distance their x width. Walls are 15 tall and 1 thick.
		float heightScale = Vector3.Distance (tc, bc);
		float widthScale = Vector3.Distance (ld, rd);

		barrierLeft.transform.localScale = new Vector3 (1f, 15f, heightScale);
		barrierRight.transform.localScale = new Vector3 (1f, 15f, heightScale);
		barrierTop.transform.localScale = new Vector3 (widthScale, 15f, 1f);
		barrierBottom.transform.localScale = new Vector3 (widthScale, 15f, 1f);
		ground.transform.localScale = new Vector3 (widthScale, 1f, heightScale);

	}

}
