/*
 * Runs a timed show when set off. It waits 2 s and engages four cannons, plays four particle
 * bursts 2.2 s later, then disengages the cannons 34 s after that. Both arrays need at least four
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MedievalBurst : MonoBehaviour, IBurst
{
	public ParticleSystem[] bursts;
	public Cannon[] cannons;

	public void SetOff(){
		StartCoroutine (fireCannons ());
	}

	IEnumerator fireCannons(){
		yield return new WaitForSeconds (2f);
		for (int i = 0; i < 4; i++) {
			cannons [i].Engage ();
		}
		yield return new WaitForSeconds (2.2f);
		for (int i = 0; i < 4; i++) {
			bursts [i].Play ();
		}
		yield return new WaitForSeconds (34f);
		for (int i = 0; i < 4; i++) {
			cannons [i].Disengage ();
		}

	}



}
