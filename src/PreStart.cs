/*
 * Boots the intro scene. It makes sure the shared TransformFunctions and SoundManager objects
 * exist, loads settings, plays a timed logo and music sequence, then loads the Start scene. Awake
 * creates these objects before Start and the coroutine read their instance fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PreStart : MonoBehaviour {

    public UnityEngine.GameObject soundManager;
    public UnityEngine.GameObject transformFunctions;

    public Image iveLogo;

    Color clrHidden = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    Color clrShow = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    
    void Awake () {
        // Restores normal speed so WaitForSeconds and the deltaTime-driven fades run in real time.
        Time.timeScale = 1;
        ApplicationStatic.LoadSettings();

        if (TransformFunctions.instance == null) {
            Instantiate(transformFunctions);
        }

        if (SoundManager.instance == null)
        {
            Instantiate(soundManager);
        }
	}

    void Start () {
        SoundManager.instance.LoadVolumeSettings();
        StartCoroutine(IntroSequence());
    }

    /// <summary>
    /// Timeline: the music starts at 0.5 s. From 1.5 s the logo fades in over 2.5 s while it scales
    /// to 1.2 over 10 s. It fades out at 6.5 s, the music stops fading at 8 s, and the scene loads
    /// at 9.5 s.
    /// </summary>
    IEnumerator IntroSequence() {
        yield return new WaitForSeconds(0.5f);
        SoundManager.instance.PlayTrackNoFade(3);
        yield return new WaitForSeconds(1.0f);
        TransformFunctions.instance.Scale(iveLogo.transform, iveLogo.transform.localScale, new Vector3(1.2f, 1.2f, 1.0f), 10.0f);
        TransformFunctions.instance.LerpImageColor(iveLogo, clrHidden, clrShow, 2.5f);
        yield return new WaitForSeconds(5.0f);
        TransformFunctions.instance.LerpImageColor(iveLogo, clrShow, clrHidden, 2.5f);
        yield return new WaitForSeconds(1.5f);
        SoundManager.instance.StopTrack();
        yield return new WaitForSeconds(1.5f);
        TransformFunctions.instance.StopAll();
        SceneManager.LoadScene("Start");
    }

    IEnumerator LerpColorAnim(Image affectedObject, Color clrFrom, Color clrTo, float lerpTime) {
        float currentLerpTime = 0.0f;

        while(currentLerpTime < lerpTime) {
            currentLerpTime += Time.deltaTime;
            if(currentLerpTime > lerpTime) {
                currentLerpTime = lerpTime;
            }

            float perc = currentLerpTime / lerpTime;
            affectedObject.color = Color.Lerp(clrFrom, clrTo, perc);

            yield return null;
        }
    }
}
