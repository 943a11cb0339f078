/*
 * Plays the first four particle systems in bursts together, 4.2 seconds after SetOff.
 */
using UnityEngine;
using System.Collections;

public class Burst : MonoBehaviour,IBurst {

	public ParticleSystem[] bursts;

	public void SetOff()
	{
		StartCoroutine(fireCannons());
	}

	IEnumerator fireCannons()
	{
		yield return new WaitForSeconds(4.2f);
		for (int i = 0; i < 4;i++)
        bursts[i].Play();
	}
}
