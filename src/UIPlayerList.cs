/*
 * Scrollable list of stored players. It rebuilds its rows from the 25 player slots whenever it
 * opens or a child editor reports a change. Clicking a row or the create button dims the list and
 * hands a slot index to the matching UIEditPlayer. The editor later calls ChildClosed to undim the
 * list and UpdateStatus to rebuild it; UpdateStatus also passes the refresh on to this panel's own
 * opener.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerList : MonoBehaviour, IUIOpener {
	public UIEditPlayer panelCreatePlayer;
	public UIEditPlayer panelEditPlayer;
	public CanvasGroup mainGroup;
	public GameObject scrollContent;
	public RectTransform scrollContentRectTransform;
	public GameObject prefabPlayerListItem;

	private IUIOpener opener;

	private List<GameObject> players = new List<GameObject>();

	void Start() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.1f);
	}

	public void Open(IUIOpener opener) {
		this.opener = opener;
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.3f);
		ClearList ();
	}

	public void Close() {
		TransformFunctions.instance.ToggleCanvasGroup (mainGroup, 0.2f);
		if (opener != null) {
			opener.ChildClosed ();
		}
	}

	public void CreateNewPlayer() {
		TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
		// When all 25 slots are in use this passes -1, which switches the editor to its limit
		// notice.
		panelCreatePlayer.SetPlayer (this, GetFreePlayerIndex());
		panelCreatePlayer.Open ();
	}

	public void EditPlayer(int playerIndex) {
		TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
		panelEditPlayer.SetPlayer (this, playerIndex);
		panelEditPlayer.Open ();
	}

	public int GetFreePlayerIndex() {
		int value = -1;
		for (int i = 0; i < 25; i++) {
			if (!ApplicationStatic.GetPlayerInUse (i)) {
				value = i;
				break;
			}
		}
		return value;
	}

	public void ClearList() {
		int prevCount = players.Count;
		// Old rows are destroyed and the list emptied before ListPlayers adds new ones, so a
		// refresh does not duplicate rows.
		for (int i = 0; i < prevCount; i++){
			Destroy(players[i]);
		}
		players.Clear ();
		ListPlayers ();
	}

	public void ListPlayers() {
		GameObject newPlayer;
		float totalHeight = 0;
		for (int i = 0; i < 25; i++) {
			if (ApplicationStatic.GetPlayerInUse (i)) {
				newPlayer = Instantiate(prefabPlayerListItem);
				newPlayer.transform.SetParent(scrollContent.transform, true);
				newPlayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				newPlayer.GetComponent<UIPlayerListItem>().ReadInfo(i, this);
				// Rows for odd slot indices hide their background; for example, slots 0, 1 and 3
				// give shown, hidden, hidden.
				if ((i % 2) != 0) {
					newPlayer.GetComponent<UIPlayerListItem> ().DisableImage ();
				}
				players.Add(newPlayer);

				// Each row adds 40 units to the scroll content height, so three players give 120.
				totalHeight += 40;
			}
		}
		scrollContentRectTransform.sizeDelta = new Vector2(scrollContentRectTransform.sizeDelta.x, totalHeight);
	}

	public void ChildClosed() {
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}

	public void UpdateStatus() {
		ClearList ();
		if (opener != null) {
			opener.UpdateStatus ();
		}
	}

	public void BooleanResponse(bool value) {
	}
}
