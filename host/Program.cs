// The start: plays the part of the Unity player. It lays out the Start and Main scenes as their
// scene files would, assigning every public field as the Inspector does, runs frames, prints the
// screen as text and takes the player's clicks as typed commands.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Start must run before Run or Screen, because the scenes and their objects exist only after the
/// first LoadScene.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame advances the clock by 0.05 s, so an ordinary command, which lasts 0.5 s, runs
    /// Math.Round(0.5 / 0.05) = 10 frames.
    /// </summary>
    const float FrameTime = 0.05f;
    const float CommandTime = 0.5f;
    /// <summary>
    /// Returned as the refusal for any command that fails the checks in Run, in place of running
    /// it.
    /// </summary>
    const string Usage = "commands: click NAME [N] | type NAME TEXT | key KEY... | drag NAME DX | wait SECONDS | pause | quit";

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // Stops once a quit has gone through a frame or when the input ends.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e)
            {
                // An exception from game code is printed to the error stream and the loop goes on,
                // but no screen is printed for that command.
                Console.Error.WriteLine(e);
            }
        }
        // When the input ends without quit, a quit command is run so that the closing frames still
        // happen.
        if (!Engine.HasQuit) Run("quit");
    }

    /// <summary>Registers the builders of both scenes and opens the Start scene on its first frame.</summary>
    public static void Start()
    {
        // LoadScene calls these builders every time a scene loads, so each builder must be able to
        // run again from scratch.
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Main", BuildMain);
        Engine.LoadScene("Start");
        // This first frame sends Start to the behaviours that the load woke.
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command and the frames after it; returns the screen, after the reason for a refusal.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so runs of spaces count as one; a typed text is later
        // rejoined with single spaces.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsed for every command but used only by key; a word that names no KeyCode becomes
        // null, which makes key invalid.
        var keys = w.Skip(1).Select(k => Enum.TryParse(k, out KeyCode key) ? key : (KeyCode?)null).ToArray();
        int n = 1;
        float number = 0f;
        // For click, && binds tighter than ||, so the form is either NAME alone with n = 1, or
        // NAME and a whole number. The type command needs only a name, so its text may be empty.
        // For wait, "wait 2" sets number = 2.
        bool valid = w.Length > 0 && w[0] switch
        {
            "click" => w.Length == 2 || w.Length == 3 && int.TryParse(w[2], out n),
            "type" => w.Length >= 2,
            "key" => keys.Length > 0 && keys.All(k => k.HasValue),
            "drag" => w.Length == 3 && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number),
            "wait" => w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number),
            "pause" or "quit" => w.Length == 1,
            _ => false
        };
        // An invalid command selects no case below and, being refused, runs no frames.
        string refused = valid ? null : Usage;
        // The wait command has no case here: its only effect is the frames that are run below.
        switch (valid ? w[0] : "")
        {
            case "click": refused = Click(w[1], n); break;
            case "type": refused = Type(w[1], string.Join(' ', w.Skip(2))); break;
            case "key": Engine.Press(keys.Select(k => k.Value).ToArray()); break;
            case "drag": refused = Drag(w[1], number); break;
            case "pause": Engine.Pause(); break;
            case "quit": Application.Quit(); break;
        }
        // A refused command costs no time. Wait runs Math.Round(seconds / 0.05) frames, for
        // example 40 frames for "wait 2" or 2 frames for "wait 0.12".
        if (refused == null) Frames(w[0] == "wait" ? number : CommandTime);
        return (refused == null ? "" : refused + "\n") + Screen();
    }

    static void Frames(float seconds)
    {
        // The bound is checked on each pass, so a wait ends early once a quit has gone through.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.HasQuit; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    static string Click(string name, int n)
    {
        // N counts from 1 among active objects with this name that carry a Button, in screen
        // order. For example, "click Close 2" picks the second visible Close. An n of 0 or less
        // gives null and so the refusal.
        var button = OnScreen().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(b => b != null).ElementAtOrDefault(n - 1);
        if (button == null) return $"there is no button {name} ({n}) on screen";
        // Uses the same test as the disabled mark in Describe, so what the screen shows as
        // disabled is refused here. The listeners are invoked directly, with no pointer event.
        if (!button.interactable || !button.enabled) return $"{name} cannot be pressed now";
        button.onClick.Invoke();
        return null;
    }

    static string Type(string name, string text)
    {
        // Only the first active field with that name is set, and its text is replaced whole.
        var field = OnScreen().Where(g => g.name == name).Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null);
        if (field == null) return $"there is no input field {name} on screen";
        field.text = text;
        return null;
    }

    static string Drag(string name, float dx)
    {
        // Takes the first active object with the name, whether or not it handles drags. With no
        // handler nothing moves, yet the command is not refused and its frames run.
        var target = OnScreen().FirstOrDefault(g => g.name == name);
        if (target == null) return $"there is no {name} on screen";
        foreach (var handler in target.GetComponents<IDragHandler>())
        {
            // Each handler gets one event carrying only a horizontal delta, for example (dx, 0)
            // for "drag Bar -40".
            handler.OnDrag(new PointerEventData { delta = new Vector2(dx, 0f) });
        }
        return null;
    }

    /// <summary>Every active object, in the order the screen lists them.</summary>
    public static IEnumerable<GameObject> OnScreen() => Engine.Roots.SelectMany(Active);

    /// <summary>
    /// Lists in pre-order, with a parent before its children. An inactive object hides its whole
    /// subtree because its children are never visited, so activeSelf here amounts to
    /// activeInHierarchy.
    /// </summary>
    static IEnumerable<GameObject> Active(Transform t) => t.gameObject.activeSelf
        ? Enumerable.Range(0, t.childCount).SelectMany(i => Active(t.GetChild(i))).Prepend(t.gameObject)
        : Enumerable.Empty<GameObject>();

    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var root in Engine.Roots) Print(screen, root, 0);
        // TrimEnd drops the newline left by the last AppendLine.
        return screen.ToString().TrimEnd();
    }

    /// <summary>
    /// Uses the same pre-order and the same skipping of inactive subtrees as Active, so the names
    /// listed match what Click, Type and Drag can find. Each level indents two spaces.
    /// </summary>
    static void Print(StringBuilder screen, Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        screen.Append(' ', depth * 2).Append(t.gameObject.name);
        // Components are described in the order they were added. The Transform, which comes first,
        // matches no case and adds nothing.
        foreach (var c in t.gameObject.GetComponents<Component>()) screen.Append(Describe(c));
        screen.AppendLine();
        for (int i = 0; i < t.childCount; i++) Print(screen, t.GetChild(i), depth + 1);
    }

    /// <summary>
    /// Case order matters: a Filled image must be tested before the general Image case, or it would
    /// print its sprite in place of its percentage. A fillAmount of 0.456 prints as 46%. An object
    /// with both an Image and a Button prints both descriptions one after the other.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Text text => $" \"{text.text.Trim().Replace("\n", " / ")}\"" + Tint(text),
        InputField field => $" [{field.text}]",
        Button button => button.interactable && button.enabled ? " (button)" : " (button, disabled)",
        Image { type: Image.Type.Filled } bar => $" {Mathf.RoundToInt(bar.fillAmount * 100)}%",
        Image image => (image.sprite is null ? "" : $" <{image.sprite.name}>") + Tint(image),
        _ => ""
    };

    /// <summary>A colour other than plain white or black, as #RRGGBBAA.</summary>
    static string Tint(Graphic g) => g.color == Color.white || g.color == Color.black ? ""
        : " #" + string.Concat(new[] { g.color.r, g.color.g, g.color.b, g.color.a }.Select(v => Mathf.RoundToInt(v * 255).ToString("X2")));

    /// <summary>
    /// A new object starts as a root and is then moved under the parent's transform. Active state
    /// is set last. While a scene builds, neither step sends Awake; LoadScene's closing sync does
    /// that.
    /// </summary>
    static Transform Obj(string name, Component parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go.transform;
    }

    /// <summary>
    /// Returns the component rather than the object, so that it can serve directly as the parent of
    /// the next objects.
    /// </summary>
    static T Add<T>(string name, Component parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active).gameObject.AddComponent<T>();

    static Text Txt(string name, Component parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// With no sprite path, the image has no sprite and the screen shows no name for it.
    /// </summary>
    static Image Img(string name, Component parent, string sprite = null, bool active = true)
    {
        var image = Add<Image>(name, parent, active);
        image.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return image;
    }

    /// <summary>
    /// Filled type makes Describe print a percentage rather than a sprite.
    /// </summary>
    static Image Bar(string name, Component parent)
    {
        var image = Img(name, parent);
        image.type = Image.Type.Filled;
        return image;
    }

    /// <summary>
    /// The Button shares its object with an Image, so the button shows its sprite.
    /// </summary>
    static Button Btn(string name, Component parent, string sprite = null) =>
        Img(name, parent, sprite).gameObject.AddComponent<Button>();

    /// <summary>
    /// Starts inactive. The curve goes 0 to 1 at 0.5 and back to 0 at 1. The object is returned
    /// rather than the component, because the fields it fills hold GameObjects.
    /// </summary>
    static GameObject Arrow(string name, Component parent)
    {
        var arrow = Img(name, parent, "UI/Arrow", false).gameObject.AddComponent<ArrowFlash>();
        arrow.flashCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(.5f, 1f), new Keyframe(1f, 0f));
        return arrow.gameObject;
    }

    static void BuildStart()
    {
        Add<AudioSource>("Music").gameObject.AddComponent<MusicManager>();
        var menu = Add<StartManager>("Menu");
        menu.startButton = Btn("StartButton", menu);
        menu.resumeButton = Btn("ResumeButton", menu);
        menu.optionsButton = Btn("OptionsButton", menu);
        // Null parent makes the loading text a root of its own, outside Menu.
        menu.loadingScreen = Txt("Loading", null, "Loading...").gameObject;
        menu.loadingScreen.SetActive(false);
    }

    /// <summary>
    /// After the build, LoadScene wakes roots in creation order and components in the order they
    /// were added. So GameManager gets Awake before UIManager, EventManager and SaveGameManager,
    /// and before every object built after it.
    /// </summary>
    static void BuildMain()
    {
        var game = Add<GameManager>("GameManager");
        var ui = game.gameObject.AddComponent<UIManager>();
        var events = game.gameObject.AddComponent<EventManager>();
        events.eventDataFile = Resources.Load<TextAsset>("Events");
        game.gameObject.AddComponent<SaveGameManager>().NewGameData = Resources.Load<TextAsset>("NewGameData");

        var scroll = Add<ScrollRect>("Bar");
        var bar = ui.barUI = scroll.gameObject.AddComponent<BarUI>();
        var customers = scroll.gameObject.AddComponent<CustomerUI>();
        // The cast holds because each GameObject here gets a RectTransform as its transform.
        var content = scroll.content = (RectTransform)Obj("BarContent", scroll);
        bar.barScroll = scroll;
        bar.barName = Txt("BarName", content);
        bar.barLights = Img("Lights", content);
        bar.barLightingOverlay = Img("Overlay", content);
        bar.pianist = Img("Pianist", content, "Bar/Pianist", false).gameObject;
        bar.clipboardButton = Btn("Clipboard", content);
        bar.newspaperButton = Btn("Newspaper", content);
        var news = ui.newsUI = bar.newspaperButton.gameObject.AddComponent<NewspaperUI>();
        // A disabled component still gets Awake when its object is active, but it gets no
        // OnEnable, Start or Update until it is enabled.
        news.enabled = false;
        var newsPanel = Obj("NewsPanel", content, false);
        news.newsPanel = newsPanel.gameObject;
        news.dateText = Txt("Date", newsPanel);
        news.headlineText = Txt("Headline", newsPanel);
        news.closeButton = Btn("Close", newsPanel);
        var piano = ui.pianoUI = Btn("Piano", content).gameObject.AddComponent<PianoUI>();
        piano.enabled = false;
        // The piano's own Button, added on the same object by Btn.
        piano.pianoButton = piano.GetComponent<Button>();
        piano.pianoLyricsPanel = Obj("Lyrics", content).gameObject;
        piano.pianoText = Txt("Lyric", piano.pianoLyricsPanel.transform);
        piano.lyricsShowTime = 4f;
        bar.phoneButton = Btn("Phone", content);
        bar.phoneRing = Obj("PhoneRing", content, false).gameObject;
        bar.phonograph = Btn("Phonograph", content);
        bar.phonoOnSprite = Resources.Load<Sprite>("Bar/PhonographOn");
        bar.phonoOffSprite = Resources.Load<Sprite>("Bar/PhonographOff");
        bar.doorButton = Btn("Door", content, "Bar/DoorClosed");
        bar.doorClosedSprite = bar.doorButton.image.sprite;
        bar.doorOpenSprite = Resources.Load<Sprite>("Bar/DoorOpen");
        // The three upgrade images are named Booth, Chandelier and Stage, each with the sprite
        // Bar/ plus its name.
        bar.upgradeObjects = new[] { "Booth", "Chandelier", "Stage" }.Select(n => Img(n, content, "Bar/" + n).gameObject).ToArray();
        customers.barCustomer = Img("BarCustomer", content);
        customers.barCustomerButton = customers.barCustomer.gameObject.AddComponent<Button>();
        customers.barCustomerSprites = new[] { "Customers/Bar1", "Customers/Bar2" }.Select(Resources.Load<Sprite>).ToArray();
        // The four table customers share one name, so they appear as four identically named lines.
        customers.tableCustomers = Enumerable.Range(0, 4).Select(i => Img("TableCustomer", content, "Customers/Table")).ToArray();
        bar.clipboardArrow = Arrow("ClipboardArrow", content);
        bar.doorArrowOpen = Arrow("DoorArrowOpen", content);
        bar.doorArrowClose = Arrow("DoorArrowClose", content);
        bar.barScrollLeftArrow = Arrow("ScrollLeftArrow", content);
        bar.barScrollRightArrow = Arrow("ScrollRightArrow", content);

        var stats = ui.statsUI = Add<StatsUI>("Stats");
        stats.moneyText = Txt("Money", stats);
        stats.moneyFill = Bar("MoneyBar", stats);
        stats.politicsFill = Bar("PoliticsBar", stats);
        stats.liquorText = Txt("Liquor", stats);
        stats.liquorFill = Bar("LiquorBar", stats);
        stats.beerText = Txt("Beer", stats);
        stats.beerFill = Bar("BeerBar", stats);
        stats.glasses = Enumerable.Range(0, 3).Select(i => Img("Glass", stats, "Icons/Glasses").gameObject).ToArray();
        // Null parent makes the calendar text a root, not a child of Stats.
        ui.calendarDateText = Txt("Calendar", null);

        // The clipboard and everything under it are built inactive, so their behaviours get Awake
        // only when the panel is first shown.
        var clipboard = Add<ClipboardUI>("ClipboardPanel", null, false);
        ui.ClipboardPanel = clipboard.gameObject;
        clipboard.upkeepButton = Btn("UpkeepTab", clipboard);
        clipboard.upgradeButton = Btn("UpgradesTab", clipboard);
        var pages = Obj("Pages", clipboard);
        var upkeep = Add<UpkeepUI>("Upkeep", pages);
        var upgrades = Add<UpgradeUI>("Upgrades", pages);
        clipboard.upkeepPanel = upkeep.gameObject;
        clipboard.upgradePanel = upgrades.gameObject;
        upkeep.UpkeepListPanel = Obj("UpkeepList", upkeep);
        upkeep.totalSummaryText = Txt("Cart", upkeep);
        upkeep.totalCostText = Txt("Total", upkeep);
        upkeep.moneyText = Txt("Cash", upkeep);
        upkeep.purchaseButton = Btn("Purchase", upkeep);
        upkeep.closeButton = Btn("Close", upkeep);
        upgrades.UpgradeListPanel = Obj("UpgradeList", upgrades);
        upgrades.closeButton = Btn("Close", upgrades);

        // Prefab assets: never on screen, only cloned.
        var prefabs = Obj("Prefabs", null, false);
        // Rows stay under the inactive Prefabs root and so never wake. Instantiate copies their
        // public fields and points them at the clone's own children, so that a cloned row's
        // nameText is the clone's Name text.
        var row = upkeep.UpkeepPrefab = Add<UpkeepStatsUI>("UpkeepRow", prefabs);
        row.nameText = Txt("Name", row);
        row.image = Img("Icon", row);
        row.currentAmountText = Txt("Owned", row);
        row.purchaseAmountText = Txt("Packs", row);
        row.purchaseCostText = Txt("Cost", row);
        row.addButton = Btn("Add", row);
        row.subtractButton = Btn("Subtract", row);
        var upgradeRow = upgrades.UpgradePrefab = Add<UpgradeStatsUI>("UpgradeRow", prefabs);
        upgradeRow.nameText = Txt("Name", upgradeRow);
        upgradeRow.image = Img("Icon", upgradeRow);
        upgradeRow.UpgradeButton = Btn("Buy", upgradeRow);
        // The price text is a child of the Buy button, not of the row.
        upgradeRow.buttonText = Txt("Price", upgradeRow.UpgradeButton);

        var naming = Add<BarNameUI>("BarNamePanel", null, false);
        ui.BarNamePanel = naming.gameObject;
        naming.barNameInput = Add<InputField>("BarNameInput", naming);
        naming.barNamesList = Resources.Load<TextAsset>("BarNames");
        naming.randomButton = Btn("RandomButton", naming);
        naming.okButton = Btn("OkButton", naming);

        // The dialog root is active, but its background and both panels start hidden, so the
        // dialog shows nothing until a panel is activated.
        var dialog = events.eventUI = Add<BarEventUI>("EventDialog");
        var background = Obj("EventBackground", dialog, false);
        var info = Obj("EventInfo", background, false);
        var result = Obj("EventResult", background, false);
        dialog.eventPanelBackground = background.gameObject;
        dialog.eventInfoPanel = info.gameObject;
        dialog.eventResultPanel = result.gameObject;
        dialog.eventName = Txt("EventName", info);
        dialog.eventText = Txt("EventText", info);
        // Three choices with the same name, so the player picks one with "click Choice N". The
        // Button sits on the choice object itself.
        dialog.eventChoiceUIs = Enumerable.Range(0, 3).Select(i =>
        {
            var choice = Add<BarEventChoiceUI>("Choice", info);
            choice.choiceButton = choice.gameObject.AddComponent<Button>();
            choice.choiceText = Txt("ChoiceText", choice);
            return choice;
        }).ToArray();
        dialog.eventResultText = Txt("ResultText", result);
        dialog.eventResultContinueButton = Btn("Continue", result);

        var summary = ui.summaryUI = Add<SummaryUI>("Summary", null, false);
        summary.SummaryListPanel = Obj("SummaryList", summary);
        summary.continueButton = Btn("Continue", summary);
        var line = summary.SummaryLinePrefab = Add<SummaryLineItemUI>("SummaryRow", prefabs);
        line.itemText = Txt("Item", line);
        line.amountText = Txt("Amount", line);
        line.moneyText = Txt("Money", line);

        var message = ui.messageUI = Add<MessageUI>("Message", null, false);
        message.messageText = Txt("MessageText", message);
        message.closeButton = Btn("Close", message);

        ui.WinPanel = EndPanel("WinPanel", game, "It is 1930 and your bar is still open. You win!");
        ui.LosePanel = EndPanel("LosePanel", game, "Your bar is closed. You lose.");
        // Both reasons are built active inside the hidden lose panel.
        ui.loseMoneyText = Txt("LoseMoney", ui.LosePanel.transform, "You ran out of money.").gameObject;
        ui.losePoliceText = Txt("LosePolice", ui.LosePanel.transform, "The police shut you down.").gameObject;
    }

    /// <summary>The win or lose panel; its Restart and Quit listeners are wired by hand in the scene.</summary>
    static GameObject EndPanel(string name, GameManager game, string text)
    {
        // A hidden root. Its Restart and Quit listeners are added here in code, so they belong to
        // this instance.
        var panel = Obj(name, null, false);
        Txt("Text", panel, text);
        Btn("Restart", panel).onClick.AddListener(game.RestartGame);
        Btn("Quit", panel).onClick.AddListener(game.QuitGame);
        return panel.gameObject;
    }
}
