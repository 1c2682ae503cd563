using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The client's scene, built in code: GameManager with its managers and art, the canvas with the
/// gameboard and every panel, the prefabs, and ClientManager, linked as the inspector links them.
/// Everything is built under inactive roots; GameManager's root is activated first (its Awake
/// sets the instance the others read), then the canvas, then ClientManager. The engine does the
/// rest (Start on the first frame opens the main menu).
/// </summary>
public static partial class ClientScene
{
    static GameManager gm;
    static GameObject prefabs;

    public static GameManager Build(string address, int port)
    {
        // A setting of the scene's build; the lobby sends it as the client's version.
        Application.version = "1.0";

        GameObject managerRoot = Ui.Root("GameManager");
        GameObject canvasRoot = Ui.Root("Canvas");
        GameObject clientRoot = Ui.Root("ClientManager");
        prefabs = Ui.Root("Prefabs"); // never activated: the prefabs never wake

        gm = managerRoot.AddComponent<GameManager>();
        gm.eventManager = managerRoot.AddComponent<EventManager>();
        gm.soundManager = BuildSound(managerRoot);
        gm.rulesPanelHeightVertical = 1000;
        gm.rulesPanelHeightHorizontal = 560;
        BuildArt();

        Canvas(canvasRoot);

        ClientManager clientManager = clientRoot.AddComponent<ClientManager>();
        clientManager.networkAddress = address;
        clientManager.networkPort = port;

        managerRoot.SetActive(true);
        canvasRoot.SetActive(true);
        clientRoot.SetActive(true);
        return gm;
    }

    static SoundManager BuildSound(GameObject go)
    {
        SoundManager sound = go.AddComponent<SoundManager>();
        sound.audioSource = go.AddComponent<AudioSource>();
        sound.clickSound = Clip("click");
        sound.dealSound = Clip("deal");
        sound.passSound = Clip("pass");
        sound.suitOrderSound = Clip("suitOrder");
        sound.roundEndSound = Clip("roundEnd");
        sound.timeoutSound = Clip("timeout");
        sound.winSound = Clip("win");
        sound.loseSound = Clip("lose");
        sound.yourTurnSound = Clip("yourTurn");
        return sound;
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    /// <summary>
    /// The art GameManager links: blank sprites named as the pictures they stand for. One deck per
    /// deck option (deckV0..3), each face named suit + rank ("SA", "HT", "RW"); six backs
    /// (backV0..5, Const.BACK_GREEN_NO is 5) and four tables (backgroundV0..3).
    /// </summary>
    static void BuildArt()
    {
        gm.decks = new DeckItem[4];
        for (int d = 0; d < gm.decks.Length; d++)
        {
            DeckItem deck = new DeckItem();
            foreach (System.Reflection.FieldInfo field in typeof(DeckItem).GetFields())
            {
                if (field.FieldType == typeof(Sprite))
                    field.SetValue(deck, Sprite.Create(field.Name));
            }
            gm.decks[d] = deck;
        }
        gm.backs = Sprites("back", 6);
        gm.backgrounds = Sprites("background", 4);
        gm.shadow = Sprite.Create("shadow");
    }

    static Sprite[] Sprites(string name, int n)
    {
        Sprite[] sprites = new Sprite[n];
        for (int i = 0; i < n; i++)
            sprites[i] = Sprite.Create(name + i);
        return sprites;
    }

    /// <summary>
    /// The canvas in drawing order: the table, the gameboard, the panels, and last the waiting
    /// overlay, which covers the others.
    /// </summary>
    static void Canvas(GameObject canvas)
    {
        canvas.AddComponent<Canvas>();
        gm.canvasScaler = canvas.AddComponent<CanvasScaler>();
        gm.canvasScaler.referenceResolution = new Vector2(720, 1280);
        Ui.Size(canvas, 720, 1280);

        gm.desk = Ui.Image(canvas, "Desk", gm.backgrounds[0]);
        Ui.Size(gm.desk.gameObject, 720, 1280);

        gm.prefabClearCard = CardPrefab();
        Gameboard(canvas);
        MainMenu(canvas);
        GameType(canvas);
        Settings(canvas);
        CardSelection(canvas);
        Lobby(canvas);
        JoinTable(canvas);
        PlayerName(canvas);
        gm.statistics = InfoPanel<PanelStatistics>(canvas, "Statistics", "Statistics", string.Empty, "Close");
        gm.statistics.text = gm.statistics.panel.transform.GetChild(1).GetComponent<Text>();
        gm.shop = InfoPanel<PanelShop>(canvas, "Shop", "Shop", "Nothing to buy.", "Close");
        gm.helpPanel = InfoPanel<PanelControl>(canvas, "Help", "How to play",
            "Play a card that matches the top card of the pile by suit or rank, or a special card. "
            + "If you cannot play, take a card or pass. The first player without cards wins the round.", "Close");
        gm.firstRunPanel = InfoPanel<PanelControl>(canvas, "FirstRun", "Welcome!",
            "Get rid of all your cards first. Play a card of the same suit or rank as the top card; "
            + "special cards change the game. The rules can be changed in Settings.", "OK");
        gm.debugText = Ui.Text(canvas, "DebugText", string.Empty);
        Waiting(canvas);
    }

    /// <summary>
    /// The card: an Image with CardControl; child 0 is the Image that shows the face or the back.
    /// </summary>
    static GameObject CardPrefab()
    {
        GameObject card = Ui.Obj(prefabs, "Card", 0, 0, 120, 170);
        card.AddComponent<Image>();
        card.AddComponent<CardControl>();
        Ui.Size(Ui.Image(card, "CardImage").gameObject, 120, 170);
        return card;
    }

    /// <summary>
    /// A panel with a title (child 0), a text (child 1) and one button that closes it (wired in the inspector).
    /// </summary>
    static T InfoPanel<T>(GameObject parent, string name, string title, string text, string close) where T : PanelControl
    {
        GameObject panel;
        T control = Ui.Panel<T>(parent, name, out panel);
        Ui.Text(panel, "Title", title);
        Ui.Text(panel, "Text", text);
        Ui.Button(panel, "BtnClose", close, control.Close);
        return control;
    }
}
