/*
 * Options panel that pauses the game while it is open. Toggle switches between ShowPanel, which
 * pauses and slides in, and HidePanel, which saves volume, unpauses and slides out. The slider
 * starts at the stored sound volume and sets both music and sound volume. QueryExitGame opens the
 * exit panel, which dims this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOptions : MonoBehaviour
{
	public Game game;
	public UIExitGame exitGamePanel;
	public CanvasGroup mainGroup;
	public RectTransform mainRect;
	public Slider slider;
	private bool isOpen;
	private Vector2 openPos = new Vector2 (-180, -60);
	private Vector2 closedPos = new Vector2 (132, -60);

	void Start ()
	{
		// The slider is initialised from the stored sound volume only.
		slider.value = ApplicationStatic.GetSoundVolume();
     
	}

	public void Dim ()
	{
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
	}

	public void UnDim ()
	{
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}

	public void Toggle ()
	{

		if (isOpen) {
			HidePanel ();
		} else {
			ShowPanel ();
		}

	}

	public void QueryExitGame ()
	{
		exitGamePanel.ShowPanel ();

	}

	public void ShowPanel ()
	{
        
		isOpen = true;
		game.PauseGame ();
		TransformFunctions.instance.MoveInCanvas (mainRect, closedPos, openPos, 0.2f);
	}

	public void HidePanel ()
	{
		// Volume is saved each time the panel closes, so slider changes made while it was open are
		// kept.
		SoundManager.instance.SaveVolumeSettings();
		isOpen = false;
		game.UnpauseGame ();
		TransformFunctions.instance.MoveInCanvas (mainRect, openPos, closedPos, 0.2f);
	}

	public void UpdateVolume ()
	{
		// One slider value drives both music and sound volume.
		SoundManager.instance.SetMusicVolume(slider.value);
		SoundManager.instance.SetSoundVolume(slider.value);

	}

}
