using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the player, as a user would, in a save folder of its own.</summary>
public abstract class Play : System.IDisposable
{
    protected readonly List<string> Lines = new List<string>();
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid());

    protected Play()
    {
        Engine.Output = Lines.Add;
        Engine.Reset(Folder);
    }

    /// <summary>A launch of the app: what a new process would start from.</summary>
    protected void Launch()
    {
        LocalCacheManager.Clear();
        typeof(GameDataManager).GetField("gameDataCache", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        AdfurikunMovieRewardUtility.IsPrepared = true;
        AdfurikunMovieRewardUtility.FailsToPlay = false;
        if (Kayac.Lobi.SDK.LobiRecBridge.IsCapturing()) Kayac.Lobi.SDK.LobiRecBridge.StopCapturing();
        Game.Boot(Folder);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) Game.Run(c);
    }

    /// <summary>With the stages before it cleared, the first launch opens this stage; starts its run.</summary>
    protected void StartStage(int number)
    {
        for (var i = 1; i < number; i++) Save("StageState_Numbering" + i, StageState.Cleared);
        Launch();
        Do("wait 6", "press StartButton");
    }

    /// <summary>Taps every 0.3 s until the run is no longer in Main (or the taps run out).</summary>
    protected void Climb(int taps = 80)
    {
        for (var i = 0; i < taps && GameManager.Instance.GameState == GameState.Main; i++) Do("tap", "wait 0.3");
    }

    protected string[] Show()
    {
        var from = Lines.Count;
        Game.Run("show");
        return Lines.Skip(from).ToArray();
    }

    protected static void Save(string tag, object value) { DataManager.Save(tag, value); }

    protected static bool Loaded(string scene) => Engine.LoadedScenes.Contains(scene);

    protected static T Find<T>(string name) where T : Component =>
        Engine.LiveObjects().First(o => o.name == name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Output = System.Console.WriteLine;
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
