// The scene that the engine would load (its file is not in the project): the canvas with pages 0 to 7,
// the two game worlds that StartGame activates, the game manager and the prefabs under an inactive holder. Blank placeholders
// stand for art and sound; challenge data, prices and colours are plain values. Fields are set as the
// engine sets serialized fields, before anything wakes.
using System;
using System.Linq;
using System.Reflection;
using PelnoRen;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the scene in code: Host.Start registers Build with Engine under Name and then loads that
/// name.
/// </summary>
public static class Scene
{
    public const string Name = "Game";

    /// <summary>
    /// One colour per colour slot 0 to 2. Build darkens them into twenty sets for the obstacle
    /// handlers.
    /// </summary>
    static readonly Color[] slotColors = { new Color(0.2f, 0.8f, 0.3f), new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f) };

    /// <summary>
    /// The parent is set before the local position, so x and y are offsets from the parent, or
    /// world positions when parent is null. Activity is set last.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Adds the component, then writes its fields from name and value pairs through Set, the way
    /// serialized fields would be filled.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        var c = g.AddComponent<T>();
        Set(c, fields);
        return c;
    }

    /// <summary>
    /// Looks for an instance field of any visibility and walks up through the base types, so a base
    /// class's private fields are found too. A name that no type in the chain declares ends in a
    /// NullReferenceException once BaseType gives null.
    /// </summary>
    static FieldInfo Field(Type t, string name) =>
        t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(t.BaseType, name);

    /// <summary>
    /// The text goes in through Set, so Text needs an instance field named text somewhere in its
    /// type chain; a property of that name would not be found.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "") => Add<Text>(Obj(name, parent), "text", text);

    /// <summary>
    /// Each button gets an Image, a Button and a ButtonSound on one object. The click is null where
    /// the listener needs the button itself or an object made later; the caller then adds it.
    /// </summary>
    static Button Btn(string name, Transform parent, Action click)
    {
        var g = Obj(name, parent);
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        g.AddComponent<ButtonSound>();
        return b;
    }

    /// <summary>
    /// Twenty sprites named name1 to name20, for example skin1 to skin20, one per screen of the
    /// menu's skin carousel.
    /// </summary>
    static Sprite[] Sprites(string name) => Enumerable.Range(1, 20).Select(i => new Sprite { name = name + i }).ToArray();
    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    /// <summary>The goals cycle: survive, score, collect, each a little harder on every round of three.</summary>
    static ChallangeData Challenge(int i) => (i % 3) switch
    {
        0 => new ChallangeData { timeToSurvive = 10 + 5 * (i / 3) },
        1 => new ChallangeData { taregetScore = 3 + 2 * (i / 3) },
        _ => new ChallangeData { targetsToKill = 2 + i / 3 },
    };

    /// <summary>
    /// The order matters: prefabs and colour sets come first, then the canvas and its pages, the
    /// worlds and the manager. The Set calls that wire the canvas components come last, because
    /// their fields point at objects made in between.
    /// </summary>
    public static void Build()
    {
        // The holder is inactive, so the templates under it stand in for prefab assets.
        var prefabs = Obj("Prefabs", active: false).transform;
        var burst = Obj("Burst", prefabs).AddComponent<ParticleSystem>();
        var bonusBurst = Obj("BonusBurst", prefabs).AddComponent<ParticleSystem>();
        burst.gameObject.AddComponent<AutoDestroy>();
        bonusBurst.gameObject.AddComponent<AutoDestroy>();
        // Each obstacle template is an Obstacle tagged "Obstacle", with a sprite, a collider, two
        // sprite parts and the two bursts as effect and effect2.
        Obstacle Shape(string name)
        {
            var g = Obj(name, prefabs);
            g.tag = "Obstacle";
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<Collider2D>();
            Obj("Part1", g.transform).AddComponent<SpriteRenderer>();
            Obj("Part2", g.transform).AddComponent<SpriteRenderer>();
            return Add<Obstacle>(g, "effect", burst, "effect2", bonusBurst);
        }
        // A single shape set: three ordinary shapes and a bonus row, all four built by Shape.
        var shapeSets = new[] { new ShapeSet { allShapes = new[] { Shape("Circle"), Shape("Square"), Shape("Triangle") }, bonusShape = Shape("BonusRow") } };
        var bonusLine = Obj("BonusLine", prefabs);
        bonusLine.tag = "bonusTrigger";
        bonusLine.AddComponent<SpriteRenderer>();
        Add<Collider2D>(bonusLine, "size", new Vector2(1.2f, 0.4f));
        var coin = Obj("Coin", prefabs);
        coin.tag = "Coin";
        coin.AddComponent<SpriteRenderer>();
        Add<Collider2D>(coin, "size", new Vector2(0.4f, 0.4f));
        var sparkle = Obj("CoinSparkle", prefabs);
        sparkle.AddComponent<AutoDestroy>();
        var uiCoin = Obj("UICoin", prefabs);
        uiCoin.AddComponent<Image>();
        // Twenty colour sets. Set s scales each slot colour's r, g and b by 1 − 0.03·s and leaves
        // alpha at 1: s = 0 keeps the colours, s = 10 gives 0.7 of each, s = 19 gives 0.43.
        var colors = Enumerable.Range(0, 20).Select(s => new ObstacleColors
        {
            colors = slotColors.Select(c => new Color(c.r * (1 - s * 0.03f), c.g * (1 - s * 0.03f), c.b * (1 - s * 0.03f))).ToArray()
        }).ToArray();

        // UIHandler_Dash, SoundManager, AdManager and ChallangesHandler share the canvas object.
        // Host's look command walks this object's children as pages and reads MUSICSOURCE[0] as
        // the music.
        var canvas = Obj("Canvas").transform;
        var ui = canvas.gameObject.AddComponent<UIHandler_Dash>();
        var sound = canvas.gameObject.AddComponent<SoundManager>();
        canvas.gameObject.AddComponent<AdManager>();
        var challenges = canvas.gameObject.AddComponent<ChallangesHandler>();
        AudioSource Source(string name) => Obj(name, canvas).AddComponent<AudioSource>();
        sound.MUSICSOURCE = new[] { Source("Music") };
        sound.SORUCE1 = Source("Sound1");
        sound.SOURCE2 = Source("Sound2");
        sound.SOURCE3 = Source("Sound3");
        sound.SOURCE4 = Source("Sound4");
        sound.playerMotionSource = Source("Motion");
        sound.bg_music_clip = Clips("menu", "ingame", "gameover", "gameover2", "continue");
        sound.source1clips = Clips("dash1", "dash2", "dash3", "dash4", "fail1", "fail2", "fail3", "coin", "bonus");
        sound.source2clips = Clips("gift");
        sound.source3clips = Clips("tap", "click");

        // Eight pages, and a page's index is the number ShowPage takes (3 for Challenges, 0 for
        // Menu). Only the menu starts active, and page 6 holds just one label.
        var pages = new[] { "Menu", "InGame", "Continue", "Challenges", "GameOver", "ChallengeDone", "Unused", "Pause" }
            .Select((n, i) => Obj(n, canvas, active: i == 0)).ToArray();
        Transform menu = pages[0].transform, inGame = pages[1].transform, continuePage = pages[2].transform, challengePage = pages[3].transform;

        // Menu
        var coins = Obj("Coins", menu);
        Add<CoinsStatus>(coins, "txt", coins.AddComponent<Text>());
        var skins = Obj("Skins", menu).AddComponent<HorizontalScrollSnap>();
        // The array has 28 slots, but only the screens of skins 4, 6 and 8 (indexes 3, 5 and 7)
        // get a SocialIcon; every other slot stays null.
        var socialIcons = new GameObject[28];
        for (int i = 0; i < 20; i++)
        {
            var screen = Obj("Skin" + (i + 1), skins.transform);
            if (i == 3 || i == 5 || i == 7) socialIcons[i] = Obj("SocialIcon", screen.transform);
        }
        var play = Btn("Play", menu, () => ui.StartGame());
        var buy = Btn("Buy", menu, null);
        var shop = Add<UpgradeHandler>(Obj("Shop", menu), "playbtn", play, "buyBtn", buy, "priceTxt", Label("Price", buy.transform), "horizonScroll", skins,
            "socialIcons", socialIcons, "_orgColor", Color.white, "color1", new Color(0.23f, 0.35f, 0.6f), "color2", new Color(0.1f, 0.63f, 0.95f), "color3", new Color(0.8f, 0.2f, 0.5f));
        // This listener is added here rather than in Btn because BuyChar belongs to the shop, and
        // the shop needs the Buy button first.
        buy.onClick.AddListener(shop.BuyChar);
        Btn("Help", menu, ui.StartHelp);
        var challengeBtn = Btn("Challenges", menu, () => ui.ShowPage(3));
        // The Mute object is handed to ui as sounOn, and the Unmute object as soundOff, in the
        // last Set call.
        var mute = Btn("Mute", menu, ui.SoundOff).gameObject;
        var unmute = Btn("Unmute", menu, ui.SoundOn).gameObject;
        Btn("Leaderboard", menu, ui.ShowLeaderBoard);
        Btn("Achievements", menu, ui.ShowAchievements);
        // Both gift boxes, on the menu and on the challenge page, point coinStatusPos at the
        // menu's Coins object and start with their claim effect inactive.
        TimerGift GiftBox(Transform page)
        {
            var box = Obj("GiftBox", page);
            return Add<TimerGift>(box, "timerTxt", Label("GiftTimer", box.transform), "icon", Obj("GiftIcon", box.transform).transform, "rewardPos", box.transform,
                "claimEffect", Obj("ClaimEffect", box.transform, active: false), "coinStatusPos", coins.transform);
        }
        var gift = GiftBox(menu);
        var giftButtons = new[] { Btn("Gift", gift.transform, gift.ClaimGift).gameObject, Btn("Share", gift.transform, gift.ShareClaim).gameObject };

        // In game, continue, game over, challenge done and pause
        var score = Label("Score", inGame);
        var level = Label("Level", inGame);
        var countdown = Label("Countdown", inGame);
        // The lambda reads GameManager_Dash.instance when clicked, not now, because the manager is
        // built only after the worlds. The Continue and NoThanks buttons rely on the same delay.
        Btn("Pause", inGame, () => GameManager_Dash.instance.PauseGame());
        var challengeUI = Obj("ChallengeInfo", inGame);
        var completeEffect = Obj("CompleteEffect", inGame, active: false);
        var continueBtn = Btn("Continue", continuePage, () => GameManager_Dash.instance.player.ContinueFromFail());
        // NoThanks carries two listeners: the player's CancelGame and ui.ShowFail.
        Btn("NoThanks", continuePage, () => GameManager_Dash.instance.player.CancelGame()).onClick.AddListener(ui.ShowFail);
        // Five labels in a fixed order: the in-game score, the label on page 6, the game-over
        // score and best, and the continue page's score.
        var textfields = new[] { score, Label("Unused", pages[6].transform), Label("Score", pages[4].transform), Label("Best", pages[4].transform), Label("Score", continuePage) };
        Label("Title", pages[5].transform, "Challenge done");
        Btn("Retry", pages[4].transform, ui.Retry);
        Btn("Retry", pages[5].transform, ui.Retry);
        Btn("Resume", pages[7].transform, () => GameManager_Dash.instance.Resume());

        // Challenges: 27 buttons in 3 screens of 9, the detail pop-up and a second gift box
        var list = Obj("ChallengeList", challengePage);
        // Three screens of nine buttons each. A button's number is s·9 + i + 1, so the third
        // button of screen 2 (s = 1, i = 2) is named "Challenge 12", which is the name Host's
        // click command takes.
        var screens = Obj("ChallengeScreens", list.transform).AddComponent<HorizontalScrollSnap>();
        for (int s = 0; s < 3; s++)
        {
            var screen = Obj("Screen" + (s + 1), screens.transform);
            for (int i = 0; i < 9; i++)
            {
                var b = Btn("Challenge " + (s * 9 + i + 1), screen.transform, null);
                // b is declared inside the loop, so each lambda keeps its own button, and
                // OpenChallenge gets the transform of the one clicked.
                b.onClick.AddListener(() => challenges.OpenChallenge(b.transform));
                // Host's look command prints the first Text under a button after the button's
                // name, so this label's text shows beside each challenge button.
                Label("Number", b.transform);
            }
        }
        // There are four dots for three screens. buttonsParent is the carousel's own object, whose
        // children are the screens.
        Add<ChallengeModePage>(list, "horizonScroll", screens, "dots", Enumerable.Range(1, 4).Select(i => Obj("Dot" + i, list.transform).transform).ToArray(),
            "buttonsParent", screens.gameObject, "unlockButton", Obj("UnlockAll", list.transform));
        Btn("Back", challengePage, () => ui.ShowPage(0));
        var chGift = GiftBox(challengePage);
        var chGiftButtons = new[] { Btn("Follow", chGift.transform, chGift.FollowClaim).gameObject, Btn("Insta", chGift.transform, chGift.InstaClaim).gameObject };
        chGiftButtons[1].SetActive(false);
        // The detail pop-up sits directly on the canvas and starts inactive, so once shown, Host's
        // look command lists it as a page of its own.
        var popup = Obj("ChallengePopup", canvas, active: false);
        var start = Btn("StartChallenge", popup.transform, null);
        // The listener is added after Btn for the same reason as on the challenge buttons: the
        // lambda passes the button's own transform.
        start.onClick.AddListener(() => challenges.StartChallenge(start.transform));
        Btn("ClosePopup", popup.transform, challenges.HideChallengePop);

        // Daily bonus pop-up
        var bonus = Obj("DailyBonus", canvas);
        // The pop-up is an inactive child. DailyBonus_BM.Open turns it on and CloseBonus turns it
        // off, while the DailyBonus holder stays active.
        var bonusPopup = Obj("BonusPopup", bonus.transform, active: false);
        Add<DailyBonus_BM>(bonus, "rewardTxt", Label("Reward", bonusPopup.transform), "popup", bonusPopup);
        Btn("CloseBonus", bonusPopup.transform, () => bonusPopup.SetActive(false));

        // The two game worlds
        (GameObject, PlayerControl, ObstaclesHandler) World(string name, bool help)
        {
            // Each world root starts inactive. The tuple returns the root, the player and the
            // ObstaclesHandler, which is null for the help world.
            var root = Obj(name, active: false).transform;
            var cam = Obj("Camera", root);
            // With the root at the origin, the camera sits at y 0.8 with orthographic size 4, so
            // Host's look command counts colliders from y −3.2 to 4.8 as in view.
            cam.transform.localPosition = new Vector3(0, 0.8f, -10);
            Add<Camera>(cam, "orthographicSize", 4f);
            // The destroyer is a child of the camera, so it moves with it. Its 12 by 1 collider
            // lies 12 units below the camera's centre, well under the view's bottom edge, which is
            // 4 units down.
            var destroyer = Obj("Destroyer", cam.transform, 0, -12);
            Add<Collider2D>(destroyer, "size", new Vector2(12, 1));
            destroyer.AddComponent<Destroyer>();
            var player = Obj("Player", root);
            Add<Collider2D>(player, "size", new Vector2(0.5f, 0.5f));
            var body = Add<Rigidbody2D>(player, "constraints", RigidbodyConstraints2D.FreezeAll);
            var arrow = Obj("Arrow", player.transform);
            var line = Obj("Line", root).AddComponent<LineRenderer>();
            // The same LineRenderer fills both lineRend and line.
            var pc = Add<PlayerControl>(player, "lineRend", line, "line", line, "playerObj", arrow.transform, "shield", Obj("Shield", player.transform).transform,
                "playerType", SkinType.type1, "trails", Enumerable.Range(1, 3).Select(i => Obj("Trail" + i, arrow.transform).AddComponent<TrailRenderer>()).ToArray(),
                "skin1", Obj("Skin", arrow.transform).AddComponent<SpriteRenderer>(), "skin2", Obj("Face", arrow.transform).AddComponent<SpriteRenderer>(),
                "_rigidbody", body, "speed", 0.04f);
            Add<CamFollow>(cam, "player", player.transform, "_playerControl", pc);
            var handler = Obj("Obstacles", root);
            // The main world's handler gets the bonus line and coin templates besides the shapes.
            // The help world's handler gets neither and is given a completion image instead.
            if (!help)
                return (root.gameObject, pc, Add<ObstaclesHandler>(handler, "_shapeSets", shapeSets, "bonusLine", bonusLine, "coin", coin,
                    "cameraTransform", cam.transform, "player", pc, "obColors", colors, "glow", new Sprite { name = "glow" }));
            // The help player carries a second collider on top of the 0.5 by 0.5 one: a 0.5 by 3
            // trigger that PlayerHelp receives as colld.
            var sensor = Add<Collider2D>(player, "isTrigger", true, "size", new Vector2(0.5f, 3f));
            Add<PlayerHelp>(player, "helpText", Obj("HelpText", cam.transform).AddComponent<TextMesh>(), "colld", sensor, "hand", Obj("Hand", root));
            Add<HelpObstaclesHandler>(handler, "_shapeSets", shapeSets, "cameraTransform", cam.transform, "player", pc, "obColors", colors,
                "helpComplete", Obj("HelpComplete", root).AddComponent<Image>());
            return (root.gameObject, pc, null);
        }
        // Only the main world's player and handler go on to the manager and the challenge handler;
        // from the help world, ui gets just the root.
        var (ingameObj, player, obstacles) = World("Ingame", false);
        var (helpIngame, _, _) = World("HelpIngame", true);
        // One game manager for both worlds, awake from the start, so that the help world's "HELP" is not
        // overwritten by a second manager's Start.
        var manager = Obj("GameManager");
        Add<GameManager_Dash>(manager, "rend", manager.AddComponent<MeshRenderer>(), "player", player,
            "playerSkins", Sprites("skin"), "expressions", Sprites("face"), "coinEffect", sparkle);

        var challengeTimer = Label("ChallengeTimer", challengeUI.transform);
        // Twenty-seven challenges, one per button, made by Challenge. Index 4 gives 4 % 3 = 1 and
        // 4 / 3 = 1, so a score target of 3 + 2 = 5. Index 26 gives 26 % 3 = 2 and 26 / 3 = 8, so
        // 2 + 8 = 10 targets to kill.
        Set(challenges, "_challanges", Enumerable.Range(0, 27).Select(Challenge).ToArray(), "challengeUI", challengeUI, "challengeDetailPop", popup,
            "timerTxt", challengeTimer, "detailsTxt", Label("Details", popup.transform), "ingameDetail", Label("Goal", challengeUI.transform),
            "detailTitle", Label("Title", popup.transform), "targetcolor", Obj("Target", popup.transform).AddComponent<Image>(),
            "targetcolor2", Obj("Target", challengeUI.transform).AddComponent<Image>(), "_obstacleHandler", obstacles, "_player", player, "completeEffect", completeEffect);
        // Set is used instead of Add because ui and challenges were added earlier, and their
        // fields point at pages, worlds and labels that exist only now.
        Set(ui, "ingameObj", ingameObj, "helpIngame", helpIngame, "countdown", countdown, "levelTxt", level, "_soundManager", sound,
            "giftButtons", giftButtons, "giftButtonsChMode", chGiftButtons, "challengeBtn", challengeBtn, "pages", pages, "textfields", textfields,
            "failtimer", Obj("FailTimer", continuePage).AddComponent<Image>(), "timerTxt", Label("Timer", continuePage),
            "coinEffect", Obj("CoinBurst", canvas, active: false), "_coin", uiCoin, "coinStatus", coins, "scrollRef", skins,
            "sounOn", mute, "soundOff", unmute, "continueBtn", continueBtn);
    }

    /// <summary>
    /// Reads the array as name and value pairs. An odd count fails with IndexOutOfRangeException at
    /// the last name, and a value of the wrong type fails with FieldInfo's ArgumentException.
    /// </summary>
    static void Set(object o, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Field(o.GetType(), (string)fields[i]).SetValue(o, fields[i + 1]);
    }
}
