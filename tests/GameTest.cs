// Each test starts the game afresh, as a new process would: the scripts' static fields at their first
// values, the prefs empty or read from a file, the example's scene loaded. What the game logs is kept.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        Start(null);
    }

    /// <summary>The scripts' static fields as the first test found them, before the game ever ran.</summary>
    static readonly (FieldInfo field, object value)[] firstValues = typeof(UIHandler_Dash).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    protected static void Start(string prefsFile)
    {
        foreach (var (field, value) in firstValues) field.SetValue(null, value);
        Host.Start(prefsFile);
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(Host.Do));
}
