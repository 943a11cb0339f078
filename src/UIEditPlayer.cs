/*
 * Editor for one stored player slot, used both to create and to edit a player. SetPlayer picks the
 * slot and fills the name field. SavePlayer writes the name and, for a free slot, marks it in use
 * with zero games and wins. DeletePlayer asks a UIConfirm panel before freeing the slot, acting as
 * that panel's IUIOpener. After a save or delete it closes and tells its own opener to undim and
 * refresh. Index -1 means no free slot and swaps the editor group for a limit notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditPlayer : MonoBehaviour, IUIOpener {
	public CanvasGroup mainGroup;
	public InputField playerNameInput;
	public UIConfirm confirmPanel;
	public CanvasGroup groupEditor;
	public CanvasGroup groupLimitInfo;

	private string playerName;
	private int playerIndex;
	private IUIOpener opener;

	/// <summary>
	/// Tracks which of groupEditor and groupLimitInfo is shown, so each pair of toggles runs only
	/// when the mode actually changes.
	/// </summary>
	private bool inOkMode = true;

	void Start() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.1f);
	}

	public void Open() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.3f);
	}

	public void Close() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.2f);
	}

	public void SetPlayer(IUIOpener opener, int index) {
		this.opener = opener;
		playerIndex = index;
		Debug.Log ("SetPlayer: " + index);
		if (playerIndex == -1) {	// No player possible - all in use
			if (inOkMode) {
				inOkMode = false;
				TransformFunctions.instance.ToggleCanvasGroup (groupEditor, 0.1f);
				TransformFunctions.instance.ToggleCanvasGroup (groupLimitInfo, 0.1f);
			}
		} else {
			if (!inOkMode) {
				inOkMode = true;
				TransformFunctions.instance.ToggleCanvasGroup (groupEditor, 0.1f);
				TransformFunctions.instance.ToggleCanvasGroup (groupLimitInfo, 0.1f);
			}
			// Only an in-use slot shows its stored name; an unused slot gets an empty field, so
			// text left over from the previously edited player is cleared.
			if (ApplicationStatic.GetPlayerInUse (playerIndex)) {
				playerName = ApplicationStatic.GetPlayerName (playerIndex);
				if (playerName.Length > 0) {
					playerNameInput.text = playerName;
				} else {
					playerNameInput.text = string.Empty;
				}
			} else {
				playerNameInput.text = string.Empty;
			}
		}
	}

	public void CancelAction() {
		Close ();
		opener.ChildClosed ();
	}

	public void SavePlayer() {
		// In limit mode there is no slot to write, so saving behaves like cancelling.
		if (playerIndex == -1) {
			CancelAction ();
		} else {

			playerName = playerNameInput.text;

			ApplicationStatic.SetPlayerName (playerIndex, playerName);
			// Games and wins are reset only when the slot was free, so renaming an existing player
			// keeps its statistics.
			if (!ApplicationStatic.GetPlayerInUse (playerIndex)) {
				ApplicationStatic.SetPlayerInUse (playerIndex, true);
				ApplicationStatic.SetPlayerGames (playerIndex, 0);
				ApplicationStatic.SetPlayerWins (playerIndex, 0);
			}
			ApplicationStatic.SavePlayerSettings ();
			
			Close ();
			opener.ChildClosed ();
			opener.UpdateStatus ();
		}
	}

	public void BooleanResponse(bool value) {
		if (value) {
			DoDeletePlayer ();
		} else {
			// A declined delete only restores this panel's alpha; the editor stays open.
			TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
		}
	}

	public void DeletePlayer() {
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
		confirmPanel.SetText ("DELETE PLAYER?");
		confirmPanel.Open (this);
	}

	private void DoDeletePlayer() {
		ApplicationStatic.SetPlayerInUse(playerIndex, false);
		ApplicationStatic.SavePlayerSettings ();
		
		Close ();
		opener.ChildClosed ();
		opener.UpdateStatus ();
	}

	public void ChildClosed() {
	}

	public void UpdateStatus() {
	}
}
