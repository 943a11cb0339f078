using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// One persistent sound manager; music fades in or out and effects play on a separate source.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public AudioMixer masterMixer;

    public AudioClip[] sfxClips;
    public AudioClip[] musicTracks;

    public AudioSource musicSource;
    public AudioSource sfxSource;

    int currentSource;
    int currentTrack = -1;

    float currentMusicVol;
    float currentSoundVol;
    float fadeTime = 1.5f;

    bool settingsLoaded;
    bool isPlayingMusic;
    bool isStopping;

    public float musicVolumeLevel
    {
        get
        {
            return currentMusicVol;
        }
    }

    public float sfxVolumeLevel
    {
        get
        {
            return currentSoundVol;
        }
    }

    void Awake()
    {
        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);
    }

    public bool IsPlayingMusic {
        get {
            return isPlayingMusic;
        }
    }

    public int TrackPlaying {
        get {
            return currentTrack;
        }
    }

    public void SetLooping (bool value)
    {
        musicSource.loop = value;
    }

    public void SetMusicVolume(float value)
    {
        currentMusicVol = value;
        // The value goes to the mixer's exposed parameters as it is, with no conversion.
        masterMixer.SetFloat("MusicVol", currentMusicVol);
    }

    public void SetSoundVolume(float value)
    {
        currentSoundVol = value;
        masterMixer.SetFloat("SoundVol", currentSoundVol);
    }

    /// <summary>
    /// Returns false until ApplicationStatic has loaded settings; after one load later calls do
    /// nothing and return true.
    /// </summary>
    public bool LoadVolumeSettings()
    {
        if (!settingsLoaded)
        {
            if (ApplicationStatic.gameSettingsLoaded)
            {
                currentMusicVol = ApplicationStatic.GetMusicVolume();
                currentSoundVol = ApplicationStatic.GetSoundVolume();

                masterMixer.SetFloat("SoundVol", currentSoundVol);
                masterMixer.SetFloat("MusicVol", currentMusicVol);

                settingsLoaded = true;

                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    public void SaveVolumeSettings()
    {
        ApplicationStatic.SetSoundVolume(currentSoundVol);
        ApplicationStatic.SetMusicVolume(currentMusicVol);
        ApplicationStatic.SaveGameSettings();
    }

    /// <summary>
    /// isStopping stops a second call from starting a second fade while one is running. With no
    /// track set there is nothing to stop; a fade-in still running is cut short and faded out.
    /// </summary>
    public void StopTrack() {
        if(!isStopping && currentTrack != -1) {
            StopAllCoroutines();
            isPlayingMusic = true;
            isStopping = true;
            fadeTime = 1.5f;
            StartCoroutine(FadeMusic());
        }
    }

    /// <summary>
    /// The direction follows isPlayingMusic: playing fades out and stops, not playing fades in.
    /// Unscaled time keeps it going when timeScale is 0.
    /// </summary>
    IEnumerator FadeMusic() {
        var fromVol = 0.0f;
        var toVol = 1.0f;

        if (isPlayingMusic) {
            isStopping = true;
            fromVol = 1.0f;
            toVol = 0.0f;
        }
        
        var currentLerpTime = 0.0f;

        while(currentLerpTime < fadeTime) {
            currentLerpTime += Time.unscaledDeltaTime;

            if(currentLerpTime > fadeTime) {
                currentLerpTime = fadeTime;
            }

            float perc = currentLerpTime / fadeTime;
            musicSource.volume = Mathf.Lerp(fromVol, toVol, perc);
            yield return null;
        }

        if (isPlayingMusic) {
            musicSource.Stop();
            isPlayingMusic = false;
            currentTrack = -1;
        }
        else {
            isPlayingMusic = true;
        }

        isStopping = false;
    }

    /// <summary>
    /// A fade-out still running is cut short, so it can't stop a new track when it ends.
    /// </summary>
    void CancelFadeOut() {
        if (isStopping) {
            StopAllCoroutines();
            isStopping = false;
            isPlayingMusic = false;
        }
    }

    public void PlayTrackNoFade(int trackIndex) {
        musicSource.clip = musicTracks[trackIndex];
        currentTrack = trackIndex;

        CancelFadeOut();

        if (!isPlayingMusic) {
            musicSource.volume = 0.0f;
            musicSource.Play();
            // A 0.1 second fade-in, against 1.5 seconds in PlayTrack.
            fadeTime = 0.1f;
            StartCoroutine(FadeMusic());
        }
        else {
            musicSource.Play();
        }
    }

    public void PlayTrack(int trackIndex) {
        musicSource.clip = musicTracks[trackIndex];
        currentTrack = trackIndex;

        CancelFadeOut();

        if (!isPlayingMusic) {
            musicSource.volume = 0.0f;
            musicSource.Play();
            fadeTime = 1.5f;
            StartCoroutine(FadeMusic());
        } else {
            musicSource.Play();
        }
    }

    public void PlayClip(int clipIndex)
    {
        sfxSource.PlayOneShot(sfxClips[clipIndex]);
    }
}
