using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameboard: the hands and piles (sharing one parent below the messages and buttons), the
/// direction arrows, the play button, the menu and restart buttons with their confirmations, and
/// the messages shown over the board.
/// </summary>
public static partial class ClientScene
{
    static void Gameboard(GameObject canvas)
    {
        GameObject panel;
        PanelGameboard board = Ui.Panel<PanelGameboard>(canvas, "Gameboard", out panel);
        gm.gameBoardPanel = board;

        GameObject table = Ui.Obj(panel, "Table", 0, 0, 720, 1280);
        gm.hands = new Hand[4];
        // Seat 0 is the human at the bottom; the others go round clockwise (left, top, right),
        // each hand turned to face the centre.
        gm.hands[0] = BuildHand(table, 0, 0, -470, 0, true);
        gm.hands[1] = BuildHand(table, 1, -290, 60, -90, false);
        gm.hands[2] = BuildHand(table, 2, 0, 470, 180, false);
        gm.hands[3] = BuildHand(table, 3, 290, 60, 90, false);
        gm.playPile = Pile(table, "PlayPile", -80, 60, new Vector3(0, 180, 0));
        gm.discardPile = Pile(table, "DiscardPile", 80, 60, Vector3.zero);
        gm.tempPile = Pile(table, "TempPile", 0, -160, Vector3.zero);

        board.clockwiseDirection = Ui.Image(panel, "ClockwiseDirection", Sprite.Create("clockwise")).gameObject;
        board.clockwiseDirection.SetActive(false);
        board.counterclockwiseDirection = Ui.Image(panel, "CounterclockwiseDirection", Sprite.Create("counterclockwise")).gameObject;
        board.counterclockwiseDirection.SetActive(false);

        board.buttonPlay = Ui.Button(panel, "ButtonPlay", string.Empty);
        Ui.Place(board.buttonPlay.gameObject, 220, -300, 200, 80);
        board.buttonPlay.gameObject.AddComponent<CanvasGroup>();
        board.buttonPlay.interactable = false;

        board.btnMainMenu = Ui.Button(panel, "BtnMainMenu", "Menu");
        Ui.Place(board.btnMainMenu.gameObject, -300, 600, 100, 60);
        board.btnMainMenu.image.color = Tools.ConvertColor(0, 0, 0, 100);
        board.btnRestart = Ui.Button(panel, "BtnRestart", "New game");
        Ui.Place(board.btnRestart.gameObject, 300, 600, 100, 60);
        board.btnRestart.image.color = Tools.ConvertColor(10, 10, 10, 255);

        gm.penaltyControl = Message<PenaltyControl>(panel, "PenaltyControl");
        Ui.Text(gm.penaltyControl.gameObject, "Text", string.Empty);

        gm.orderedSuitControl = Message<OrderedSuitControl>(panel, "OrderedSuitControl");
        GameObject frame = Ui.Image(gm.orderedSuitControl.gameObject, "Frame").gameObject;
        Ui.Image(frame, "Suit");
        gm.orderedSuitControl.clubs = Sprite.Create("clubs");
        gm.orderedSuitControl.diamonds = Sprite.Create("diamonds");
        gm.orderedSuitControl.hearts = Sprite.Create("hearts");
        gm.orderedSuitControl.spades = Sprite.Create("spades");

        SuitSelector(panel);
        EndGameMessage(panel);

        // The menu button asks first; GameManager shows the same confirmation for Escape.
        GameObject exit = Confirmation(panel, "ExitConfirm", "Leave the game?", out board.btnMainMenuConfirm);
        board.exitConfirm = exit;
        gm.exitConfirmationPanel = exit;
        GameObject restart = Confirmation(panel, "RestartConfirm", "Start a new game?", out board.btnRestartConfirm);
        board.restartConfirm = restart;

        // Covers the board while the connection is lost (no clicks reach the cards).
        board.antiClickPanel = Ui.Image(panel, "AntiClickPanel").gameObject;
        Ui.Size(board.antiClickPanel, 720, 1280);
        board.antiClickPanel.SetActive(false);
    }

    /// <summary>
    /// A hand: child 0 holds the cards; the seat shows the name, the score and the turn light
    /// (seat image / child 0 / child 1); the bubble shows the round score or a countdown.
    /// </summary>
    static Hand BuildHand(GameObject table, int n, float x, float y, float angle, bool isHuman)
    {
        GameObject go = Ui.Obj(table, "Hand" + n, x, y, 600, 200);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        Hand hand = go.AddComponent<Hand>();
        hand.isHuman = isHuman;
        hand.baseAngle = 90;
        if (isHuman)
        {
            hand.radius = 1200;
            hand.xCircle = 0;
            hand.yCircle = -1150;
            hand.deltaAngle = 12;
        }
        else
        {
            hand.radius = 700;
            hand.xCircle = 0;
            hand.yCircle = -680;
            hand.deltaAngle = 10;
        }
        Ui.Obj(go, "Cards");

        Image seat = Ui.Image(go, "Seat");
        Ui.Place(seat.gameObject, 0, isHuman ? 150 : -110, 200, 60);
        hand.seat = seat.gameObject;
        GameObject back = Ui.Image(hand.seat, "SeatBack").gameObject;
        Ui.Text(back, "PlayerName", string.Empty);
        Ui.Image(back, "TurnLight");
        Ui.Text(back, "PlayerScore", string.Empty);

        hand.bubbleScore = Ui.Obj(go, "BubbleScore", 0, isHuman ? 220 : -180, 80, 50);
        hand.bubbleScore.AddComponent<CanvasGroup>().alpha = 0;
        Ui.Text(hand.bubbleScore, "Text", string.Empty);
        hand.anglePoint = go.transform;
        return hand;
    }

    static Stack Pile(GameObject table, string name, float x, float y, Vector3 rotation)
    {
        Stack stack = Ui.Obj(table, name, x, y, 120, 170).AddComponent<Stack>();
        stack.rotation = rotation;
        return stack;
    }

    /// <summary>
    /// A message on its own object with a CanvasGroup, hidden (alpha 0, no clicks).
    /// </summary>
    static T Message<T>(GameObject parent, string name) where T : MessageControl
    {
        GameObject go = Ui.Obj(parent, name, 0, 200, 300, 100);
        Ui.Group(go, 0f);
        return go.AddComponent<T>();
    }

    static void SuitSelector(GameObject parent)
    {
        GameObject go = Ui.Hidden(parent, "SuitSelector");
        Ui.Place(go, 0, 0, 400, 300);
        SuitSelectorControl selector = go.AddComponent<SuitSelectorControl>();
        Ui.Text(go, "Title", "Choose a suit");
        selector.btnSpades = Ui.Button(go, "S", "♠");
        selector.btnClubs = Ui.Button(go, "C", "♣");
        selector.btnDiamonds = Ui.Button(go, "D", "♦");
        selector.btnHearts = Ui.Button(go, "H", "♥");
        gm.suitSelector = selector;
    }

    static void EndGameMessage(GameObject parent)
    {
        MessageEndGame message = Message<MessageEndGame>(parent, "MessageEndGame");
        GameObject go = message.gameObject;
        go.SetActive(false);
        message.imageCup = Ui.Image(go, "ImageCup", Sprite.Create("cup")).gameObject;
        message.text = Ui.Text(go, "Text", string.Empty);
        message.btnWatchMatch = Ui.Button(go, "BtnWatchMatch", "Watch");
        message.btnNext = Ui.Button(go, "BtnNext", "Next game");
        message.btnMainMenu = Ui.Button(go, "BtnMainMenu", "Main menu");
        gm.msgEndGame = message;
    }

    /// <summary>
    /// A question with Yes (linked to the code) and No (hides the question, wired in the
    /// inspector); hidden at start.
    /// </summary>
    static GameObject Confirmation(GameObject parent, string name, string question, out Button yes)
    {
        GameObject go = Ui.Hidden(parent, name);
        Ui.Place(go, 0, 0, 500, 300);
        go.AddComponent<Image>();
        Ui.Text(go, "Question", question);
        yes = Ui.Button(go, "BtnYes", "Yes");
        Ui.Button(go, "BtnNo", "No", () => go.SetActive(false));
        return go;
    }
}
