/*
 * Yes/no confirmation panel. Open stores the caller as an IUIOpener and toggles the panel's canvas
 * group. Either button reports true or false back through BooleanResponse, then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirm : MonoBehaviour {
	public CanvasGroup mainGroup;
	public Text txtHeadline;

	private IUIOpener opener;

	void Start() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.1f);
	}

	public void SetText(string value) {
		txtHeadline.text = value;
	}

	public void Open(IUIOpener opener) {
		this.opener = opener;
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.3f);
	}

	public void Close() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.2f);
	}

	public void ConfirmChoice() {
		// The opener is only set by Open, so a click before any Open just closes the panel.
		if (opener != null) {
			opener.BooleanResponse (true);
		}
		Close ();
	}

	public void CancelChoice() {
		if (opener != null) {
			opener.BooleanResponse (false);
		}
		Close ();
	}
}
