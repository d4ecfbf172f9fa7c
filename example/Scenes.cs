// The game's three scenes, built in code as the Unity editor would have them: the objects the
// scripts read, their fields set, their buttons wired. Positions are screen units with the
// centre at 0,0; the lower rows (this player's) sit below the centre and the upper rows above.
using System;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Program loads index 0 first; the level messages in PhotonNetwork carry scene names, so
        // these names are what reach SceneManager.LoadScene on the other client.
        SceneManager.Register(0, "Launcher", BuildLauncher);
        SceneManager.Register(1, "SoloGameRoom", BuildSoloGameRoom);
        SceneManager.Register(2, "GameRoom", BuildGameRoom);
    }

    /// <summary>
    /// The name field's onEndEdit is wired here to PlayerNameInputField.SetPlayerName. The `type
    /// Name ...` command invokes onEndEdit right after it sets the text, so that listener is what
    /// stores the typed name.
    /// </summary>
    static void BuildLauncher()
    {
        var canvas = Canvas(out _);
        var launcher = Make("Launcher", null).AddComponent<Launcher>();
        var panel = Make("ControlPanel", canvas);
        var name = Make("Name", panel.transform, 0, 40, 300, 40);
        name.AddComponent<Image>();
        var field = name.AddComponent<TMP_InputField>();
        var nameField = name.AddComponent<PlayerNameInputField>();
        field.onEndEdit.AddListener(_ => nameField.SetPlayerName());
        Button("Play", panel.transform, 0, -20, launcher.Connect);
        launcher.ControlPanel = panel;
        // The label starts with its text set but is handed to Launcher as a GameObject, so
        // Launcher controls it only by activating or deactivating the object.
        launcher.ProgressLabel = Text("ProgressLabel", canvas, 0, -80, "Connecting...").gameObject;
    }

    static void BuildSoloGameRoom()
    {
        var canvas = Canvas(out _);
        Text("Waiting", canvas, 0, 0, "Waiting for another player...");
        var manager = Make("GameManager", null).AddComponent<GameManager>();
        Button("Leave", canvas, 700, 420, manager.LeaveRoom);
    }

    /// <summary>
    /// View IDs are fixed numbers written here, so every client that builds this scene gets the
    /// same ones. RPC and serialize messages carry only the ID, which lets them find the matching
    /// object: 1 the manager, 2 the selection UI, 3 to 5 its picks, 6 and 7 the creature rows, 8
    /// the targeting line. PhotonNetwork's lookup takes the first view with a matching ID, so no
    /// two may share one.
    /// </summary>
    static void BuildGameRoom()
    {
        var canvas = Canvas(out var eventSystem);
        var managerObject = Make("GameManager", null);
        View(managerObject, 1);
        var manager = managerObject.AddComponent<GameManager>();
        manager.MasterDeck = new Cardlist();
        manager.OtherDeck = new Cardlist();

        manager.UpperNameText = Text("UpperName", canvas, -650, 400, "");
        manager.UpperHealthText = Text("UpperHealth", canvas, -650, 360, "Health: 30");
        manager.UpperActionText = Text("UpperActions", canvas, -650, 320, "");
        // The upper hand and creature row mirror the lower ones about the centre: hands at y 380
        // and -380, rows at 170 and -170.
        manager.UpperHand = Hand("UpperHand", canvas, 380);
        manager.UpperCreatureSlots = Slots("UpperSlot", canvas, 170, 6);
        manager.LowerCreatureSlots = Slots("LowerSlot", canvas, -170, 7);
        manager.LowerHand = Hand("LowerHand", canvas, -380);
        manager.LowerNameText = Text("LowerName", canvas, -650, -320, "");
        manager.LowerHealthText = Text("LowerHealth", canvas, -650, -360, "Health: 30");
        manager.LowerActionText = Text("LowerActions", canvas, -650, -400, "");

        var selectionObject = Make("CardSelectionUI", canvas);
        View(selectionObject, 2);
        var selection = selectionObject.AddComponent<CardSelectionUI>();
        // The three picks are neither magnifiable nor hidden, so their faces show at once. Each
        // has its own view, unlike the hand cards.
        selection.CardDisplays = new[]
        {
            Card("Pick1", selectionObject.transform, -160, 0, false, false, 3),
            Card("Pick2", selectionObject.transform, 0, 0, false, false, 4),
            Card("Pick3", selectionObject.transform, 160, 0, false, false, 5)
        };
        // At x 320 this sits one card step to the right of Pick3, which is at x 160.
        selection.SkipButton = Button("SkipSelection", selectionObject.transform, 320, 0, selection.SkipCardSelection);
        selection.UpperHand = manager.UpperHand;
        selection.LowerHand = manager.LowerHand;
        manager.CardSelectionUI = selection;

        var panelObject = Make("BigCardPanel", canvas, 550, 0);
        var panel = panelObject.AddComponent<BigCardPanel>();
        panel.BigCard = Card("BigCard", panelObject.transform, 0, 0, false, false);
        // The panel is deactivated after it is built. Screen.Render and Commands.Find both skip
        // inactive objects, so the big card is neither printed nor reachable by name until a
        // script activates the panel.
        panelObject.SetActive(false);
        manager.BigCardPanel = panel;

        manager.SkipButton = Button("Skip", canvas, 620, -250, manager.SkipTurnButton);
        // Starts inactive for the same reason: it is not printed or clickable until the game shows
        // it.
        manager.SkipButton.SetActive(false);
        Button("Leave", canvas, 700, 420, manager.LeaveRoom);

        // A root object with no position of its own. It shares the canvas's raycaster and the
        // EventSystem from Canvas, so its hit tests run against the same UI the commands click on.
        var lineObject = Make("TargetingLine", null);
        View(lineObject, 8);
        var line = lineObject.AddComponent<TargetingLine>();
        line.LineRenderer = lineObject.AddComponent<LineRenderer>();
        line.GraphicRaycaster = canvas.GetComponent<GraphicRaycaster>();
        line.EventSystem = eventSystem;
    }

    /// <summary>
    /// Five cards are spaced 160 apart about the hand's centre: x = -320 + 160 * i gives -320,
    /// -160, 0, 160 and 320. They are named after the hand, e.g. LowerHand1 to LowerHand5, which
    /// are the names `click` and `drag` take. Every hand card starts hidden, so it shows its back.
    /// </summary>
    static Hand Hand(string name, Transform canvas, float y)
    {
        var hand = Make(name, canvas, 0, y).AddComponent<Hand>();
        hand.CardDisplays = new CardDisplay[5];
        for (int i = 0; i < 5; i++) hand.CardDisplays[i] = Card(name + (i + 1), hand.transform, -320 + 160 * i, 0, true, true);
        return hand;
    }

    static CreatureSlots Slots(string name, Transform canvas, float y, int viewId)
    {
        // The row object is renamed, e.g. UpperSlot becomes UpperCreatureSlots, while the cards
        // keep the given prefix: UpperSlot1 to UpperSlot3, at x -160, 0 and 160.
        var row = Make(name.Replace("Slot", "CreatureSlots"), canvas, 0, y);
        View(row, viewId);
        var slots = row.AddComponent<CreatureSlots>();
        slots.CreatureCardDisplays = new CardDisplay[3];
        slots.Creatures = new Creature[3];
        slots.KilledCreatureIDs = new int[3];
        for (int i = 0; i < 3; i++)
        {
            slots.CreatureCardDisplays[i] = Card(name + (i + 1), row.transform, -160 + 160 * i, 0, true, true);
            // Every slot starts with a creature wrapping a fresh Card, never null.
            // KilledCreatureIDs starts as three zeros.
            slots.Creatures[i] = new Creature(new Card());
        }
        return slots;
    }

    /// <summary>A card: its border image on the card itself, the other images and texts on children, the card back on top.</summary>
    static CardDisplay Card(string name, Transform parent, float x, float y, bool magnifiable, bool hidden, int viewId = 0)
    {
        // The 120 by 160 size set here is the box Screen.Over tests a line point against.
        var card = Make(name, parent, x, y, 120, 160);
        var display = card.AddComponent<CardDisplay>();
        // A viewId of 0 means no PhotonView, which is why the game's view IDs start at 1.
        if (viewId != 0) View(card, viewId);
        display.CardBorderImage = card.AddComponent<Image>();
        display.Card = new Card();
        display.Hidden = hidden;
        display.Magnifyable = magnifiable;
        display.MagnifyTime = 0.5f;
        display.MagnifyFactor = 1.5f;
        display.InnerCardImage = Image("Inner", card, 0, 0, 110, 150);
        display.CardImage = Image("Art", card, 0, 20, 100, 70);
        display.TitleText = Text("Title", card.transform, 0, 65, "");
        display.EffectText = Text("Effect", card.transform, 0, -30, "");
        display.DamageTextBackground = Image("DamageBackground", card, -45, -65, 24, 24);
        display.DamageText = Text("Damage", card.transform, -45, -65, "");
        display.HealthTextBackground = Image("HealthBackground", card, 45, -65, 24, 24);
        display.HealthText = Text("Health", card.transform, 45, -65, "");
        // The back is made last, so it is the last child and sits over the other images. It is
        // enabled only for hidden cards, and Screen.Card prints just "(card back)" while it is on.
        display.CardBack = Image("CardBack", card, 0, 0, 120, 160);
        display.CardBack.enabled = hidden;
        return display;
    }

    /// <summary>
    /// Each scene gets its own EventSystem and canvas as root objects. The canvas carries only a
    /// GraphicRaycaster, which BuildGameRoom hands to the targeting line.
    /// </summary>
    static Transform Canvas(out EventSystem eventSystem)
    {
        eventSystem = Make("EventSystem", null).AddComponent<EventSystem>();
        var canvas = Make("Canvas", null);
        canvas.AddComponent<GraphicRaycaster>();
        return canvas.transform;
    }

    /// <summary>
    /// The GameObject, not the Button, is returned so callers can store or deactivate it, as
    /// BuildGameRoom does with Skip.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, Action onClick)
    {
        var button = Make(name, parent, x, y, 100, 40);
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }

    static Image Image(string name, GameObject parent, float x, float y, float width, float height) =>
        Make(name, parent.transform, x, y, width, height).AddComponent<Image>();

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text)
    {
        var label = Make(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static void View(GameObject go, int id) => go.AddComponent<PhotonView>().ViewID = id;

    /// <summary>
    /// A null parent makes the object a root of the scene. The position is local to the parent, and
    /// sizeDelta is set on every object, left at 0 by 0 when no size is given.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        go.transform.sizeDelta = new Vector2(width, height);
        return go;
    }
}
