/*
 * Hub of the settings screen. Each Open method dims this panel, the game panel and the
 * leaderboard, then opens a child panel with this as its opener. ChildClosed undoes all three
 * dims, and UpdateStatus asks the game panel to recheck its players.
 */
using UnityEngine;

public class UISettings : MonoBehaviour, IUIOpener {
    public UIGamePanel gamePanel;
    public UILeaderboard leaderboardPanel;
    public CanvasGroup mainGroup;
    public UIPlayerList playerList;
    public UIDiceSelector diceSelector;
    public UIRules rulesPanel;
    public UIVolume volumePanel;

    /// <summary>
    /// Dim and UnDim affect this panel only, not the game panel or the leaderboard.
    /// </summary>
    public void Dim() {
        TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
    }

    public void UnDim() {
        TransformFunctions.instance.UndimCanvasGroupAlpha(mainGroup);
    }

    public void OpenPlayerList() {
        TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
        gamePanel.Dim();
        leaderboardPanel.Dim();
        playerList.Open(this);
    }

    public void OpenDiceSelector() {
        TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
        gamePanel.Dim();
        leaderboardPanel.Dim();
        diceSelector.Open(this);
    }

    public void OpenRules() {
        TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
        gamePanel.Dim();
        leaderboardPanel.Dim();
        rulesPanel.Open(this);
    }

    public void OpenVolume() {
        TransformFunctions.instance.DimCanvasGroupAlpha(mainGroup);
        gamePanel.Dim();
        leaderboardPanel.Dim();
        volumePanel.Open(this);
    }

    /// <summary>
    /// Opens the help page in the system browser.
    /// </summary>
    public void OpenHelp() {
        Application.OpenURL("http://games-help.example/games/10k/");
    }

    public void ChildClosed() {
        TransformFunctions.instance.UndimCanvasGroupAlpha(mainGroup);
        gamePanel.UnDim();
        leaderboardPanel.UnDim();
    }

    public void UpdateStatus() {
        gamePanel.CheckPlayerValidity();
    }

    public void BooleanResponse(bool value) {
    }
}
