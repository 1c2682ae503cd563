/*
 * Pop-up that writes a penalty into its child Text and shows it; the int overload prefixes a plus,
 * e.g. 2 becomes "+2".
 */
using UnityEngine;
using UnityEngine.UI;

public class PenaltyControl : MessageControl {

    private Text text;

    public override void Initialize() {
        base.Initialize();
        text = this.gameObject.GetComponentInChildren<Text>();
    }

    public void ShowPenalty(string s) {
        if (!isInitialized) {
            Initialize();
        }
        text.text = s;
        Show();
    }

    public void ShowPenalty(int n) {
        if (!isInitialized) {
            Initialize();
        }
        text.text = "+" + n;
        Show();
    }
}
