/*
 * Lays out one seat's cards on an arc of a circle and drives that seat's name, score, turn light
 * and score bubble. Set, Unset and SetPerfomance run Initialize the first time they are called,
 * and it caches the child texts, images and colours that the other methods use. Add inserts a
 * card, sorted on the human seat according to the sort preference, and Move hands a card over to
 * another set. Both then call RefreshPosition, which picks a start angle and step and places each
 * card through GetPosition and GetRotation. OnOrientationChanged switches the human seat between
 * the stored base arc and a wider landscape arc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Hand : CardSetControl, IPointerClickHandler {

    [Header("Settings")]
    public bool isHuman;
    public float radius;
    public float xCircle;
    public float yCircle;
    public float baseAngle;
    public float deltaAngle;

    [Header("Links")]
    public Transform anglePoint;
    public Text topScore;
    private Image semafor;
    public GameObject bubbleScore;
    public GameObject seat;
    [Header("Properties")]
    public CanvasGroup canvasGroup;
    public Text textBubble;

    private Color red;
    private Color pale;
    private Color grey;
    private Color activeSemaforColor;
    private float baseRadius;
    private float baseYCircle;
    private float baseDeltaAngle;

    public Player player;
    private Text playerName;
    private Text playerScore;
    private bool semaforOn = false;
    private Color handColorSD;
    private Color handColorHD;
    private Color seatBackColorSD;
    private Color seatBackColorHD;

    /// <summary>
    /// Cleared on every Add and Move. SingleTable writes the suit here when a player holding one
    /// card chooses a suit.
    /// </summary>
    public string lastCardSuit = string.Empty;
    private GameManager gm;
    private bool isInitialized = false;

    /// <summary>
    /// Expects the seat to hold at least two Text components in hierarchy order: the first becomes
    /// the name and the second the score. The base arc values are captured only for the human seat,
    /// from the inspector values at first initialization. OnOrientationChanged restores from them,
    /// so this must run before any orientation change alters radius.
    /// </summary>
    private void Initialize() {
        gm = GameManager.instance;
        var txts = seat.GetComponentsInChildren<Text>();
        playerName = txts[0];
        playerScore = txts[1];
        semafor = seat.GetComponent<Image>();
        // The seat's own Image is fetched only for its transform. The light is the Image on the
        // second child of the seat's first child.
        semafor = semafor.transform.GetChild(0).GetChild(1).GetComponent<Image>();
        canvasGroup = bubbleScore.GetComponent<CanvasGroup>();
        textBubble = bubbleScore.GetComponentInChildren<Text>();
        bubbleScore.SetActive(false);
        red = Tools.ConvertColor(220, 60, 60);
        pale = Tools.ConvertColor(236, 236, 236);
        grey = Tools.ConvertColor(100, 100, 100);
        activeSemaforColor = Tools.ConvertColor(40, 255, 80);
        handColorSD = Tools.ConvertColor(30, 30, 30, 0);
        handColorHD = Tools.ConvertColor(0, 0, 0, 100);
        seatBackColorSD = Tools.ConvertColor(10, 10, 10, 255);
        seatBackColorHD = Tools.ConvertColor(0, 0, 0, 200);
        if (isHuman) {
            this.baseRadius = this.radius;
            this.baseYCircle = this.yCircle;
            this.baseDeltaAngle = this.deltaAngle;
        }
        isInitialized = true;
    }

    void Update() {
        
    }

    public void Set(Player _player) {
        if (!isInitialized) {
            Initialize();
        }
        player = _player;
        playerName.text = player.nickname;
        playerScore.text = "0";
        SetSeatColor(pale);
    }

    public void Unset() {
        if (!isInitialized) {
            Initialize();
        }
        player = null;
        playerName.text = string.Empty;
        playerScore.text = string.Empty;
        semafor.color = grey;
        semaforOn = false;
    }

    /// <summary>
    /// Uses gm, which Initialize sets, so Set or Unset must have run on this hand first.
    /// </summary>
    public void RemovePlayerByTimeout() {
        playerScore.text = gm.localizationManager.GetLocalizedValue("gb_disconnected");
        SetSeatColor(grey);
    }

    private void SetSeatColor(Color c) {
        playerName.color = c;
        playerScore.color = c;
    }

    public void ActivateSemafor(bool isActivate) {
        semaforOn = isActivate;
        if (!semaforOn) {
            semafor.color = grey;
        } else {
            semafor.color = activeSemaforColor;
        }
    }

    /// <summary>
    /// Needs player to be set. After a score reset it shows the old total as finalScore minus one,
    /// e.g. finalScore 101 gives "100 -&gt; 0"; otherwise it shows player.score.
    /// </summary>
    public void RefreshTopScore(int finalScore) {
        if (player.wasScoreReset) {
            playerScore.text = (finalScore - 1) + " -> 0";
        } else {
            playerScore.text = player.score.ToString();
        }
        if (player.isGameOver) {
            SetSeatColor(grey);
        }
    }

    public void ShowBubbleScore() {
        bubbleScore.SetActive(true);
        textBubble.color = Color.black;
        string textScore = player.roundScore.ToString();
        canvasGroup.alpha = 1;
        textBubble.text = textScore;
    }

    public void ShowCountdown(int time) {
        bubbleScore.SetActive(true);
        canvasGroup.alpha = 1;
        textBubble.text = time.ToString();
    }

    /// <summary>
    /// Coroutine that shows the number once per second. With time 3 it shows 3, 2 and 1, then hides
    /// after the third second; zero or less hides at once. The red colour stays until
    /// ShowBubbleScore sets black again, because ShowCountdown does not touch the colour.
    /// </summary>
    public IEnumerator CountPlayerTimeout(int time) {
        bubbleScore.SetActive(true);
        int timeout = time;
        textBubble.color = red;
        canvasGroup.alpha = 1;
        while (timeout > 0) {
            textBubble.text = timeout.ToString();
            yield return new WaitForSeconds(1f);
            timeout--;
        }
        canvasGroup.alpha = 0;
        bubbleScore.SetActive(false);
    }

    public void HideScore() {
        canvasGroup.alpha = 0;
        bubbleScore.SetActive(false);
    }

    /// <summary>
    /// On the human seat, a click on the hand area releases whatever card the table has selected.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (isHuman && GameManager.instance.Table().selectedCardByPlayer != null) {
            GameManager.instance.Table().selectedCardByPlayer.UnselectCard();
        }
    }

    /// <summary>
    /// Sort preference 0 and bot seats append. Preference 2 groups by suit: at the first card of a
    /// different suit, the new card goes before it if its Const.SUITS index is higher; cards of the
    /// same suit compare by rank. Any other preference compares by rank only and inserts before the
    /// first card whose Const.RANKS index is equal or higher. With rank indexes [2,5,9], a new 5
    /// lands at position 1.
    /// </summary>
    public override void Add(CardControl cardControl, bool isSet) {
        lastCardSuit = string.Empty;
        if (!isHuman || PlayerPrefs.GetInt(Key.sort) == 0) { //not sorted
            cardControls.Add(cardControl);
        } else {
            bool isAdded = false;
            for (int i = 0; i < cardControls.Count; i++) {
                if (PlayerPrefs.GetInt(Key.sort) == 2 && cardControl.card.suit != cardControls[i].card.suit) {
                    if (Array.IndexOf(Const.SUITS, cardControl.card.suit) >
                            Array.IndexOf(Const.SUITS, cardControls[i].card.suit)) {
                        isAdded = true;
                        cardControls.Insert(i, cardControl);
                        break;
                    }
                } else if (Array.IndexOf(Const.RANKS, cardControl.card.rank) <=
                            Array.IndexOf(Const.RANKS, cardControls[i].card.rank)) {
                    isAdded = true;
                    cardControls.Insert(i, cardControl);
                    break;
                }
            }
            if (!isAdded) {
                cardControls.Add(cardControl);
            }
        }
        // Cards are parented under the hand's first child. Moving the hand to last sibling draws
        // it above its siblings.
        cardControl.transform.SetParent(transform.GetChild(0));
        this.transform.SetAsLastSibling();
        RefreshPosition(isSet);
    }

    /// <summary>
    /// Does nothing when cardControls is null. The remaining cards are laid out again before the
    /// card is added to the destination with isSet false.
    /// </summary>
    public override void Move(CardControl cardControl, CardSetControl destinationSet) {
        lastCardSuit = string.Empty;
        if (cardControls != null) {
            cardControls.Remove(cardControl);
            RefreshPosition(false);
            destinationSet.Add(cardControl, false);
        }
    }

    /// <summary>
    /// In landscape the human arc grows by 2000 in radius while its centre drops by 2000, so the
    /// point at 90 degrees stays at the same height and the arc gets flatter. The spread is fixed
    /// at ±6.3 degrees. Other seats only lay out again.
    /// </summary>
    public void OnOrientationChanged() {
        if (isHuman) {
            if (!GameManager.instance.isLandscapeOrientation) {
                this.radius = baseRadius;
                this.yCircle = baseYCircle;
                deltaAngle = baseDeltaAngle;
            } else {
                radius = baseRadius + 2000;
                yCircle = baseYCircle - 2000;
                deltaAngle = 6.3f;
            }
        }
        RefreshPosition(true);
    }

    /// <summary>
    /// Card 0 gets the largest angle, and each later card gets a smaller angle by stepAngle. One
    /// card sits at baseAngle. Human landscape with up to 4 cards uses 4-degree steps centred on
    /// baseAngle; for n=3 that is base+4, base, base-4. Up to 3 cards use 10 degrees for the human
    /// and 6 for bots. Larger hands spread over ±deltaAngle: deltaAngle 20 with 5 cards gives steps
    /// of 10 from base+20 to base-20. Zero cards take the ≤3 branch and place nothing.
    /// </summary>
    public void RefreshPosition(bool isSet) {
        int nCards = cardControls.Count;
        float angle;
        float stepAngle;
        if (nCards == 1) {
            angle = baseAngle;
            stepAngle = 0;
        } else if (isHuman && GameManager.instance.isLandscapeOrientation && nCards <= 4) {
            angle = baseAngle + ((nCards * 2) - 2);
            stepAngle = 4;
        } else if (nCards <= 3) {
            if (isHuman) {
                angle = baseAngle + ((nCards * 5) - 5);
                stepAngle = 10;
            } else {
                angle = baseAngle + ((nCards * 3) - 3);
                stepAngle = 6;
            }
        } else {
            float delta = deltaAngle * 2;
            stepAngle = delta / (nCards - 1);
            angle = baseAngle + deltaAngle;
        }

        for (int i = 0; i < nCards; i++) {
            cardControls[i].SetPosition(isSet, GetPosition(angle), GetRotation(angle));
            angle -= stepAngle;
        }
    }

    /// <summary>
    /// Because the absolute angle is used, -10 and 10 give the same point. The point lies on a
    /// circle of the given radius around (xCircle, yCircle); 90 degrees gives the top, (xCircle,
    /// yCircle + radius).
    /// </summary>
    private Vector2 GetPosition(float _angle) {
        float angle = Mathf.Abs(_angle);
        float x = radius * Mathf.Cos(angle * Mathf.Deg2Rad) + xCircle;
        float y = radius * Mathf.Sin(angle * Mathf.Deg2Rad) + yCircle;
        return new Vector2(x, y);
    }

    /// <summary>
    /// Tilts each card so its upright axis follows the radius: 90 degrees gives no tilt and 100
    /// gives 10. Bot cards are turned 180 degrees about y, and their z angle is negated so the tilt
    /// seen on screen goes the same way after the flip.
    /// </summary>
    private Quaternion GetRotation(float _angle) {
        float angle = Mathf.Abs(_angle);
        float rotAngle = angle - 90f;
        float yAngle;
        if (isHuman) {
            yAngle = 0f;
        } else {
            yAngle = 180f;
            rotAngle = -rotAngle;
        }
        return Quaternion.Euler(0f, yAngle, rotAngle);
    }

    /// <summary>
    /// Low performance gives the seat background an opaque near-black colour; otherwise it gets a
    /// translucent black.
    /// </summary>
    public void SetPerfomance(bool isLow) {
        if (!isInitialized) {
            Initialize();
        }
        if (isLow) {
            seat.transform.GetChild(0).GetComponent<Image>().color = seatBackColorSD;
        } else {
            seat.transform.GetChild(0).GetComponent<Image>().color = seatBackColorHD;
        }
    }
}
