/*
 * Asks for a nickname. OK checks it with CheckNickname, then stores it under Key.playerName,
 * closes the panel and restarts the multiplayer flow; a rejected name shows a localized prompt
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayerName : PanelControl {

    public Button btnOK;
    public Button btnCancel;
    public InputField inputField;
    public Text msg;

    public override void Initialize() {
        base.Initialize();
        btnOK.onClick.AddListener(OnOkClick);
        btnCancel.onClick.AddListener(Close);
    }

    private void OnOkClick() {
        if (!CheckNickname(inputField.text)) {
            msg.text = gm.localizationManager.GetLocalizedValue("lbn_InputAnotherName");
        } else {
            PlayerPrefs.SetString(Key.playerName, inputField.text);
            Close();
            GameManager.instance.mainMenuPanel.OnMultiplayerClick();
        }
    }

    /// <summary>
    /// Rejects only exact matches of empty, "Player" and "Игрок", so "player" or a space passes.
    /// </summary>
    public bool CheckNickname(string nickname) {
        if (!isInitialized) {
            Initialize();
        }
        if (nickname == string.Empty || nickname == "Игрок" || nickname == "Player") {
            return false;
        }
        return true;
    }
}
