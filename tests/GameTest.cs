using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start program does, on a fresh save folder and a copy of the
/// game's data, and plays it with the start program's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory("game-test").FullName;
    protected string Data => Path.Combine(folder, "src");
    protected string Saves => Path.Combine(folder, "saves");
    protected string screen;

    protected GameTest()
    {
        string resources = Path.Combine(AppContext.BaseDirectory, "../../../../src/Resources");
        Directory.CreateDirectory(Path.Combine(Data, "Resources"));
        foreach (var file in Directory.GetFiles(resources)) File.Copy(file, Path.Combine(Data, "Resources", Path.GetFileName(file)));
        Launch();
    }

    /// <summary>Starts the game anew on the same saves, as a new process would.</summary>
    protected void Launch()
    {
        GlobalVariables.amount_replayed = 0;
        GlobalVariables.app_just_loaded = true;
        GlobalVariables.LEVELMANAGER_load_level = -1;
        Host.Launch(Data, Saves);
        screen = Host.Screen();
        Assert.DoesNotContain("Exception:", screen);
    }

    /// <summary>Runs the commands and returns every screen they printed; screen is the last.</summary>
    protected string Do(params string[] commands)
    {
        var screens = commands.Select(Host.Command).ToList();
        screen = screens.Last();
        Assert.DoesNotContain("Exception:", string.Concat(screens));
        return string.Concat(screens);
    }

    /// <summary>From the start screen of a new save to the level selection (through Skip).</summary>
    protected string ToLevelSelection() => Do("press Play", "press Skip");

    /// <summary>Loads a level (an index into the level order) as its level button does.</summary>
    protected string LoadLevel(int level)
    {
        UnityEngine.Object.FindObjectOfType<SceneLoadingManager>().LoadSceneLevel(level);
        return Do("wait 1");
    }

    /// <summary>Plays the recorded solution of the level on the screen.</summary>
    protected string Solve()
    {
        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        var moves = ES2.LoadList<int>("solutions.bytes?savelocation=resources&tag=" + scene);
        return Do(moves.Select(m => "swipe " + ((MoveDirection)m).ToString().ToLower()).ToArray());
    }

    protected static GameSaver Saver => GameSaver.instance;

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(folder, true);
    }
}
