/*
 * Slide-in panel for choosing a dice material. Opening toggles its canvas group and moves it 600
 * units left of its starting anchored position; closing moves it back and notifies the opener.
 * Picking a material stores the index in the static settings, saves them, applies the material to
 * the game, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDiceSelector : MonoBehaviour {
	public StartMenuNew game;
	private IUIOpener opener;

	public CanvasGroup mainGroup;
	public RectTransform mainRect;

	private Vector2 posClosed;
	private Vector2 posOpen1;

	void Start() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.1f);

		// The closed position is read from where the panel sits in the scene, so Open and Close
		// rely on Start having run first.
		posClosed = mainRect.anchoredPosition;
		posOpen1 = new Vector2 (posClosed.x - 600, posClosed.y);
	}

	public void Open(IUIOpener opener) {
		this.opener = opener;
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.3f);
		TransformFunctions.instance.MoveInCanvas (mainRect, posClosed, posOpen1, 0.2f);
	}

	public void Close() {
		TransformFunctions.instance.MoveInCanvas (mainRect, posOpen1, posClosed, 0.2f);
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.2f);

		if (opener != null) {
			opener.ChildClosed ();
		}
	}

	public void SelectDice(int matId) {
		ApplicationStatic.SetDiceIndex (matId);
		ApplicationStatic.SaveGameSettings ();

		game.SetDiceMaterial (matId);

		Close ();
	}
}
