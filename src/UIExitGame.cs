/*
 * Confirmation panel for leaving a game. Showing it dims the options panel and slides it in;
 * hiding it reverses both. Confirming hands off to Game.ExitGame, and cancelling just hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExitGame : MonoBehaviour
{

	public Game game;
	public UIGameOptions opener;
	public RectTransform mainRect;

	private bool isOpen;
	/// <summary>
	/// The panel slides in x between -30 when open and 212 when closed.
	/// </summary>
	private Vector2 openPos = new Vector2 (-30, -140);
	private Vector2 closedPos = new Vector2 (212, -140);

	public void ShowPanel ()
	{

		isOpen = true;
		opener.Dim ();
		TransformFunctions.instance.MoveInCanvas (mainRect, closedPos, openPos, 0.2f);

	}

	public void HidePanel ()
	{

		isOpen = false;
		opener.UnDim ();
		TransformFunctions.instance.MoveInCanvas (mainRect, openPos, closedPos, 0.2f);
	}

	public void ExitGame ()
	{
		game.ExitGame ();
	}

	public void CancelAction ()
	{
		HidePanel ();
	}

}
