// The host's part, done in the engine by its scene files and player: builds the scenes that the
// scripts look up by name, plays the frames, and turns typed lines into key presses and clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Seconds of game time per frame. A typed number of seconds is played as frames of this
    /// length, so "1.5" gives Math.Round(1.5 / 0.05) = 30 frames.
    /// </summary>
    const float Step = 0.05f;

    // The seven shapes: x, y offsets of their four blocks, each within two cells of the first.
    static readonly int[][] shapes =
    {
        new[] { -1, 0, 0, 0, 1, 0, 2, 0 },   // I
        new[] { -1, 1, -1, 0, 0, 0, 1, 0 },  // J
        new[] { -1, 0, 0, 0, 1, 0, 1, 1 },   // L
        new[] { 0, 0, 1, 0, 0, 1, 1, 1 },    // O
        new[] { -1, 0, 0, 0, 0, 1, 1, 1 },   // S
        new[] { -1, 0, 0, 0, 1, 0, 0, 1 },   // T
        new[] { -1, 1, 0, 1, 0, 0, 1, 0 },   // Z
    };

    // The scenes in build order: MainGame is index 0.
    static Host()
    {
        // The static constructor runs before Host is first used, so every builder is registered
        // before Main, Open or a test asks SceneManager for a scene.
        SceneManager.AddScene("MainGame", BuildMainGame);
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Settings", BuildSettings);
        SceneManager.AddScene("HighScore", BuildHighScore);
    }

    public static void Main()
    {
        Open("Menu");
        Console.WriteLine(Screen());
        string line;
        // The loop ends when input runs out, or once Application.Quit has set hasQuit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Do(line.Trim());
            Console.WriteLine(Screen());
        }
    }

    public static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        // An empty line matches no number, key, edit or button, so it only plays the two frames.
        // The first builds the queued scene and runs its Start and Update, and the second runs a
        // further Update.
        Do("");
    }

    // One typed command, then two frames: one that takes it and one that plays what it started.
    public static void Do(string line)
    {
        int eq = line.IndexOf('=');
        // A number is read first, with a dot as decimal sign whatever the machine's culture, and
        // means seconds to play. It returns before the two frames below, and zero or a negative
        // value plays none.
        if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++)
            {
                Engine.Frame(Step);
            }
            return;
        }
        // Key names must match KeyCode names exactly, case included, such as Escape or R. The key
        // counts as down only during the next frame.
        if (Enum.TryParse(line, out KeyCode key))
        {
            Input.Press(key);
        }
        else if (eq > 0)
        {
            // Only a line with text before its "=" is an edit, so "=x" falls through to the button
            // lookup.
            Edit(line.Substring(0, eq), line.Substring(eq + 1));
        }
        else
        {
            // Buttons on inactive objects are not found, and a name that matches none does nothing
            // but still plays the frames.
            Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == line)?.onClick.Invoke();
        }
        // A scene loaded by a click is only queued during the first frame; the second builds it at
        // its start and runs it.
        Engine.Frame(Step);
        Engine.Frame(Step);
    }

    // Types text into an InputField and ends the edit, or picks a Dropdown option by name or index.
    static void Edit(string name, string text)
    {
        InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name);
        // A locked field ignores the edit. The end-edit listeners may replace field.text, as the
        // Settings test shows when 500 becomes 100.
        if (field != null && field.interactable)
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        }
        // Both lookups run, so a name shared by a field and a dropdown sets both.
        Dropdown dropdown = Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.name == name);
        // A number picks by index, and anything else by option name: "Hard" gives 2 in Settings.
        // An unknown name gives -1 and is skipped, and the Dropdown setter keeps an index past the
        // options in range.
        if (dropdown != null && (int.TryParse(text, out int option) || (option = dropdown.options.IndexOf(text)) >= 0))
        {
            dropdown.value = option;
        }
    }

    // What the screen shows: texts, fields, buttons and, in MainGame, the field and the preview.
    public static string Screen()
    {
        // Only objects active in the hierarchy are listed, so the game over message and the pause
        // buttons appear only once activated. Texts print with their full path, such as
        // "Canvas/Timer: 00:05".
        var screen = new StringBuilder().AppendLine("== " + SceneManager.activeScene);
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine(Path(t.transform) + ": " + t.text);
        }
        foreach (InputField f in Object.FindObjectsOfType<InputField>())
        {
            screen.AppendLine(f.name + ": " + f.text + (f.interactable ? "" : " (locked)"));
        }
        foreach (Dropdown d in Object.FindObjectsOfType<Dropdown>())
        {
            screen.AppendLine(d.name + ": " + d.options[d.value]);
        }
        screen.AppendLine(string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => "[" + b.name + "]")));
        if (SceneManager.activeScene == "MainGame")
        {
            // Every active object named Block counts, whatever its parent. Its world position,
            // passed through Grid.RoundVector2, becomes an integer cell.
            var blocks = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Block")
                .Select(t => Grid.RoundVector2(t.position)).Select(v => ((int)v.x, (int)v.y)).ToHashSet();
            // Rows run from Grid.h - 1 down to 0, so the top row prints first. Column Grid.w
            // prints as a '|' divider, and the five columns after it show cells to the right of
            // the field. Cells outside these ranges are not drawn.
            for (int y = Grid.h - 1; y >= 0; y--)
            {
                for (int x = 0; x < Grid.w + 6; x++)
                {
                    screen.Append(x == Grid.w ? '|' : blocks.Contains((x, y)) ? '#' : '.');
                }
                screen.AppendLine();
            }
        }
        return screen.ToString();
    }

    static string Path(Transform t)
    {
        return (t.parent is null ? "" : Path(t.parent) + "/") + t.name;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // The parent is set before the position, so x and y are relative to the parent, or are
        // world coordinates when there is none.
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    // Every button reacts through ButtonResponse, by its name.
    static void MakeButton(string name, Transform parent)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        button.AddComponent<ButtonResponse>();
    }

    // Sets a [SerializeField] field, as the engine's scene loader does.
    static void SetField(object target, string field, object value)
    {
        // Only instance fields that are not public are found. An unknown name gives a null
        // FieldInfo and a NullReferenceException here.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildMenu()
    {
        Transform canvas = Make("Canvas").transform;
        foreach (string name in new[] { "GameStart", "Settings", "HighScore", "Quit" })
        {
            MakeButton(name, canvas);
        }
    }

    static void BuildMainGame()
    {
        GameObject canvas = Make("Canvas");
        GUIManager gui = canvas.AddComponent<GUIManager>();
        Make<Text>("Timer", canvas.transform);
        Make<Text>("Score", canvas.transform);
        GameObject gameOver = Make("GameOver", canvas.transform);
        Make<Text>("Message", gameOver.transform).text = "Game over: R restarts, Escape goes to the menu";
        // Both panels start inactive, so Screen and all lookups skip them until something
        // activates the objects handed to GUIManager below.
        gameOver.SetActive(false);
        GameObject pause = Make("Pause", canvas.transform);
        MakeButton("Continue", pause.transform);
        MakeButton("BackToMenu", pause.transform);
        pause.SetActive(false);
        SetField(gui, "gameOverUI", gameOver);
        SetField(gui, "pauseUI", pause);

        // The shapes wait under an inactive parent, so that only their clones play.
        Transform prefabs = Make("Shapes").transform;
        prefabs.gameObject.SetActive(false);
        // The spawn point is (4, 17) in world cells, and Next, placed 9 to its right, is at (13,
        // 17).
        GameObject spawner = Make("Spawner", null, 4, 17);
        Make("Next", spawner.transform, 9, 0);
        // Each offset array becomes a Shape holding four Block children, in the order of shapes.
        // The T row, for example, gives blocks at (-1,0), (0,0), (1,0) and (0,1).
        spawner.AddComponent<Spawner>().groups = shapes.Select(cells =>
        {
            GameObject shape = Make("Shape", prefabs);
            shape.AddComponent<Groups>();
            for (int i = 0; i < cells.Length; i += 2)
            {
                Make("Block", shape.transform, cells[i], cells[i + 1]);
            }
            return shape;
        }).ToArray();
    }

    static void BuildSettings()
    {
        Transform canvas = Make("Canvas").transform;
        Settings settings = Make<Settings>("Settings", canvas);
        SetField(settings, "initialSpeed", Make<InputField>("InitialSpeed", canvas));
        SetField(settings, "speedIncrease", Make<InputField>("SpeedIncrease", canvas));
        Dropdown difficulty = Make<Dropdown>("Difficulty", canvas);
        // Option indexes follow this order, Easy 0 to Custom 4, so "Difficulty=3" picks Paradise.
        difficulty.options.AddRange(new[] { "Easy", "Normal", "Hard", "Paradise", "Custom" });
        SetField(settings, "dropdown", difficulty);
        MakeButton("Reset", canvas);
        MakeButton("BackToMenu", canvas);
    }

    static void BuildHighScore()
    {
        Transform canvas = Make("Canvas").transform;
        GameObject table = Make("HighScore", canvas);
        // Each column holds five Texts named "0" to "4", read by path as
        // "Canvas/HighScore/Scores/0".
        foreach (string column in new[] { "Scores", "TimeUsage", "Difficulty" })
        {
            Transform parent = Make(column, table.transform).transform;
            for (int i = 0; i < 5; i++)
            {
                Make<Text>(i.ToString(), parent);
            }
        }
        table.AddComponent<HighScore>();
        MakeButton("BackToMenu", canvas);
    }
}
