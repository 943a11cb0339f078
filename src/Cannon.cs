/*
 * Engage and Disengage pass opposite X-axis directions to the shared rotation helper for the
 * barrel.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {

	public Transform barrel;

	public void Engage () {
		TransformFunctions.instance.RotateSelf(barrel, new Vector3(-1,0,0), 90, 90);
	}

	public void Disengage () {
		TransformFunctions.instance.RotateSelf(barrel, new Vector3(1,0,0), 90, 90);
	}
}
