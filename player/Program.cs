// The player: does Unity's part for the game. It registers the scenes, prefabs and assets, loads
// the first scene, calls the game's start-up methods, then runs frames for the commands it reads.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>Starts the game as a launch of the app does, saving under dataPath.</summary>
    public static void Boot(string dataPath)
    {
        Engine.Reset(dataPath);
        Random.InitState(1);
        MenuScenes.Register();
        StageScenes.Register();
        Engine.LoadScene("Title");
        foreach (var method in typeof(GameManager).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)))
        {
            method.Invoke(null, null);
        }
    }

    public static void Frames(float seconds)
    {
        for (var i = 0; i < Mathf.Round(seconds * 60) && !Engine.QuitRequested; i++) Engine.Step();
    }

    /// <summary>Runs one command; false when the program should end.</summary>
    public static bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "": return true;
            case "wait": Frames(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "tap": Engine.Tap(); Engine.Step(); break;
            case "press":
                if (!Engine.Press(arg)) Engine.Print("no button " + arg);
                Engine.Step();
                break;
            case "key":
                if (arg != "escape") { Engine.Print("unknown key " + arg); return true; }
                Engine.Key(KeyCode.Escape);
                Engine.Step();
                break;
            case "scroll":
                Object.FindObjectOfType<StageSelectManager>().scrollRect.horizontalNormalizedPosition = float.Parse(arg, CultureInfo.InvariantCulture);
                Engine.Step();
                break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Step(); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Step(); break;
            case "answer": DialogManager.Instance.Answer(arg == "yes"); Engine.Step(); break;
            case "show": Show(); break;
            case "quit": return false;
            default: Engine.Print("unknown command " + words[0]); break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>Prints the screen: scenes, then each active text (white ones marked), slider and button, the map's sky
    /// (0 day, 1 evening, 2 night) and the girl's height.</summary>
    static void Show()
    {
        Engine.Print("scenes: " + string.Join(", ", Engine.LoadedScenes));
        foreach (var go in Engine.LiveObjects().Where(o => o.activeInHierarchy))
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) Engine.Print("text " + go.name + ": " + text.text.Replace("\n", " ") + (text.color.Equals(Color.white) ? " (white)" : ""));
            var slider = go.GetComponent<Slider>();
            if (slider != null) Engine.Print("slider " + go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
            var button = go.GetComponent<Button>();
            if (button != null) Engine.Print("button " + go.name + (button.interactable ? "" : " (disabled)"));
        }
        var sky = Object.FindObjectOfType<BackgroundChanger>();
        if (sky != null) Engine.Print("sky: " + sky.transform.GetChild(0).GetComponent<Image>().material
            .GetFloat(Shader.PropertyToID("_TexLerp")).ToString("F2", CultureInfo.InvariantCulture));
        var girl = Object.FindObjectOfType<Girl>();
        if (girl != null) Engine.Print("height: " + girl.ClimbHeight.ToString("F1", CultureInfo.InvariantCulture));
    }

    public static void Main()
    {
        Boot(System.Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save");
        string line;
        while ((line = System.Console.ReadLine()) != null && Run(line)) { }
    }
}
