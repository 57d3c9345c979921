// The start of the program, in Unity's place. The game's first scene holds the UI root with its
// camera, the scene camera, and one object, "EntryGuide", carrying the EntryGuide component,
// whose Start begins the game; the game's controls (sound, effects, actions, skills, heads) are
// the login scene's, which stands once the game's tables are loaded, before GameEntry.Run. This
// makes those objects from their prefabs under Assets/Resources/Start and runs frames until the
// game quits or the frame count given on the command line runs out (none or 0: no limit).
// Application.dataPath is the repository's Assets/ folder.
// The player's touches and the screen are lines on the standard input and output: one command a
// line (click, type, drag, show, wait, quit; Commands says how), carried out between two frames.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    static int Main(string[] args)
    {
        int frames = 0;
        if (args.Length > 0 && !int.TryParse(args[0], out frames))
        {
            Console.Error.WriteLine("usage: Host [frames]");
            return 2;
        }
        EngineLoop.Init(null, null);
        FirstScene();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Commands.Lines.Enqueue(line);
            }
        }) { IsBackground = true }.Start();
        EngineLoop.Run(frames, true, Commands.Next);
        return 0;
    }

    /// <summary>
    /// Makes the first scene's objects; the game starts with the next frame.
    /// </summary>
    public static void FirstScene()
    {
        foreach (string name in new[] { "UIRoot", "CameraMain" })
        {
            UnityEngine.Object.Instantiate(Resources.Load("Start/" + name)).name = name;
        }
        new GameObject("EntryGuide").AddComponent<EntryGuide>();
        new GameObject("LoginScene").AddComponent<LoginScene>();
    }
}

/// <summary>
/// Makes the login scene's objects as the last of GameEntry's loading steps, so they stand when
/// GameEntry.Run makes the game's "Game" object and shows the login screen.
/// </summary>
class LoginScene : MonoBehaviour
{
    void Update()
    {
        GameObject entry = GameObject.Find("GameEntry");
        if (entry == null || !TimerManager.IsHaveTimer("UtilsLoader"))
        {
            return;
        }
        // GameEntry keeps its loader to itself: the scene's load is one more step of it
        var steps = (UtilsLoader)typeof(GameEntry).GetField("utilsLoader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(entry.GetComponent<GameEntry>());
        steps.AddCall("LoginScene", done =>
        {
            UnityEngine.Object.Instantiate(Resources.Load("Start/GameControl")).name = "GameControl";
            done();
        });
        Destroy(gameObject);
    }
}

/// <summary>
/// The commands typed on the host's input, carried out one at a time between two frames:
/// click PATH, type PATH TEXT, drag PATH DX DY, show [PATH], wait N, quit. PATH is as
/// GameObject.Find takes it, in quotes when it holds a space, and a name in it may end in [N]:
/// the Nth active child of that name; a path that names no active object is told and changes
/// nothing. wait N lets N frames run before the next command, as screens take frames to open; a
/// drag holds its touch for DragFrames frames, moving a step each, before the next command.
/// </summary>
static class Commands
{
    public static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

    /// <summary>The frames a drag holds its touch: a finger's move of one second.</summary>
    const int DragFrames = 30;

    static int waiting;
    static GameObject dragged;
    static Vector2 dragStep;
    static int dragFrames;

    public static void Next()
    {
        string command;
        if (waiting > 0)
        {
            waiting--;
            return;
        }
        // a touch's handler that throws is logged, and the frames go on, as in Unity
        try
        {
            if (dragged != null)
            {
                Hold();
                return;
            }
            if (!Lines.TryDequeue(out command))
            {
                return;
            }
            string[] words = Words(command);
            string path = words.Length > 1 && words[0] != "wait" ? words[1] : null;
            GameObject go = path != null ? Find(path) : null;
            if (path != null && go == null)
            {
                Console.WriteLine("no active object at " + path);
                return;
            }
            Run(command, words, path, go);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>The command, the path (in quotes when it holds a space) and the rest of the line.</summary>
    static string[] Words(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            return words;
        }
        string rest = words[1].TrimStart();
        bool quoted = rest.StartsWith("\"");
        int end = quoted ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
        if (end < 0)
        {
            return new[] { words[0], quoted ? rest.Substring(1) : rest };
        }
        string path = quoted ? rest.Substring(1, end - 1) : rest.Substring(0, end);
        string after = rest.Substring(end + 1).TrimStart();
        return after.Length > 0 ? new[] { words[0], path, after } : new[] { words[0], path };
    }

    /// <summary>
    /// The active object at path: the part before the first name with [N] as GameObject.Find takes
    /// it, then from there each name's Nth active child of that name (without [N]: the first).
    /// </summary>
    static GameObject Find(string path)
    {
        int bracket = path.IndexOf('[');
        int slash = bracket < 0 ? -1 : path.LastIndexOf('/', bracket);
        if (slash <= 0)
        {
            return GameObject.Find(path);
        }
        GameObject go = GameObject.Find(path.Substring(0, slash));
        foreach (string name in path.Substring(slash + 1).Split('/'))
        {
            if (go == null)
            {
                return null;
            }
            int open = name.EndsWith("]") ? name.LastIndexOf('[') : -1;
            int n;
            if (open < 0 || !int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n))
            {
                open = name.Length;
                n = 1;
            }
            Transform parent = go.transform;
            go = null;
            for (int i = 0; i < parent.childCount && go == null; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.gameObject.activeSelf && child.name == name.Substring(0, open) && --n == 0)
                {
                    go = child.gameObject;
                }
            }
        }
        return go;
    }

    /// <summary>A drag's next frame: its touch moves a step, and after the last it lets go.</summary>
    static void Hold()
    {
        GameObject go = dragged;
        if (--dragFrames > 0 && UICamera.Drag(go, dragStep))
        {
            return;
        }
        dragged = null;
        UICamera.Press(go, false);
    }

    static void Run(string command, string[] words, string path, GameObject go)
    {
        switch (words.Length > 0 ? words[0] : "")
        {
            case "":
                break;
            case "click":
                if (go == null || !UICamera.Click(go))
                {
                    Console.WriteLine("nothing to touch: " + command);
                }
                break;
            case "type":
                UIInput input = go != null ? go.GetComponent<UIInput>() : null;
                if (input == null)
                {
                    Console.WriteLine("no input at " + path);
                    break;
                }
                // a finger selects the input, types and leaves it
                UICamera.selectedObject = go;
                input.value = words.Length > 2 ? words[2] : "";
                UICamera.selectedObject = null;
                break;
            case "drag":
                string[] delta = words.Length > 2 ? words[2].Split(' ') : new string[0];
                float dx = 0f, dy = 0f;
                if (go == null || delta.Length != 2 || !float.TryParse(delta[0], out dx) || !float.TryParse(delta[1], out dy)
                    || !UICamera.Drag(go, new Vector2(dx, dy) / DragFrames))
                {
                    Console.WriteLine("no drag: " + command);
                    break;
                }
                dragged = go;
                dragStep = new Vector2(dx, dy) / DragFrames;
                dragFrames = DragFrames;
                break;
            case "show":
                var text = new StringBuilder();
                if (go != null)
                {
                    Show(go.transform, path, text);
                }
                else
                {
                    // every shown screen: the active children of the UI root's cameras
                    foreach (Transform camera in GameObject.Find("/UIRoot").transform)
                    {
                        foreach (Transform screen in camera)
                        {
                            if (screen.gameObject.activeInHierarchy)
                            {
                                Show(screen, screen.name, text);
                            }
                        }
                    }
                }
                Console.Write(text);
                break;
            case "wait":
                if (words.Length != 2 || !int.TryParse(words[1], out waiting))
                {
                    Console.WriteLine("wait takes a number of frames: " + command);
                }
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + command + " (click, type, drag, show, wait, quit)");
                break;
        }
    }

    /// <summary>A line for the object at path and each active object under it: the path and what
    /// its widgets show.</summary>
    static void Show(Transform t, string path, StringBuilder text)
    {
        text.Append(path);
        foreach (Component c in t.GetComponents<Component>())
        {
            string shown = c is UILabel label ? label.text
                : c is UISprite sprite ? sprite.spriteName
                : c is UITexture texture ? (texture.mainTexture != null ? texture.mainTexture.name : "")
                : c is UIInput input ? input.value
                : c is UIToggle toggle ? toggle.value.ToString()
                : c is UIProgressBar bar ? bar.value.ToString("0.##")
                : null;
            if (shown != null)
            {
                text.Append("  ").Append(c.GetType().Name).Append(" \"").Append(shown.Replace("\n", "\\n")).Append('"');
            }
        }
        text.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                // the Nth active child of a name is NAME[N], as Find takes it
                int n = 1;
                for (int j = 0; j < i; j++)
                {
                    if (t.GetChild(j).gameObject.activeSelf && t.GetChild(j).name == child.name)
                    {
                        n++;
                    }
                }
                Show(child, path + "/" + child.name + (n > 1 ? "[" + n + "]" : ""), text);
            }
        }
    }
}
