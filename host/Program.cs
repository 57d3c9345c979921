// The start of the program, in Unity's place. The game's first scene holds the UI root with its
// camera, the scene camera, and one object, "EntryGuide", carrying the EntryGuide component,
// whose Start begins the game; the game's controls (sound, effects, actions, skills, heads) are
// the login scene's, which stands once the game has made its "Game" object. This makes those
// objects from their prefabs under Assets/Resources/Start and runs frames until the game quits
// or the frame count given on the command line runs out (none or 0: no limit).
// Application.dataPath is the repository's Assets/ folder.
// The player's touches and the screen are lines on the standard input and output: one command a
// line (click, type, drag, show, wait, quit; Commands says how), carried out between two frames.
using System;
using System.Collections.Concurrent;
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
/// Makes the login scene's objects on the first frame the game's "Game" object stands.
/// </summary>
class LoginScene : MonoBehaviour
{
    void Update()
    {
        if (GameObject.Find("Game") == null)
        {
            return;
        }
        UnityEngine.Object.Instantiate(Resources.Load("Start/GameControl")).name = "GameControl";
        Destroy(gameObject);
    }
}

/// <summary>
/// The commands typed on the host's input, carried out one at a time between two frames:
/// click PATH, type PATH TEXT, drag PATH DX DY, show [PATH], wait N, quit. PATH is as
/// GameObject.Find takes it; a path that names no active object is told and changes nothing.
/// wait N lets N frames run before the next command, as screens take frames to open.
/// </summary>
static class Commands
{
    public static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

    static int waiting;

    public static void Next()
    {
        string command;
        if (waiting > 0)
        {
            waiting--;
            return;
        }
        if (!Lines.TryDequeue(out command))
        {
            return;
        }
        string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string path = words.Length > 1 && words[0] != "wait" ? words[1] : null;
        GameObject go = path != null ? GameObject.Find(path) : null;
        if (path != null && go == null)
        {
            Console.WriteLine("no active object at " + path);
            return;
        }
        // a touch's handler that throws is logged, and the frames go on, as in Unity
        try
        {
            Run(command, words, path, go);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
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
                input.value = words.Length > 2 ? words[2] : "";
                break;
            case "drag":
                string[] delta = words.Length > 2 ? words[2].Split(' ') : new string[0];
                float dx = 0f, dy = 0f;
                if (go == null || delta.Length != 2 || !float.TryParse(delta[0], out dx) || !float.TryParse(delta[1], out dy)
                    || !UICamera.Drag(go, new Vector2(dx, dy)))
                {
                    Console.WriteLine("no drag: " + command);
                    break;
                }
                UICamera.Press(go, false);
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
                Show(child, path + "/" + child.name, text);
            }
        }
    }
}
