// The part of the Unity player that runs the game here: it loads the scene, runs frames at 1/60 s each,
// passes typed input on and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

public static class Host
{
    public const string Usage = "commands: click NAME | key KEY FRAMES | drag DX FRAMES | swipe NAME SCREEN | wait SECONDS | look | quit";
    /// <summary>Half the screen's width in canvas units: UI beyond it is off screen.</summary>
    const float halfWidth = 540;

    /// <summary>Starts the game as the player would: the prefs from the file (none when null), the scene, its first frame.</summary>
    public static void Start(string prefsFile)
    {
        PlayerPrefs.UseFile(prefsFile);
        Input.mousePosition = new Vector3(halfWidth, 960, 0);
        Engine.Register(Scene.Name, Scene.Build);
        Engine.Load(Scene.Name);
        Frames(1);
    }

    /// <summary>Carries out one typed command and answers what it has to say.</summary>
    public static string Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null: return "";
                case "click": return Click(string.Join(" ", words.Skip(1)));
                case "key": Key(Enum.Parse<KeyCode>(words[1]), int.Parse(words[2])); return "";
                case "drag": Drag(Number(words[1]), int.Parse(words[2])); return "";
                case "swipe": return Swipe(words[1], int.Parse(words[2]));
                case "wait": Frames((int)Math.Round(Number(words[1]) * 60)); return "";
                case "look": return Look();
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { }
        return Usage + "\n";
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    static bool OnScreen(Component c) => Math.Abs(c.transform.position.x) < halfWidth;

    /// <summary>The active, interactable button of that name gets the click; the game then runs a tenth of a second.</summary>
    static string Click(string name)
    {
        var buttons = Object.FindObjectsOfType<Button>().Where(b => b.name == name && b.enabled && OnScreen(b)).ToList();
        var button = buttons.FirstOrDefault(b => b.interactable);
        if (button == null) return buttons.Any() ? name + " is locked\n" : "no button " + name + " on screen\n";
        button.onClick.Invoke();
        Frames(6);
        return "";
    }

    /// <summary>Holds the key for that many frames, then lets it go for one.</summary>
    static void Key(KeyCode key, int frames)
    {
        Input.held.Add(key);
        Frames(frames);
        Input.held.Remove(key);
        Frames(1);
    }

    /// <summary>Presses the mouse for a frame, moves it dx pixels a frame, holds it still for a frame and lets it go.</summary>
    static void Drag(float dx, int frames)
    {
        Input.mouseHeld = true;
        Frames(1);
        for (int i = 0; i < frames; i++)
        {
            Input.mousePosition.x += dx;
            Frames(1);
        }
        Frames(1);
        Input.mouseHeld = false;
        Frames(1);
        Input.mousePosition.x = halfWidth;
    }

    static string Swipe(string name, int screen)
    {
        var carousel = Object.FindObjectsOfType<HorizontalScrollSnap>().FirstOrDefault(s => s.name == name);
        if (carousel == null) return "no carousel " + name + " on screen\n";
        carousel.GoToScreen(screen);
        Frames(1);
        return "";
    }

    /// <summary>The active pages and pop-ups with their shown texts and buttons, the game world in view and the music.</summary>
    static string Look()
    {
        var text = new StringBuilder();
        var canvas = UIHandler_Dash.Instance.transform;
        for (int i = 0; i < canvas.childCount; i++)
        {
            var part = new StringBuilder();
            Show(canvas.GetChild(i), part);
            if (part.Length > 0) text.Append(canvas.GetChild(i).name + "\n" + part);
        }
        var cam = Camera.main;
        if (cam)
        {
            float top = cam.transform.position.y + cam.orthographicSize, bottom = cam.transform.position.y - cam.orthographicSize;
            var player = Object.FindObjectOfType<PlayerControl>();
            text.Append("World\n  player slot " + player.GetIndex() + " at " + Place(player) + (player.GetComponent<Collider2D>().isTrigger ? " shielded" : "") + "\n");
            foreach (var c in Object.FindObjectsOfType<Collider2D>().Where(c => c.transform.position.y <= top && c.transform.position.y >= bottom))
            {
                var obstacle = c.GetComponent<Obstacle>();
                if (obstacle) text.Append("  obstacle slot " + (int)obstacle.type + " at " + Place(c) + "\n");
                else if (c.CompareTag("Coin")) text.Append("  coin at " + Place(c) + "\n");
                else if (c.CompareTag("bonusTrigger")) text.Append("  bonus line at " + Place(c) + "\n");
            }
            foreach (var help in Object.FindObjectsOfType<TextMesh>().Where(t => t.text != "")) text.Append("  help: " + OneLine(help.text) + "\n");
        }
        var music = SoundManager.obj.MUSICSOURCE[0];
        return text + "Music: " + (music.isPlaying && !music.mute ? music.clip.name : "none") + "\n";
    }

    static void Show(Transform t, StringBuilder text)
    {
        var g = t.gameObject;
        if (!g.activeSelf || !OnScreen(t)) return;
        var button = g.GetComponent<Button>();
        var label = g.GetComponent<Text>();
        var carousel = g.GetComponent<HorizontalScrollSnap>();
        if (button)
        {
            var number = g.GetComponentInChildren<Text>();
            text.Append("  [" + g.name + "]" + (button.interactable ? "" : " locked") + (number && number.text != "" ? " " + number.text : "") + "\n");
            return;
        }
        if (label && label.enabled && label.text != "") text.Append("  " + g.name + ": " + OneLine(label.text) + "\n");
        if (carousel) text.Append("  " + g.name + ": screen " + (carousel._currentScreen + 1) + " of " + t.childCount + "\n");
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), text);
    }

    static string Place(Component c) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", c.transform.position.x, c.transform.position.y);
    static string OneLine(string s) => s.Replace("\n", " / ").Trim();
}
