using UnityEngine;
using UnityEngine.UI;

/// <summary> Player displays. </summary>
public class PlayerDisplay : MonoBehaviour {
	/// <summary> canvas group </summary>
	public CanvasGroup group;
	/// <summary> player button </summary>
	public UIPlayerButton playerButton;
	/// <summary> score text </summary>
	public Text txtScore;
	/// <summary> remaining text </summary>
	public Text txtRemaining;
	/// <summary> player id </summary>
	private int playerId;
	/// <summary> sprites for computer </summary>
	public Sprite[] spriteComputer;
	/// <summary> sprites for human </summary>
	public Sprite[] spriteHuman;
	/// <summary> player mode </summary>
	private int playerMode = 2;

	/// <summary>
	/// Sets the player mode.
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void SetPlayerMode(int mode) {
		playerMode = mode;
		// Re-applies the stored id after the mode changes; SetPlayerId only stores the value, so
		// the id itself stays the same.
		SetPlayerId(playerId);
	}

	/// <summary>
	/// Sets the player identifier.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetPlayerId(int id) {
		playerId = id;
	}

	/// <summary>
	/// Sets the score text.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetScore(string value) {
		// The string is shown exactly as passed, so the caller formats the score.
		txtScore.text = value;
	}

	/// <summary>
	/// Sets the remaining text.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetRemaining(string value) {
		// The string is shown exactly as passed, so the caller formats the remaining count.
		txtRemaining.text = value;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
		// Alpha 1 makes the whole group fully opaque at start, whatever value the group was given
		// beforehand.
		group.alpha = 1;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {

	}
}
