/*
 * Rule-menu switch whose range covers the backgrounds; showing a value sets both the preview image
 * and the desk sprite.
 */
using UnityEngine.UI;

// Свитчеры в меню Правил
public class RuleSwitchBackground : RuleSwitch {

    public Image image;

    public override void UpdateMaxValue () {
        // Values are array indices, so there are Length - 1 steps.
        maxValue = GameManager.instance.backgrounds.Length - 1;
    }

    public override void ShowValue () {
        image.overrideSprite = GameManager.instance.backgrounds[value];
        GameManager.instance.desk.sprite = GameManager.instance.backgrounds[value];
    }
}
