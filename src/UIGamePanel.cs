/*
 * Side panel with four player buttons that choose who plays. Each slot holds a code: negative
 * means no player, 0-99 a stored custom player index, hundreds a numbered Player and thousands a
 * numbered Computer. Awake wires each button to its slot number, and Start restores the buttons
 * from saved settings. A click dims this panel and its siblings and opens a UIPlayerPanel with the
 * 1-based slot; ChildClosed undims them. StartGame copies the codes into the static player array,
 * saves them and starts the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGamePanel : MonoBehaviour, IUIPlayerButtonParent, IUIOpener {
	public StartMenuNew game;
	public UISettings settingsPanel;
	public UILeaderboard leaderboardPanel;
	public RectTransform rectTrans;
	public CanvasGroup mainGroup;
	public UIPlayerButton[] playerButtons;
	public UIPlayerPanel playerPanel;

	private Vector2 posClosed;
	private Vector2 posOpen1;
	private Vector2 posOpen2;

	private bool isShowingPlayerFour = false;
	private bool isOpen = false;

	/// <summary>
	/// Custom player index per slot, -1 when the slot does not hold a custom player; written by
	/// SetPlayer.
	/// </summary>
	public int[] usedCustomerPlayerIndex = new int[] { -1, -1, -1, -1 };

	private void Awake() {
		playerButtons [0].SetParent (this, 0);
		playerButtons [1].SetParent (this, 1);
		playerButtons [2].SetParent (this, 2);
		playerButtons [3].SetParent (this, 3);

		// Fixed anchored x positions: off to the left when closed, 165 when three slots show, and
		// 272 when the fourth slot is shown too.
		posClosed = new Vector2 (-275, 1.559998f);
		posOpen1 = new Vector2 (165, posClosed.y);
		posOpen2 = new Vector2 (272, posClosed.y);
	}
		
	void Start () {
		// Saved codes are applied only if settings were loaded; otherwise the buttons keep their
		// current state.
		if (ApplicationStatic.gameSettingsLoaded) {
			playerButtons [0].SetFromId (ApplicationStatic.GetPlayerIndexForButton (0));
			playerButtons [1].SetFromId (ApplicationStatic.GetPlayerIndexForButton (1));
			playerButtons [2].SetFromId (ApplicationStatic.GetPlayerIndexForButton (2));
			playerButtons [3].SetFromId (ApplicationStatic.GetPlayerIndexForButton (3));
		}
		CheckPlayerValidity ();
	}

	public void Dim() {
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
	}

	public void UnDim() {
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}

	public void SaveButtons() {
		ApplicationStatic.SetPlayerIndexForButton(0, playerButtons [0].playerValue);
		ApplicationStatic.SetPlayerIndexForButton(1, playerButtons [1].playerValue);
		ApplicationStatic.SetPlayerIndexForButton(2, playerButtons [2].playerValue);
		ApplicationStatic.SetPlayerIndexForButton(3, playerButtons [3].playerValue);
		ApplicationStatic.SaveGameSettings ();
	}

	public void StartGame() {
		ApplicationStatic.playerInt [0] = playerButtons [0].playerValue;
		ApplicationStatic.playerInt [1] = playerButtons [1].playerValue;
		ApplicationStatic.playerInt [2] = playerButtons [2].playerValue;
		ApplicationStatic.playerInt [3] = playerButtons [3].playerValue;

		ApplicationStatic.SetPlayerIndexForButton (0, playerButtons [0].playerValue);
		ApplicationStatic.SetPlayerIndexForButton (1, playerButtons [1].playerValue);
		ApplicationStatic.SetPlayerIndexForButton (2, playerButtons [2].playerValue);
		ApplicationStatic.SetPlayerIndexForButton (3, playerButtons [3].playerValue);
		ApplicationStatic.SaveGameSettings ();

		game.StartGame ();
	}

	public void CheckPlayerValidity() {
		for (int i = 0; i < 4; i++) {
			if (playerButtons [i].hasPlayer) {
				if (playerButtons [i].isCustom) {
					if (!playerButtons [i].CustomPlayerExists ()) {
						// A custom player whose stored slot is no longer in use is replaced with
						// code 100. SetPlayer turns that into a numbered Player for the 1-based
						// slot, so for i = 1 the button becomes Player 2 with value 200.
						SetPlayer (100, (i + 1));
					}
				}
			}
		}
	}

	public void Reveal() {
		Vector2 here = rectTrans.anchoredPosition;

		// The third button (index 2) decides the width: once it holds a player, the panel opens
		// wider to expose the fourth.
		if (playerButtons [2].hasPlayer) {
			TransformFunctions.instance.MoveInCanvas (rectTrans, here, posOpen2, 0.2f);
			isShowingPlayerFour = true;
		} else {
			TransformFunctions.instance.MoveInCanvas (rectTrans, here, posOpen1, 0.2f);
			isShowingPlayerFour = false;
		}
		isOpen = true;
	}

	public void Close() {
		Vector2 here = rectTrans.anchoredPosition;
		TransformFunctions.instance.MoveInCanvas (rectTrans, here, posClosed, 0.2f);
		isOpen = false;
	}

	public void PlayerButtonClicked(UIPlayerButton button) {
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
		settingsPanel.Dim ();
		leaderboardPanel.Dim ();
		playerPanel.Open (this, (button.identification + 1));
	}

	/// <summary>
	/// Compares against raw button codes, so callers must pass the same encoding, for example a
	/// custom index, or 200 for Player 2.
	/// </summary>
	public bool PlayerIsUsed(int index) {
		for (int i = 0; i < 4; i++) {
			if (playerButtons [i].playerValue == index) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// index is the code to assign and playerIndex is the 1-based slot. For example,
	/// SetPlayer(3000, 2) makes the second button Computer 2 with value 2000, because
	/// SetAsComputerNo uses the slot number rather than the code.
	/// </summary>
	public void SetPlayer(int index, int playerIndex) {
		usedCustomerPlayerIndex [playerIndex - 1] = -1;
		if (index == -100) {	// No player
			playerButtons [playerIndex - 1].SetAsNoPlayer (playerIndex);
			// Clearing slot 3 also clears slot 4, because the fourth slot is only shown while the
			// third is filled.
			if (playerIndex == 3) {
				usedCustomerPlayerIndex [3] = -1;
				playerButtons [3].SetAsNoPlayer (4);
			}
		} else if (index < 100) {	// Custom player
			playerButtons [playerIndex - 1].SetAsCustomerPlayer (ApplicationStatic.GetPlayerName (index), index);
			usedCustomerPlayerIndex [playerIndex - 1] = index;
		} else if (index < 1000) {	// Player n
			playerButtons [playerIndex - 1].SetAsPlayerNo (playerIndex);
		} else {	// Computer n
			playerButtons [playerIndex - 1].SetAsComputerNo (playerIndex);
		}

		CheckPlayerFour ();
	}

	/// <summary>
	/// Runs Reveal again only when the third slot's filled state has changed and the panel is open,
	/// so the panel's width follows the roster.
	/// </summary>
	private void CheckPlayerFour() {
		if (playerButtons [2].hasPlayer) {
			if (!isShowingPlayerFour) {
				if (isOpen) {
					Reveal ();
				}
				isShowingPlayerFour = true;
			}
		} else {
			if (isShowingPlayerFour) {
				if (isOpen) {
					Reveal ();
				}
				isShowingPlayerFour = false;
			}
		}
	}

	public void ChildClosed() {
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
		settingsPanel.UnDim ();
		leaderboardPanel.UnDim ();
	}

	public void UpdateStatus() {
	}

	public void BooleanResponse(bool value) {
	}
}
