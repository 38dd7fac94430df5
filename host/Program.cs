// The start: does the Unity host's part. It builds the scene's root, runs frames until the game's
// start-up is over, then takes typed commands from standard input, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    const int StartFrameLimit = 5000;

    public static int Main(string[] args)
    {
        string save = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        return Run(save, Console.In, Console.Out);
    }

    /// <summary>Runs one game on a save folder: start-up, then the commands read from input.</summary>
    public static int Run(string saveFolder, TextReader input, TextWriter output)
    {
        Directory.CreateDirectory(saveFolder);
        EngineHost.Reset(AppContext.BaseDirectory, Path.GetFullPath(saveFolder));
        BuildScene();

        int frames = 0;
        while (!StartIsOver() && frames < StartFrameLimit && !EngineHost.QuitRequested)
        {
            EngineHost.RunFrame();
            frames++;
        }
        output.WriteLine(StartIsOver() ? $"started after {frames} frames" : $"start not over after {frames} frames");

        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            try { Command(line, output); }
            catch (Exception e) { output.WriteLine("error: " + e); }
        }
        Quit();
        output.Flush();
        return 0;
    }

    static void BuildScene()
    {
        // As the scene has it: "UI Root" with UIRoot, GameManager, BmobUnity and PlayVideo, its child UIManager inactive.
        // The tree is built inactive and then switched on, so Awake runs as at a scene load.
        // The scene holds no QuestionMarkCtrl: only QuestionMarkLogic adds them, as the game runs.
        EngineHost.SceneLacks(typeof(QuestionMarkCtrl));
        GameObject root = GameObject.Find("UI Root");
        root.SetActive(false);
        GameObject uiManager = root.transform.Find("UIManager").gameObject;
        uiManager.SetActive(false);
        uiManager.AddComponent<UIManager>();
        root.AddComponent<UIRoot>();
        root.AddComponent<cn.bmob.api.BmobUnity>();
        root.AddComponent<PlayVideo>();
        root.AddComponent<GameManager>();
        root.SetActive(true);
    }

    static bool StartIsOver()
    {
        var gm = GameSetting.gameManager;
        return gm != null && gm.isInitState == "over" && gm.uiManager != null && gm.uiManager.initState == "over";
    }

    static void Quit()
    {
        // Unity tells every behaviour that the application quits.
        foreach (var go in EngineHost.RootObjects.ToList())
            go.BroadcastMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        PlayerPrefs.Save();
    }

    static void Command(string line, TextWriter output)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "frames":
                int n = int.Parse(rest);
                for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.RunFrame();
                break;
            case "click":
            case "press":
            case "release":
            {
                GameObject go = Lookup(rest, output);
                if (go == null) return;
                // A user touches only what is shown: active, with its collider (where it has one) enabled.
                // A finger held down is let go wherever it is; the tap of the release reaches only what is shown.
                bool shown = go.activeInHierarchy && !go.GetComponents<Collider>().Any(c => !c.enabled);
                if (!shown) output.WriteLine("not shown: " + rest);
                if (!shown && parts[0] != "release") return;
                if (parts[0] == "click") EngineHost.PointerOver(go);
                else if (parts[0] == "press") EngineHost.PointerDown(go);
                else EngineHost.PointerUp();
                if (parts[0] != "release") go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                if (parts[0] != "press")
                {
                    go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    if (shown) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                EngineHost.RunFrame();
                break;
            }
            case "type":
            {
                // Paths hold spaces ("UI Root"): the path is the longest start of the line that names an object.
                int cut = rest.Length;
                while (cut > 0 && Lookup(rest.Substring(0, cut), null) == null) cut = rest.LastIndexOf(' ', cut - 1);
                string path = cut <= 0 ? rest : rest.Substring(0, cut);
                string text = cut <= 0 || cut >= rest.Length ? "" : rest.Substring(cut + 1);
                GameObject go = Lookup(path, output);
                if (go == null) return;
                UIInput field = Has<UIInput>(go);
                UISlider slider = Has<UISlider>(go);
                if (field != null) field.value = text;
                else if (slider != null) slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                else if (Has<UILabel>(go) != null) Has<UILabel>(go).text = text;
                else output.WriteLine("no input, slider or label at " + path);
                break;
            }
            case "show":
                if (rest.Length == 0)
                    foreach (var go in EngineHost.RootObjects) Print(go.transform, 0, output);
                else
                {
                    GameObject go = Lookup(rest, output);
                    if (go != null) Print(go.transform, 0, output);
                }
                break;
            case "key":
                EngineHost.HoldKey(rest);
                EngineHost.RunFrame();
                break;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
    }

    /// <summary>Finds an object by its path from a root ("UI Root/UIManager/..."), making nothing.</summary>
    static GameObject Lookup(string path, TextWriter output)
    {
        string[] names = path.Split('/');
        Transform t = EngineHost.RootObjects.Where(g => g.name == names[0]).Select(g => g.transform).FirstOrDefault();
        for (int i = 1; t != null && i < names.Length; i++)
        {
            Transform next = null;
            for (int c = 0; c < t.childCount && next == null; c++)
                if (t.GetChild(c).name == names[i]) next = t.GetChild(c);
            t = next;
        }
        if (t == null) output?.WriteLine("no object at " + path);
        return t == null ? null : t.gameObject;
    }

    // What the object holds, without the placeholder's habit of adding what is asked for.
    static T Has<T>(GameObject go) where T : Component => go.GetComponents<T>().FirstOrDefault();

    static void Print(Transform t, int depth, TextWriter output)
    {
        var go = t.gameObject;
        string text = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " (inactive)");
        UILabel label = Has<UILabel>(go);
        if (label != null && !string.IsNullOrEmpty(label.text)) text += " \"" + label.text.Replace("\n", "\\n") + "\"";
        UISprite sprite = Has<UISprite>(go);
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) text += " [" + sprite.spriteName + "]";
        UISlider slider = Has<UISlider>(go);
        if (slider != null) text += " <" + slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ">";
        UIWidget widget = Has<UIWidget>(go);
        if (widget != null && widget.alpha == 0f) text += " (clear)";
        MineBotAI bot = Has<MineBotAI>(go);
        if (bot != null && bot.heroProfile != null)
            text += " {hero " + bot.heroProfile.heroID + " lv" + bot.heroProfile.level + " " + bot.heroFsmState + "}";
        output.WriteLine(text);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, output);
    }
}
