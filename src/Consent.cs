using UnityEngine;

public class Consent : MonoBehaviour {

	public CanvasGroup cgroup;

	// Use this for initialization
	void Start () {
		ApplicationStatic.LoadSettings();
		// Start moves on to Intro only when consent was saved; otherwise the choice is shown.
		if (ApplicationStatic.adConsented)
			Application.LoadLevel("Intro");
	}

	public void Agree() {
		ApplicationStatic.adConsented = true;
		// Saves consent before leaving so the choice persists.
		ApplicationStatic.SaveConsent();
		Application.LoadLevel("Intro");
	}

	public void Disagree() {
		// Refusing consent closes the app instead of continuing.
		Application.Quit();
	}

	public void GetPremium() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.exampledev.IS10000");
	}

	public void LearnMore() {
		Application.OpenURL("http://www.google.com/intl/en/policies/privacy/partners/");
	}
}
