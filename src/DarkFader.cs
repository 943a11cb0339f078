/*
 * Fades a full-screen Image between opaque black and fully transparent over 1.5 seconds, and can
 * fade to black and then load a named scene. A busy flag is set by both coroutines and cleared
 * when a colour fade finishes; while it is set, new fade requests do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class DarkFader : MonoBehaviour {
	public Image blocker;
	private bool bussy = false;

	private Color clrOn = new Color(0, 0, 0, 1);
	private Color clrOff = new Color(0, 0, 0, 0);

	private float lerpingTime = 1.5f;

	public bool IsBussy { get { return bussy; } }

	public void SetBlack() {
		blocker.color = clrOn;
	}

	public void SetTransparent() {
		blocker.color = clrOff;		
	}

	public void FadeToBlackAndLoadScene(string sceneName) {
		if (!bussy) {
			StartCoroutine (LerpColor (clrOff, clrOn, lerpingTime));
			// Both coroutines run side by side with the same duration, so the scene loads at about
			// the moment the fade reaches full black.
			StartCoroutine (LoadSceneAfterLerp (sceneName, lerpingTime));
		}
	}

	public void Reveal() {
		if (!bussy) {
			StartCoroutine (LerpColor (clrOn, clrOff, lerpingTime));
		}
	}

	IEnumerator LoadSceneAfterLerp(string sceneName, float waitTime) {
		bussy = true;
		yield return new WaitForSeconds (waitTime);

		SceneManager.LoadScene (sceneName);
	}

	IEnumerator LerpColor(Color clrFrom, Color clrTo, float lerpTime) {
		bussy = true;
		float currentLerpTime = 0;

		while (currentLerpTime < lerpTime) {
			currentLerpTime += Time.deltaTime;
			// Clamping keeps perc at most 1, so the last frame sets exactly clrTo and the loop
			// ends. For example, a timer of 1.52 with a 1.5 s fade is cut to 1.5, which gives perc
			// 1.
			if (currentLerpTime > lerpTime) {
				currentLerpTime = lerpTime;
			}
			float perc = currentLerpTime / lerpTime;
			blocker.color = Color.Lerp (clrFrom, clrTo, perc);
			yield return null;
		}
		bussy = false;
	}
}
