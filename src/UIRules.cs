/*
 * Panel for game rules: three on/off rules, and five toggles that choose the score-before-save
 * value. Open loads the stored values into the toggles; Close saves them and tells the opener.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRules : MonoBehaviour {
    public CanvasGroup mainGroup;

    public Toggle[] ruleTogglers;
    public ToggleGroup osToggleGroup;

    private IUIOpener opener;

    private void Start() {
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.1f);
    }

    public void Open(IUIOpener opener) {
        this.opener = opener;

        ruleTogglers[0].isOn = ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.DICE_SELECTION);
        ruleTogglers[1].isOn = ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY);
        ruleTogglers[2].isOn = ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL);

        // Falls back to the 1000 toggle when the stored value is none of 0, 250, 500, 750 or 1000.
        var index = 7;
        // Toggles 3 to 7 join one group, so they act as a single choice.
        for(int i=3; i < 8; i++) {
            osToggleGroup.RegisterToggle(ruleTogglers[i]);
        }

        switch (ApplicationStatic.GetScoreBeforeSave()) {
            case 0: { index = 3; break; }
            case 250: { index = 4; break; }
            case 500: { index = 5; break; }
            case 750: { index = 6; break; }
            case 1000: { index = 7; break; }
        }

        ruleTogglers[index].isOn = true;

        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.3f);
    }

    public void Close() {
        SaveRules();
        TransformFunctions.instance.ToggleCanvasGroup(mainGroup, 0.2f);

        if (opener != null) {
            opener.ChildClosed();
        }
    }

    void SaveRules() {
        var osValue = 0;
        var foundOS = 0;

        // Toggle i maps to (i - 3) × 250. For example, toggle 5 on gives osValue 2 and saves 500;
        // if none is on, 0 is saved.
        for (int i = 3; i < 8; i++) {
            if (ruleTogglers[i].isOn) {
                foundOS = osValue * 250;
                break;
            }

            osValue += 1;
        }

        ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.DICE_SELECTION, ruleTogglers[0].isOn);
        ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY, ruleTogglers[1].isOn);
        ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL, ruleTogglers[2].isOn);
        ApplicationStatic.SetScoreBeforeSave(foundOS);

        ApplicationStatic.SaveGameSettings();
    }

}
