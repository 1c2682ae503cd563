/*
 * Shows the ordered suit as an icon: the letters "C", "D", "H" and "S" select one of four sprites
 * for the image on the first child's first child, and then the message is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderedSuitControl : MessageControl {

    public Sprite clubs;
    public Sprite diamonds;
    public Sprite hearts;
    public Sprite spades;

    private Image image;

    public override void Initialize() {
        base.Initialize();
        image = transform.GetChild(0).GetChild(0).GetComponent<Image>();
    }

    public void ShowSuit(string suit) {
        if (!isInitialized) {
            Initialize();
        }
        // Any other string keeps the previously set sprite.
        if (suit == "C") {
            image.overrideSprite = clubs;
        } else if (suit == "D") {
            image.overrideSprite = diamonds;
        } else if (suit == "H") {
            image.overrideSprite = hearts;
        } else if (suit == "S") {
            image.overrideSprite = spades;
        }
        Show();
    }
}
