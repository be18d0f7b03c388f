// Plays Unity's part: builds the scene, then uses each part of UIManager as a player would.
// Arguments: the screen's width and height (default a narrow portrait 1080 1920).
using System;
using System.Reflection;
using RTLTMPro;
using TMPro;
using UnityEngine;

// Both values come from the arguments only when at least two are given. A single argument is
// ignored and the 1080 by 1920 default applies, and a non-numeric argument makes int.Parse throw.
int width = args.Length > 1 ? int.Parse(args[0]) : 1080;
int height = args.Length > 1 ? int.Parse(args[1]) : 1920;
// Building runs each added component's Awake and OnEnable at once, while their Start calls wait
// for the first frame.
Scene scene = Scene.Build(width, height);
UIManager ui = scene.UIManager;
// A tenth of a second of frames, at 0.02 s each, lets those pending Start calls run before the
// load layout is printed.
Engine.RunFrames(0.1f);
Console.WriteLine($"Load on {width}x{height}:");
ShowBars();
Show("centered text", scene.CenteredText);

// Performs every enabled input action bound to the Escape key path, then 1.1 s of frames let any
// coroutine it started advance before the next request.
Engine.Press("<Keyboard>/escape");
Engine.RunFrames(1.1f);
// Requested while the menu is open, so, per the heading, the anchors printed next should show the
// menu's layout with no bars toggle applied.
ui.StartBarsAnimation();
Engine.RunFrames(1.1f);
Console.WriteLine("Menu opened by Escape, then a bars toggle refused:");
ShowBars();
// The menu button's anchored x and z rotation, with the card controller's enabled flag, show the
// menu's state beside the bar anchors.
Console.WriteLine($"  menu button at x {scene.MenuButton.anchoredPosition.x:F1}, turned {scene.MenuButton.localEulerAngles.z}; card controller enabled: {scene.CardController.enabled}");
ui.StartMenuAnimation();
Engine.RunFrames(1.1f);
Console.WriteLine("Menu closed by the menu button:");
ShowBars();
Console.WriteLine($"  menu button at x {scene.MenuButton.anchoredPosition.x:F1}, turned {scene.MenuButton.localEulerAngles.z}; card controller enabled: {scene.CardController.enabled}");

// Two toggles in a row: the first changes the bar layout, and the second should print the same
// anchors as before the loop.
for (int toggle = 1; toggle <= 2; toggle++)
{
    ui.StartBarsAnimation();
    Engine.RunFrames(1.1f);
    Console.WriteLine(toggle == 1 ? "Bars toggled:" : "Bars toggled back:");
    ShowBars();
}

// Hides the minigame buttons first, then shows them again, giving each request 1.6 s of frames
// before its anchors are printed.
foreach (bool isShow in new[] { false, true })
{
    ui.ShowMinigamesButton(isShow);
    Engine.RunFrames(1.6f);
    Console.WriteLine(isShow ? "Minigame buttons shown:" : "Minigame buttons hidden:");
    Show("jousting button", scene.LeftMinigame);
    Show("blackjack button", scene.RightMinigame);
}

Console.WriteLine("Tooltips (slot 8's card is missing):");
// Three cards supply the tooltip text, and the heading notes that slot 8 has none among them.
ui.SetCardTextName(new[]
{
    new CardTextData { question = "Card 0?", rightAnswer = "Card 0 right", leftAnswer = "Card 0 left" },
    new CardTextData { question = "Card 1?", rightAnswer = "Card 1 right", leftAnswer = "Card 1 left" },
    new CardTextData { question = "Card 2?", rightAnswer = "Card 2 right", leftAnswer = "Card 2 left" }
});
// Slots 0, 1 and 3 sit in the left column at x -200, and slots 5 and 8 in the right column at x
// 200, as Scene.Build lays them out.
foreach (byte slot in new byte[] { 0, 1, 3, 5, 8 })
{
    ui.Tooltip(slot, true);
    // ActiveInventories holds four flags, one for each of slots 0 to 3, so higher slots skip the
    // lookup, which would otherwise throw IndexOutOfRangeException.
    string inventory = slot < 4 ? $", ActiveInventories {scene.CardManager.ActiveInventories[slot]}" : "";
    // The slot's world x equals its anchored x because the canvas root sits at the origin, so the
    // panel's x can be read against it.
    Console.WriteLine($"  slot {slot} at x {scene.TooltipSlots[slot].position.x}{inventory}: \"{scene.TooltipText.text}\", " +
                      $"panel at x {scene.TooltipPanel.position.x}, shown: {scene.TooltipPanel.gameObject.activeSelf}");
    // Each shown tooltip is followed by a hide request, and the panel's flag is printed to show
    // that request's effect.
    ui.Tooltip(slot, false);
    Console.WriteLine($"  Tooltip({slot}, false): panel shown: {scene.TooltipPanel.gameObject.activeSelf}");
}

foreach (bool isShow in new[] { false, true })
{
    ui.ShowHideLeftBar(isShow);
    Console.WriteLine($"Left bar {(isShow ? "shown" : "hidden")}: active {scene.LeftBar.gameObject.activeSelf}");
}

// A local function, so it reads the scene built above without taking it as a parameter.
void ShowBars()
{
    Show("left bar", scene.LeftBar);
    Show("right bar", scene.RightBar);
    Show("menu", scene.Menu);
    Show("left black screen", scene.BlackScreens[0]);
    Show("right black screen", scene.BlackScreens[1]);
    Show("jousting button", scene.LeftMinigame);
    Show("blackjack button", scene.RightMinigame);
}

// Static, so it captures nothing. Only the x anchors are printed, to three decimals.
static void Show(string label, RectTransform target)
{
    Console.WriteLine($"  {label}: x {target.anchorMin.x:F3} to {target.anchorMax.x:F3}");
}

// The scene as Unity would load it, every serialized field set.
public class Scene
{
    /// <summary>
    /// References to what Build creates, so the host and the tests can read each object's state
    /// after UIManager has acted on it.
    /// </summary>
    public UIManager UIManager;
    public CardController CardController;
    public CardManager CardManager;
    public RectTransform LeftBar;
    public RectTransform RightBar;
    public RectTransform Menu;
    public RectTransform MenuButton;
    public RectTransform LeftMinigame;
    public RectTransform RightMinigame;
    public RectTransform[] BlackScreens;
    /// <summary>
    /// Nine slots, which Build creates, lays out and hands to UIManager as _tooltipsRectTransforms.
    /// </summary>
    public RectTransform[] TooltipSlots = new RectTransform[9];
    public RectTransform TooltipPanel;
    public RTLTextMeshPro TooltipText;
    public RectTransform CenteredText;

    // A new scene leaves the last one's UIManager gone.
    public static Scene Build(int width, int height)
    {
        // Only UIManager's instance is cleared here. The other singletons are replaced when each
        // new component's Awake sets its own instance.
        if (UIManager.instance != null)
        {
            UnityEngine.Object.DestroyImmediate(UIManager.instance.gameObject);
            UIManager.instance = null;
        }
        // Set before any component is added, so Awake, OnEnable and the later Start calls all see
        // the requested size.
        Screen.SetResolution(width, height, false);
        Scene scene = new Scene();
        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        // The root has no RectTransform parent, so its rect width is its sizeDelta.x, the screen
        // width. Every child's width derives from it; for example, the left bar gets 1080 × (0.2 −
        // 0.1) = 108 px.
        RectTransform root = canvas.gameObject.AddComponent<RectTransform>();
        root.sizeDelta = new Vector2(width, height);

        // The arguments are x min, x max, y min, y max. The menu starts mostly left of the screen,
        // from -0.7 to 0.1.
        scene.LeftBar = Ui("LeftBar", root, 0.1f, 0.2f, 0f, 1f);
        scene.RightBar = Ui("RightBar", root, 0.8f, 0.9f, 0f, 1f);
        scene.Menu = Ui("Menu", root, -0.7f, 0.1f, 0f, 1f);
        scene.BlackScreens = new[] { Ui("BlackScreenLeft", root, 0f, 0.1f, 0f, 1f), Ui("BlackScreenRight", root, 0.9f, 1f, 0f, 1f) };
        scene.LeftMinigame = Ui("JoustingButton", root, 0.1f, 0.2f, 0.45f, 0.55f);
        scene.RightMinigame = Ui("BlackjackButton", root, 0.8f, 0.9f, 0.45f, 0.55f);
        // A point anchor at the top centre, so the button's size comes only from its 80 by 80
        // sizeDelta.
        scene.MenuButton = Ui("MenuButton", root, 0.5f, 0.5f, 0.95f, 0.95f);
        scene.MenuButton.sizeDelta = new Vector2(80f, 80f);
        for (int slot = 0; slot < scene.TooltipSlots.Length; slot++)
        {
            scene.TooltipSlots[slot] = Ui($"TooltipSlot{slot}", root, 0.5f, 0.5f, 0.5f, 0.5f);
            scene.TooltipSlots[slot].sizeDelta = new Vector2(60f, 60f);
            // Slots 0–3 form a left column at x -200 and slots 4–8 a right column at x 200, with y
            // stepping down by 100; for example, slot 8 sits at 700 − 800 = -100.
            scene.TooltipSlots[slot].anchoredPosition = slot < 4 ? new Vector2(-200f, 300f - 100f * slot) : new Vector2(200f, 700f - 100f * slot);
        }
        scene.TooltipPanel = Ui("TooltipPanel", root, 0.5f, 0.5f, 0.5f, 0.5f);
        scene.TooltipPanel.sizeDelta = new Vector2(300f, 80f);
        scene.TooltipPanel.gameObject.SetActive(false);
        RectTransform tooltipText = Ui("TooltipText", scene.TooltipPanel, 0f, 1f, 0f, 1f);
        // Stretched across the panel less 20 px, so the text's rect is 300 − 20 = 280 px wide.
        tooltipText.sizeDelta = new Vector2(-20f, -10f);
        scene.TooltipText = tooltipText.gameObject.AddComponent<RTLTextMeshPro>();
        // Spans 0.6 of the width, the same as TextMeshProSizeController's default _maxWidth.
        scene.CenteredText = Ui("CardText", root, 0.2f, 0.8f, 0.3f, 0.7f);
        RectTransform confirmButton = Ui("ConfirmButton", root, 0.5f, 0.5f, 0.5f, 0.5f);
        confirmButton.sizeDelta = new Vector2(200f, 100f);
        // With this position and width, CardController's reach is |300| + 200 / 2 = 400 px at
        // scaleFactor 1.
        confirmButton.anchoredPosition = new Vector2(300f, -400f);

        // AddComponent has already run Awake and OnEnable before the fields below are set, so only
        // Start, on the first frame, sees them filled.
        scene.UIManager = new GameObject("UIManager").AddComponent<UIManager>();
        Set(scene.UIManager, "_canvas", canvas);
        Set(scene.UIManager, "_leftBar", scene.LeftBar);
        Set(scene.UIManager, "_rightBar", scene.RightBar);
        Set(scene.UIManager, "_leftMinigame", scene.LeftMinigame);
        Set(scene.UIManager, "_rightMinigame", scene.RightMinigame);
        Set(scene.UIManager, "_menu", scene.Menu);
        // Each array holds x min/max pairs: the first pair matches the anchors the object was
        // placed with, and the second lies just past the screen's edge.
        Set(scene.UIManager, "_leftBarAnchors", new[] { new Vector2(0.1f, 0.2f), new Vector2(-0.1f, 0f) });
        Set(scene.UIManager, "_rightBarAnchors", new[] { new Vector2(0.8f, 0.9f), new Vector2(1f, 1.1f) });
        Set(scene.UIManager, "_leftMinigameAnchors", new[] { new Vector2(0.1f, 0.2f), new Vector2(-0.1f, 0f) });
        Set(scene.UIManager, "_rightMinigameAnchors", new[] { new Vector2(0.8f, 0.9f), new Vector2(1f, 1.1f) });
        Set(scene.UIManager, "_blackScreens", scene.BlackScreens);
        // The same y span as both minigame buttons, 0.45 to 0.55.
        Set(scene.UIManager, "_minigamesVerticalAnchors", new[] { 0.45f, 0.55f });
        Set(scene.UIManager, "_menuButton", scene.MenuButton);
        Set(scene.UIManager, "_tooltipsRectTransforms", scene.TooltipSlots);
        Set(scene.UIManager, "_tooltipText", scene.TooltipText);
        Set(scene.UIManager, "_menuButtonSFX", new AudioClip { name = "MenuButtonSFX" });

        // Added after UIManager, so AssistEngagedReachPixels finds UIManager.instance already set.
        scene.CardController = new GameObject("Card").AddComponent<CardController>();
        Set(scene.CardController, "_assistButton", confirmButton);
        TextMeshProSizeController sizeController = new GameObject("CardText").AddComponent<TextMeshProSizeController>();
        // The text component sits on CenteredText's object, so AddMaxWidth rewrites that
        // RectTransform's anchors.
        Set(sizeController, "_centeredText", scene.CenteredText.gameObject.AddComponent<TextMeshProUGUI>());
        AudioManager audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
        Set(audioManager, "_sfxSource", audioManager.gameObject.AddComponent<AudioSource>());
        Set(new GameObject("Jousting").AddComponent<Jousting>(), "_joustingButton", scene.LeftMinigame);
        Set(new GameObject("Blackjack").AddComponent<BlackjackManager>(), "_blackJackButton", scene.RightMinigame);
        scene.CardManager = new GameObject("CardManager").AddComponent<CardManager>();
        scene.CardManager.ActiveInventories = new[] { false, true, true, true };
        return scene;
    }

    /// <summary>
    /// Parents a new RectTransform and sets its anchors. Its sizeDelta stays zero, so its width is
    /// the parent's width times the x anchor span.
    /// </summary>
    private static RectTransform Ui(string name, Transform parent, float minX, float maxX, float minY, float maxY)
    {
        RectTransform rectTransform = new GameObject(name).AddComponent<RectTransform>();
        rectTransform.parent = parent;
        rectTransform.anchorMin = new Vector2(minX, minY);
        rectTransform.anchorMax = new Vector2(maxX, maxY);
        return rectTransform;
    }

    // Sets a private serialized field, as Unity's scene loading does.
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
