using UnityEngine;

/// <summary>
/// The start menu: loads the settings, brings the menu in and starts the game.
/// </summary>
public class StartMenuNew : MonoBehaviour
{
	public GameObject transformFunctions;
	public GameObject soundManager;
	public DarkFader darkFader;
	public UIGamePanel gamePanel;
	public SimpleDiceHandler[] dice;
	public Material[] diceMaterials;

	void Awake ()
	{
		// Leaving a game from its paused options panel comes here with time still stopped.
		Time.timeScale = 1;
		ApplicationStatic.LoadSettings ();

		if (TransformFunctions.instance == null) {
			Instantiate (transformFunctions);
		}

		if (SoundManager.instance == null) {
			Instantiate (soundManager);
		}
	}

	void Start ()
	{
		SoundManager.instance.LoadVolumeSettings ();
		if (SoundManager.instance.TrackPlaying != 2) {
			SoundManager.instance.PlayTrack (2);
		}

		SetDiceMaterial (ApplicationStatic.GetDiceIndex ());
		gamePanel.Reveal ();
		darkFader.Reveal ();
	}

	/// <summary>
	/// UIGamePanel.StartGame has saved the seats before this is called.
	/// </summary>
	public void StartGame ()
	{
		darkFader.FadeToBlackAndLoadScene ("Game");
	}

	public void SetDiceMaterial (int matId)
	{
		for (int i = 0; i < dice.Length; i++) {
			dice [i].SetMaterial (diceMaterials [matId], matId);
		}
	}
}
