/*
 * Button for one roster slot. It shows what the slot holds and stores that as an integer code in
 * playerValue: negative for an empty slot, a stored player index below 100, slot times 100 for a
 * numbered Player, or slot times 1000 for a numbered Computer. SetFromId decodes a saved code into
 * the matching SetAs call. Each SetAs method switches between the generic sprite image and the
 * custom image with name text. Clicks go to the parent set by SetParent and to the Player set by
 * SetPlayer, whichever are present.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerButton : MonoBehaviour {
	public Sprite[] btnSprites;
	public Image imgCustom;
	public Image imgGeneric;
	public Text customText;

	private IUIPlayerButtonParent parent;
	private int id = -1;

	public bool hasPlayer;
	public bool isCustom;
	/// <summary>
	/// Set by SetFromId: 0 for an empty slot, 1 for a Player or custom player, 2 for a Computer.
	/// </summary>
	public int mode;
	public int customPlayerIndex = -1;
	public int playerValue = -1;
	public string myName = string.Empty;

	void Start() {
	}

	public string GetPlayerName() {
		return myName;
	}

	private Player player;
	private int playerIndex = -1;

	public void GetPlayer() {
	}

	public int identification { get { return id; } }

	public void GotClicked() {
		if (parent != null) {
			parent.PlayerButtonClicked (this);
		}
		if (player != null) {
			player.PlayerButtonClicked (this);
		}
	}

	public void SetPlayer(Player parent) {
		player = parent;
	}

	public void SetParent(IUIPlayerButtonParent parent, int id) {
		this.parent = parent;
		this.id = id;
	}

	public bool CustomPlayerExists() {
		if (isCustom) {
			return ApplicationStatic.GetPlayerInUse (customPlayerIndex);
		} else {
			return false;
		}
	}

	public void SetFromId(int index) {
		if (index > -1) {
			if (index > 999) {
				// Integer division recovers the slot number; for example, 3000 gives Computer 3
				// and 200 gives Player 2.
				SetAsComputerNo (index / 1000);
				mode = 2;
			} else if (index > 99) {
				SetAsPlayerNo (index / 100);
				mode = 1;
			} else {
				SetAsCustomerPlayer (ApplicationStatic.GetPlayerName (index), index);
				mode = 1;
			}
		} else {
			// An empty code is the negated slot, so -2 shows the empty sprite for slot 2.
			SetAsNoPlayer ((index * -1));
			mode = 0;
		}
	}

	public void SetAsNoPlayer(int playerIndex) {
		imgGeneric.enabled = true;
		imgCustom.enabled = false;
		// Empty-slot sprites start at index 8, so slot 1 uses 8 and slot 2 uses 9, the same sprite
		// SetAsNotSelected uses.
		imgGeneric.sprite = btnSprites [7 + playerIndex];
		customText.enabled = false;
		hasPlayer = false;
		isCustom = false;
		playerValue = (playerIndex * -1);
		customPlayerIndex = -1;
	}

	/// <summary>
	/// Unlike SetAsNoPlayer, this method and SetAsNewPlayerButton leave playerValue and myName
	/// unchanged, so the slot still encodes what it held before.
	/// </summary>
	public void SetAsNotSelected() {
		imgGeneric.enabled = true;
		imgCustom.enabled = false;
		imgGeneric.sprite = btnSprites [9];
		customText.enabled = false;
		hasPlayer = false;
		isCustom = false;
		customPlayerIndex = -1;
	}

	public void SetAsPlayerNo(int value) {
		myName = "Player " + value.ToString ();
		imgGeneric.enabled = true;
		imgCustom.enabled = false;
		imgGeneric.sprite = btnSprites [value + 1];
		customText.enabled = false;
		hasPlayer = true;
		isCustom = false;
		playerValue = value * 100;
		customPlayerIndex = -1;
	}

	public void SetAsComputerNo(int value) {
		myName = "Computer " + value.ToString ();
		imgGeneric.enabled = true;
		imgCustom.enabled = false;
		imgGeneric.sprite = btnSprites [value + 4];
		customText.enabled = false;
		hasPlayer = true;
		isCustom = false;
		playerValue = value * 1000;
		customPlayerIndex = -1;
	}

	public void SetAsNewPlayerButton() {
		imgGeneric.enabled = false;
		imgCustom.enabled = true;
		imgCustom.sprite = btnSprites [0];
		customText.enabled = true;
		customText.text = "New player";
		hasPlayer = false;
		isCustom = false;
		customPlayerIndex = -1;
	}

	public void SetAsCustomerPlayer(string name, int index) {
		myName = name;
		imgGeneric.enabled = false;
		imgCustom.enabled = true;
		imgCustom.sprite = btnSprites [1];

		customText.enabled = true;
		customText.text = name;
		customPlayerIndex = index;
		// A custom player's code is its stored index itself, which keeps it apart from numbered
		// Players only while that index stays below 100.
		playerValue = index;
		hasPlayer = true;
		isCustom = true;
	}
}
