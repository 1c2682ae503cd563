using UnityEngine.UI;

// Свитчеры в меню Правил
public class RuleSwitchBack : RuleSwitch {

    public Image image;

    public override void UpdateMaxValue () {
        // Highest index of backs, e.g. 5 backs give maxValue 4.
        maxValue = GameManager.instance.backs.Length - 1; // так как значения массивов начинаются с 0, корректируем
    }

    public override void ShowValue () {
        image.overrideSprite = GameManager.instance.backs[value];
    }
}
