/*
 * One row of the player list. ReadInfo loads a stored player's name, wins and games for a slot and
 * shows the name. A click asks the owning UIPlayerList to open the editor for that slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerListItem : MonoBehaviour {

	public Text txtPlayerName;
	public Image bgImg;

	private string playerName;
	private int wins;
	private int games;

	private int playerIndex;
	private UIPlayerList parent;

	void Start () {
	}

	public void ReadInfo(int index, UIPlayerList prnt) {
		playerIndex = index;
		parent = prnt;

		playerName = ApplicationStatic.GetPlayerName (playerIndex);
		wins = ApplicationStatic.GetPlayerWins (playerIndex);
		games = ApplicationStatic.GetPlayerGames (playerIndex);

		txtPlayerName.text = playerName;
	}

	public void DisableImage() {
		bgImg.enabled = false;
	}

	/// <summary>
	/// ReadInfo must run first, because it sets the parent this call uses.
	/// </summary>
	public void Clicked() {
		parent.EditPlayer (playerIndex);
	}
}
