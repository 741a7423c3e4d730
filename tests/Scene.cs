using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game as the example joins it, in a load context of its own (the game keeps its state in static fields,
/// one scene a process) and in a folder of its own (SaveFile.trl is written to the current folder).
/// </summary>
public sealed class Scene : AssemblyLoadContext, IDisposable
{
    /// <summary>
    /// Only these assemblies load into this context, so each Scene gets fresh copies of their
    /// static fields; the rest resolve from the default context.
    /// </summary>
    private static readonly string[] Own = { "UnityEngine", "JungleTreasure", "Example" };
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _lines = new StringWriter();
    private readonly string _previous = Environment.CurrentDirectory;
    public readonly string Folder;
    public readonly dynamic Game;

    public Scene(int seed, string folder = null)
    {
        // A given folder lets a second Scene read the SaveFile.trl left by the first.
        Folder = folder ?? Directory.CreateTempSubdirectory("jungle").FullName;
        Directory.SetCurrentDirectory(Folder);
        Console.SetOut(_lines);
        Console.SetError(TextWriter.Null);
        // Game comes from this context's assemblies, so it is reached through dynamic.
        Game = Activator.CreateInstance(Type("Game"), seed);
    }

    protected override Assembly Load(AssemblyName name) =>
        Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;

    public Type Type(string name) =>
        Own.Select(own => LoadFromAssemblyName(new AssemblyName(own)).GetType(name)).First(type => type != null);

    /// <summary>The lines that the stand-ins printed: ads, URLs, quit.</summary>
    public string Printed => _lines.ToString();

    public string Do(string command) => Game.Do(command);

    public dynamic Math => Type("MathInitilize").GetField("MathModule").GetValue(null);
    public dynamic State(string field) => Type("Assets.Scripts.StateController").GetField(field).GetValue(null);
    public string CurrentState => State("CurrentState").ToString();
    public dynamic Buttons => State("ButtonController");
    public dynamic Win => State("WinAnimController");

    /// <summary>
    /// Finds public and private instance methods; an overloaded name throws and a missing one fails
    /// on Invoke.
    /// </summary>
    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>
    /// Reads the digits after the label and an optional "x", so "Bet x5" gives 5; a label that is
    /// not on the screen makes int.Parse throw.
    /// </summary>
    public static int Number(string screen, string label) => int.Parse(Regex.Match(screen, label + @" x?(\d+)").Groups[1].Value);

    /// <summary>Runs frame by frame until the check, called after each frame, says done.</summary>
    public void Watch(Func<bool> done)
    {
        var frame = Type("UnityEngine.PlayerLoop").GetMethod("Frame");
        // Stops after 100000 frames without failing, so callers must assert done themselves; no
        // frame runs if done is already true.
        for (var i = 0; i < 100000 && !done(); i++)
            frame.Invoke(null, null);
    }

    /// <summary>Starts a new game and spins until a win is left pending.</summary>
    public string FirstSpin()
    {
        var screen = Do("new");
        // After 20 spins it gives up and may return a screen with Win 0.
        for (var spin = 0; spin < 20 && Number(screen, "Win") == 0; spin++)
            screen = Do("spin");
        return screen;
    }

    public dynamic Component(dynamic owner, string type) =>
        ((object)owner).GetType().GetMethod("GetComponent").MakeGenericMethod(Type(type)).Invoke(owner, null);

    public string MainBlockText => Component(Win.MainBlock.transform.GetChild(0), "UnityEngine.UI.Text").text;

    public object Enum(string type, string value) => System.Enum.Parse(Type(type), value);

    public void ChangeState(string state) =>
        Type("Assets.Scripts.StateController").GetMethod("ChangeState").Invoke(null, new[] { Enum("Assets.Scripts.StateController+EnumStateType", state) });

    public void Dispose()
    {
        Console.SetOut(_console);
        Directory.SetCurrentDirectory(_previous);
    }
}
