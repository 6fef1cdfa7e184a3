// The start. It does the engine's part: builds each scene's objects by build index as the scene
// would, runs frames, passes typed commands on as the buttons' clicks and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// The scene's AddMob, made anew by each Build and handed to every script there that shows ads,
    /// so they share one object.
    /// </summary>
    static AddMob ads;

    /// <summary>
    /// With "benchmark", a count and a type it prints Benchmark's report; otherwise it shows scene
    /// 0 and runs one command per line until Application.Quit sets Engine.Quit, input ends or the
    /// line is quit.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "benchmark")
        {
            Console.WriteLine(Benchmark(int.Parse(args[1]), int.Parse(args[2])));
            return;
        }
        Console.WriteLine(Begin(0) + "\n");
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Do(line) + "\n");
        }
    }

    /// <summary>Loads scene i, runs its first frame and returns the screen.</summary>
    public static string Begin(int scene)
    {
        // Benchmark swaps in its own builder, so this puts the scenes' builder back.
        Engine.Build = Build;
        Engine.Quit = false;
        // Frame moves the clock by FrameStep times timeScale, so a value left at 0 by an earlier
        // run would hold every WaitForSeconds and timed Destroy.
        Time.timeScale = 1f;
        // LoadScene only marks the scene pending; the Frame below builds it and runs Awake, Start
        // and the first Update.
        SceneManager.LoadScene(scene);
        Engine.Frame();
        return Screen();
    }

    /// <summary>Carries out one typed command, runs one frame and returns the screen.</summary>
    public static string Do(string line)
    {
        // At most two parts, so the rest of the line stays one argument: "name big cat" types "big
        // cat".
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        // FindObjectOfType sees only active objects, so where these are missing the guarded cases
        // below fall through to the default.
        GameManagerScript game = Object.FindObjectOfType<GameManagerScript>();
        PlayerName entry = Object.FindObjectOfType<PlayerName>();
        try
        {
            switch (words[0])
            {
                case "menu" when Object.FindObjectOfType<MenuScript>() is MenuScript menu: menu.TriggerMenuScript(int.Parse(arg)); break;
                // "card 5" clicks card5; a number with no such object, or one without an Image,
                // fails the guard and is reported as no such command.
                case "card" when game != null && Find("card" + arg)?.GetComponent<Image>() is Image card: game.card_Click(card); break;
                case "deck" when game != null: game.deckCard_Click(Find("deckCard1").GetComponent<Image>()); break;
                case "pause" when game != null: game.PauseGame(); break;
                case "resume" when Object.FindObjectOfType<PauseScript>() is PauseScript pause: pause.ResumeGame(); break;
                case "continue" when game != null: game.Conitunue(); break;
                case "exit" when game != null: game.ExitGame(); break;
                case "name" when entry != null:
                    // A read-only field keeps its text, as it would refuse keys; Screen marks it
                    // locked.
                    if (!entry.displayName.readOnly) entry.displayName.text = arg;
                    break;
                case "save" when entry != null: entry.OnSaveClicked(); break;
                case "close" when entry != null: entry.OnCloseClicked(); break;
                case "back" when Object.FindObjectOfType<PlayerScoreList>() is PlayerScoreList list: list.OnBackClicked(); break;
                case "wait":
                    // The argument is game seconds at ten frames each; this loop runs all but one
                    // and the Frame after the switch the last, so "wait 2" gives 19 + 1 = 20
                    // frames and "wait 0" one.
                    for (int frame = 1; frame < double.Parse(arg) * 10; frame++) Engine.Frame();
                    break;
                // Returns before the Frame below, so an unknown command moves no time on.
                default: return "no such command in this scene: " + line;
            }
        }
        catch (FormatException)
        {
            // Thrown by int.Parse or double.Parse on the argument; no frame runs then.
            return "not a number: " + line;
        }
        Engine.Frame();
        return Screen();
    }

    /// <summary>The scene's index, then each active Text, InputField, Slider and Image by name.</summary>
    public static string Screen()
    {
        List<string> lines = new List<string> { "scene " + Engine.Scene };
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            // An object shows only the first enabled of Text, InputField, Slider and Image, in
            // that order; a slider prints as "3 of 10", an Image without a sprite as "-".
            string shown = o.GetComponent<Text>() is Text text && text.enabled ? text.text
                : o.GetComponent<InputField>() is InputField field && field.enabled ? field.text + (field.readOnly ? " (locked)" : "")
                : o.GetComponent<Slider>() is Slider slider && slider.enabled ? slider.value + " of " + slider.maxValue
                : o.GetComponent<Image>() is Image image && image.enabled ? image.sprite?.name ?? "-"
                : null;
            if (shown != null) lines.Add(o.name + ": " + shown);
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Unlike FindObjectOfType this also finds inactive objects, taking the first created.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // The tag matches the name so FindGameObjectWithTag finds the object by the same word; the
        // constructor already puts it in the scene.
        GameObject go = new GameObject(name) { tag = name };
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>A prefab: an object with a Text child of the same name, kept out of the scene.</summary>
    static GameObject Prefab(string name, params string[] texts)
    {
        GameObject prefab = new GameObject(name);
        // With no texts, DefaultIfEmpty makes one child named as the prefab; Prefab("row", "Rank",
        // "Username", "Score") gets three Text children.
        foreach (string text in texts.DefaultIfEmpty(name)) Add<Text>(text, prefab.transform);
        // Keeps the prefab and its children out of Screen, FindObjectOfType and Update; copies
        // made by Instantiate join the scene.
        Engine.Remove(prefab);
        return prefab;
    }

    /// <summary>Builds scene i as the game's scene files do: 0 menu, 1 game, 2 end of a run,
    /// 3 and 4 info pages, 5 name entry, 6 leaderboard.</summary>
    static void Build(int scene)
    {
        ads = Add<AddMob>("AddMob");
        // Scenes 0, 2, 3, 4 and any other index get the menu objects.
        switch (scene)
        {
            case 1:
                BuildGame();
                break;
            case 5:
                PlayerName entry = Add<PlayerName>("PlayerName");
                entry.InfoRequestParams = new GetPlayerCombinedInfoRequestParams();
                entry.displayName = Add<InputField>("displayName");
                entry.ProgressbarLabel = Add<Text>("ProgressbarLabel");
                entry.score = Add<Text>("score");
                break;
            case 6:
                PlayerScoreList list = Add<PlayerScoreList>("PlayerScoreList");
                list.InfoRequestParams = new GetPlayerCombinedInfoRequestParams();
                list.ads = ads;
                list.playerScoreEntryPrefab = Prefab("row", "Rank", "Username", "Score");
                break;
            default:
                MenuScript menu = Add<MenuScript>("MenuScript");
                menu.highScore = Add<Text>("highScore");
                menu.ads = ads;
                Add<ShowBanner>("ShowBanner").ads = ads;
                break;
        }
    }

    static void BuildGame()
    {
        Transform canvas = new GameObject("canvas") { tag = "canvas" }.transform;
        for (int n = 1; n <= 28; n++) Add<Image>("card" + n, canvas).gameObject.AddComponent<Animator>();
        foreach (string name in new[] { "deckCard1", "activeCard", "bonusCard", "b26", "b27", "b28" }) Add<Image>(name, canvas);

        GameManagerScript game = Add<GameManagerScript>("GameManager");
        game.ads = ads;
        game.InfoRequestParams = new GetPlayerCombinedInfoRequestParams();
        game.pauseMenu = Add<PauseScript>("pauseMenu", canvas).gameObject;
        game.pauseMenu.GetComponent<PauseScript>().pauseMenu = game.pauseMenu;
        // A child Text, so Screen shows "Paused" only while the pause menu is active.
        Add<Text>("pauseTitle", game.pauseMenu.transform).text = "Paused";
        game.scorePanel = new GameObject("scorePanel");
        game.scorePanel.transform.SetParent(canvas);
        // Fills every public Text, Slider, Sprite and still-empty GameObject field by type, named
        // after the field; pnl Texts go under scorePanel to show and hide with it, and Sprites
        // carry the field name so Screen tells which one an Image holds.
        foreach (FieldInfo field in typeof(GameManagerScript).GetFields())
        {
            if (field.FieldType == typeof(Text)) field.SetValue(game, Add<Text>(field.Name, field.Name.StartsWith("pnl") ? game.scorePanel.transform : canvas));
            if (field.FieldType == typeof(Slider)) field.SetValue(game, Add<Slider>(field.Name, canvas));
            if (field.FieldType == typeof(Sprite)) field.SetValue(game, new Sprite { name = field.Name });
            if (field.FieldType == typeof(GameObject) && field.GetValue(game) == null) field.SetValue(game, Prefab(field.Name));
        }

        AudioManager audio = Add<AudioManager>("AudioManager");
        // AudioManager's Awake runs only after Build returns, so these entries are in place when
        // each gets its AudioSource.
        audio.sounds = new[] { "BG_Sound", "Shuffle_Sound", "DCard_Sound", "CCard_Sound", "WCard_Sound", "BCard_Sound", "JCard_Sound", "Win_Sound", "Lose_Sound", "GOver_Sound" }
            .Select(name => new Sounds { name = name, clip = new AudioClip { name = name }, volume = 1f, pitch = 1f, loop = name == "BG_Sound" })
            .ToArray();
    }

    /// <summary>A scene whose one object holds Benchmark03; returns the labels it spawned.</summary>
    public static string Benchmark(int count, int type)
    {
        // The scene index is ignored; Begin restores the scenes' builder.
        Engine.Build = scene =>
        {
            TMPro.Examples.Benchmark03 benchmark = Add<TMPro.Examples.Benchmark03>("Benchmark");
            benchmark.NumberOfNPC = count;
            benchmark.SpawnType = type;
            benchmark.TheFont = new Font { name = "font", material = new Material { name = "font material" } };
        };
        SceneManager.LoadScene(0);
        // This frame loads the scene and runs Awake, Start and one Update, so whatever Benchmark03
        // spawns then is listed.
        Engine.Frame();
        List<string> lines = new List<string>();
        foreach (GameObject o in Engine.Objects)
        {
            string at = $" at {o.transform.position.x},{o.transform.position.y},{o.transform.position.z}";
            if (o.GetComponent<TextMeshPro>() is TextMeshPro pro) lines.Add($"TextMeshPro \"{pro.text}\" {Rgba(pro.color)}{at}");
            // This Renderer is the MeshRenderer that AddComponent adds for TextMesh's
            // RequireComponent.
            if (o.GetComponent<TextMesh>() is TextMesh mesh) lines.Add($"TextMesh \"{mesh.text}\" {Rgba(mesh.color)}{at} material {mesh.GetComponent<Renderer>().sharedMaterial.name}");
        }
        // Counts the label lines only, taken before this line is added.
        lines.Add(lines.Count + " labels");
        return string.Join("\n", lines);
    }

    static string Rgba(Color32 c) => $"rgba {c.r},{c.g},{c.b},{c.a}";
}
