// Each test starts the game afresh, as a new process would: the scripts' static fields at their first
// values, the prefs empty or read from a file, the example's scene loaded. What the game logs is kept.
// Where a test needs a shape in the arrow's way, it moves the player as a player steering would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    /// <summary>The test's own prefs file, for starts that read or keep progress; gone when the test ends.</summary>
    protected readonly string prefs = Path.GetTempFileName();

    /// <summary>The scripts' static fields as the first test found them, before the game ever ran.</summary>
    static readonly (FieldInfo field, object value)[] firstValues = typeof(UIHandler_Dash).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        Console.SetOut(log);
        Start(null);
    }

    public void Dispose() => File.Delete(prefs);

    protected static void Start(string prefsFile)
    {
        foreach (var (field, value) in firstValues) field.SetValue(null, value);
        Host.Start(prefsFile);
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(Host.Do));

    /// <summary>Starts a fresh game past the tutorial, as a player who has done it and so many challenges.</summary>
    protected void StartPastTutorial(int challengesUnlocked = 1)
    {
        File.WriteAllText(prefs, GameEnums.helpShowed + "\t1\n" + GameEnums.challangesCompleted + "\t" + challengesUnlocked + "\n");
        Start(prefs);
    }

    protected static PlayerControl Player => Object.FindObjectOfType<PlayerControl>();
    protected static int Slot => Player.GetIndex();

    /// <summary>The first shape ahead of the player that fits, moving since the last frame, with no other shape
    /// beside it, once one has come; till then the player dodges.</summary>
    protected static Obstacle Shape(Func<Obstacle, bool> fits)
    {
        Obstacle shape = null;
        var seen = new Obstacle[0];
        bool Alone(Obstacle o) => !seen.Any(x => x != o && Math.Abs(x.transform.position.x - o.transform.position.x) < 2.5f && Math.Abs(x.transform.position.y - o.transform.position.y) < 2.5f);
        Dodge(() =>
        {
            shape = seen.FirstOrDefault(o => o && o.transform.position.y > Player.transform.position.y + 1 && fits(o) && Alone(o));
            seen = Object.FindObjectsOfType<Obstacle>();
            return shape;
        }, 60);
        return shape;
    }

    /// <summary>Steers the player onto the shape; the next frame they meet.</summary>
    protected static void Dash(Obstacle shape)
    {
        Player.transform.position = shape.transform.position;
        Do("wait 0.02");
    }

    protected static void DashOther()
    {
        while (!Player.isFailed) Dash(Shape(o => (int)o.type != Slot));
    }

    /// <summary>Steers frame by frame clear of the shapes, into a bonus line once it is near, until done.</summary>
    protected static void Dodge(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            var p = Player.transform.position;
            var line = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.CompareTag("bonusTrigger") && c.transform.position.y - p.y < 2.5f);
            var near = Object.FindObjectsOfType<Obstacle>().Where(o => Math.Abs(o.transform.position.y - p.y) < 3).ToList();
            float x = line ? line.transform.position.x : new[] { -2f, -1f, 0f, 1f, 2f }.OrderByDescending(lane =>
                near.Select(o => Math.Abs(o.transform.position.x - lane) - o.transform.localScale.x / 2).DefaultIfEmpty(9).Min()).First();
            Player.transform.position = new Vector3(x, p.y, 0);
            Do("wait 0.02");
        }
        Assert.True(done(), "did not happen in time");
    }
}
