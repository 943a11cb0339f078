using UnityEngine;

public class Rules : MonoBehaviour {

	public AudioClip music;

	// Use this for initialization
	void Start () {
		ApplicationStatic.ShowBanner ();
		// The music loops only when sound is on, and the AudioSource has to be on this object.
		if (ApplicationStatic.playSound) {
			GetComponent<AudioSource> ().loop = true;
			GetComponent<AudioSource> ().clip = music;
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void BackToMenu () {
		Application.LoadLevel ("Start");
	}

	// Update is called once per frame
	void Update () {

	}
}
