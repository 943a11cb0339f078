/*
 * Reveals the rules screen on start; Exit fades to black and loads Start.
 */
using UnityEngine;

public class RulesInfo : MonoBehaviour {

	public DarkFader darkFader;

	// Use this for initialization
	void Start () {
		darkFader.Reveal ();
	}

	public void btnExit_Click () {
		darkFader.FadeToBlackAndLoadScene ("Start");
	}
}
