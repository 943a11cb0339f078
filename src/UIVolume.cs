/*
 * Volume panel whose single slider drives both music and sound volume through SoundManager. Open
 * reads the stored sound volume into the slider and slides the panel in; Close saves through
 * SoundManager and slides it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVolume : MonoBehaviour {
    private IUIOpener opener;

    public Slider slider;
    public CanvasGroup mainGroup;
    public RectTransform mainRect;

    private Vector2 posClosed;
    private Vector2 posOpen1;

    private void Start () {
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.1f);

        posClosed = mainRect.anchoredPosition;
        // Open slides to x 85 from the position captured here, so Start must run before Open.
        posOpen1 = new Vector2(85.0f, posClosed.y);
    }

    public void Open(IUIOpener opener) {
        this.opener = opener;

        slider.value = ApplicationStatic.GetSoundVolume();
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.3f);
        TransformFunctions.instance.MoveInCanvas(mainRect, posClosed, posOpen1, 0.2f);
    }

    public void Close() {
        SoundManager.instance.SaveVolumeSettings();
        TransformFunctions.instance.MoveInCanvas(mainRect, posOpen1, posClosed, 0.2f);
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.2f);

        if (opener != null) {
            opener.ChildClosed();
        }
    }

    /// <summary>
    /// One slider value sets both mixer levels, so this method leaves music and sound equal.
    /// </summary>
    public void UpdateVolume() {
        SoundManager.instance.SetMusicVolume(slider.value);
        SoundManager.instance.SetSoundVolume(slider.value);
    }
}
