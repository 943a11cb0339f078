/*
 * Slide-out panel that fills one player slot with a generic player, a computer, nobody, or one of
 * up to 25 saved players. Open stores the slot and its opener, rebuilds the saved-player buttons
 * and slides out by a distance set by the slot. A pick goes to the game panel with the slot number
 * and the panel closes. The new-player button instead dims the panel and opens the editor on the
 * first free saved index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerPanel : MonoBehaviour, IUIOpener, IUIPlayerButtonParent {

    public Button btnGenericPlayer;
    public Button btnComputer;
    public Button btnNoPlayer;

    public Sprite[] btnFaces;

    private IUIOpener opener;

    public int playerIndex = 1;
    public StartMenuNew game;

    public UIEditPlayer newPlayerPanel;
    public UIGamePanel gamePanel;

    public CanvasGroup mainGroup;
    public RectTransform mainRect;

    public GameObject scrollAreaContent;
    public RectTransform scrollContentRectTransform;
    public GameObject UIPlayerBtn;

    /// <summary>
    /// Holds only ListPlayers' buttons, so the new-player button made in Start survives each
    /// rebuild.
    /// </summary>
    private List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Set in Start; an Open before Start would slide between default (0,0) positions.
    /// </summary>
    private Vector2 posClosed;
    private Vector2 posOpen1;
    private Vector2 posOpen2;
    private Vector2 posOpen3;

    public void Open(IUIOpener opener, int playerIndex) {
        this.opener = opener;
        this.playerIndex = playerIndex;

        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.1f);
        ListPlayers();

        // Slots 3 and 4 share posOpen3; a slot outside 1 to 4 changes no sprites and does not
        // slide.
        switch (playerIndex) {
            case 1: {
                    SetAsPlayerOne();
                    break;
                }
            case 2: {
                    SetAsPlayerTwo();
                    break;
                }
            case 3: {
                    SetAsPlayerThree();
                    break;
                }
            case 4: {
                    SetAsPlayerFour();
                    break;
                }
        }
    }

    private void SetAsPlayerOne() {
        btnGenericPlayer.image.sprite = btnFaces[0];
        TransformFunctions.instance.MoveInCanvas(mainRect, posClosed, posOpen1, 0.2f);
    }

    private void SetAsPlayerTwo() {
        btnGenericPlayer.image.sprite = btnFaces[1];
        btnComputer.image.sprite = btnFaces[4];
        TransformFunctions.instance.MoveInCanvas(mainRect, posClosed, posOpen2, 0.2f);
    }

    private void SetAsPlayerThree() {
        btnGenericPlayer.image.sprite = btnFaces[2];
        btnComputer.image.sprite = btnFaces[5];
        btnNoPlayer.image.sprite = btnFaces[7];
        TransformFunctions.instance.MoveInCanvas(mainRect, posClosed, posOpen3, 0.2f);
    }

    private void SetAsPlayerFour() {
        btnGenericPlayer.image.sprite = btnFaces[3];
        btnComputer.image.sprite = btnFaces[6];
        btnNoPlayer.image.sprite = btnFaces[8];
        TransformFunctions.instance.MoveInCanvas(mainRect, posClosed, posOpen3, 0.2f);
    }

    public void CancelAction_Clicked() {
        Close();
    }

    public void Close() {
        StartCoroutine(CloseAnim());
    }

    IEnumerator CloseAnim() {
        var fromPos = mainRect.anchoredPosition;
        TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, posClosed, 0.2f);

        // Waits out the 0.2 s slide before it toggles the group and notifies the opener.
        yield return new WaitForSeconds(0.2f);

        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.2f);

        if (opener != null) {
            opener.ChildClosed();
        }
    }

    public void PlayerButtonClicked(UIPlayerButton button) {
        // Id -1 marks the new-player button made in Start; any other id is a saved-player index.
        if (button.identification == -1) {
            TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
            newPlayerPanel.SetPlayer(this, GetFreePlayerIndex());
            newPlayerPanel.Open();
        } else {
            Debug.Log("SetCustomerPlayer: " + button.identification);
            gamePanel.SetPlayer(button.identification, playerIndex);
            Close();
        }
    }

    public void GenericPlayerClicked(int index) {
        gamePanel.SetPlayer(index, playerIndex);
        Close();
    }

    int GetFreePlayerIndex() {
        int foundIndex = -1;
        // Returns the first unused of 25 saved-player indexes, or -1 when all are in use.
        for(int i = 0; i<25; i++) {
            if (!ApplicationStatic.GetPlayerInUse(i)) {
                foundIndex = i;
                break;
            }
        }

        return foundIndex;
    }

	void Start () {
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.1f);

        var go = Instantiate(UIPlayerBtn);
        go.transform.SetParent(scrollAreaContent.transform, true);
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.GetComponent<UIPlayerButton>().SetAsNewPlayerButton();
        go.GetComponent<UIPlayerButton>().SetParent(this, -1);
        // A width of 100 fits the new-player button alone; ListPlayers widens it.
        scrollContentRectTransform.sizeDelta = new Vector2(100.0f, 80.0f);

        posClosed = mainRect.anchoredPosition;
        // Open offsets grow with the slot: 100 for slot 1, 200 for slot 2 and 305 for slots 3 and
        // 4.
        posOpen1 = new Vector2(100.0f, posClosed.y);
        posOpen2 = new Vector2(200.0f, posClosed.y);
        posOpen3 = new Vector2(305.0f, posClosed.y);
    }

    public void ListPlayers() {
        var count = players.Count;
        float size = 100.0f;

        // Old buttons are destroyed first so repeated opens don't stack duplicates.
        for(int i = 0; i < count; i++) {
            Destroy(players[i]);
        }

        players.Clear();

        for (int i=0; i<25; i++) {
            // Only saved players in use and not already seated get a button. Example: three such
            // players give a width of 100 + 3 × 100 = 400.
            if (ApplicationStatic.GetPlayerInUse(i) && !gamePanel.PlayerIsUsed(i)) {
                GameObject go = Instantiate(UIPlayerBtn);
                go.transform.SetParent(scrollAreaContent.transform, true);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                go.GetComponent<UIPlayerButton>().SetAsCustomerPlayer(ApplicationStatic.GetPlayerName(i), i);
                go.GetComponent<UIPlayerButton>().SetParent(this, i);
                players.Add(go);

                size += 100.0f;
            }
        }

        scrollContentRectTransform.sizeDelta = new Vector2(size, 80.0f);
    }

    /// <summary>
    /// Undoes the dim applied before the editor opened.
    /// </summary>
    public void ChildClosed() {
        TransformFunctions.instance.UndimCanvasGroupAlpha(mainGroup);
    }

    public void UpdateStatus() {
        ListPlayers();
    }

    public void BooleanResponse(bool value) {
    }
}
