using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine loop and the game are one per process: test collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game for the job tests: the game server stand-in as the README starts it, and the program
// from its start as the host makes it, logged in as "tester" and in the game as the server's role
// "Hero". Frames run at the host's pace, so the server's answers arrive in between.
public class GameSession : IDisposable
{
    readonly Process server;
    readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The lines the server has printed and no test has read yet.</summary>
    public readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

    public GameSession()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        server = Process.Start(new ProcessStartInfo("dotnet", "run --no-build --project stubs/GameServer")
        {
            WorkingDirectory = root,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
        {
        }
        new Thread(() =>
        {
            string l;
            while ((l = server.StandardOutput.ReadLine()) != null)
            {
                ServerLines.Enqueue(l);
            }
        }) { IsBackground = true }.Start();

        EngineLoop.Init(null, data);
        Program.FirstScene();
        Require(Until(() => Shown("LoginPanel"), 3000), "the login screen opens");
        Frames(30);
        if (Shown("LoginPanel/UI/ChildNoticPanel"))
        {
            Click("LoginPanel/UI/ChildNoticPanel/CloseNotic2");
        }
        Click("LoginPanel/UI/ChildLoginPanel/SnailAccount");
        GameObject.Find("LoginPanel/UI/ChildAccountPanel/AccountInput").GetComponent<UIInput>().value = "tester";
        GameObject.Find("LoginPanel/UI/ChildAccountPanel/PasswordInput").GetComponent<UIInput>().value = "secret";
        Click("LoginPanel/UI/ChildAccountPanel/SureAccount");
        Click("LoginPanel/UI/ChildLoginPanel/EnterGame");
        Require(Until(() => Shown("ChooseRolePanel"), 600), "the role screen opens");
        Frames(100);
        Click("ChooseRolePanel/RightPanel/EnterGame");
        Require(Until(() => Shown("PlayerMainViewPanel"), 900), "the main screen opens");
        Frames(30);
    }

    static void Require(bool done, string what)
    {
        if (!done)
        {
            throw new InvalidOperationException("not reached: " + what);
        }
    }

    public void Dispose()
    {
        server.StandardInput.WriteLine("quit");
        if (!server.WaitForExit(5000))
        {
            server.Kill();
        }
        EngineLoop.Init(null, data);
        Directory.Delete(data, true);
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Frame();
            Thread.Sleep((int)(EngineLoop.FrameTime * 1000));
        }
    }

    /// <summary>Runs frames until done holds, at most the given number; whether it holds.</summary>
    public bool Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Frames(1);
        }
        return done();
    }

    public static bool Shown(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>The text of the label at path; a missing object throws, failing the test.</summary>
    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>The sprite name of the sprite at path; a missing object throws, failing the test.</summary>
    public static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<UISprite>().spriteName;
    }

    /// <summary>Whether one of the labels under the object at path reads text.</summary>
    public static bool LabelShows(string path, string text)
    {
        GameObject go = GameObject.Find(path);
        return go != null && Array.Exists(go.GetComponentsInChildren<UILabel>(), l => l.text == text);
    }

    /// <summary>The text of the label at path, or null while nothing is there.</summary>
    public static string TextOrNull(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<UILabel>().text : null;
    }

    /// <summary>A touch on the object at path, then two frames.</summary>
    public void Click(string path)
    {
        Assert.True(UICamera.Click(GameObject.Find(path)), "click " + path);
        Frames(2);
    }

    const string Menu = "PlayerMainViewPanel/CharacterUnit/tab/TabControlPanel";

    /// <summary>A touch on a button of the main screen's function menu, which a touch on the
    /// head opens first when it is closed (it slides in over 15 frames).</summary>
    public void MenuButton(string name)
    {
        if (!Shown(Menu))
        {
            Click("PlayerMainViewPanel/CharacterUnit/Icon/role/Head");
            Frames(15);
        }
        Click(Menu + "/Btn/" + name);
    }

    /// <summary>Closes the function menu when it is open, as a test leaves the main screen.</summary>
    public void CloseMenu()
    {
        if (Shown(Menu))
        {
            Click("PlayerMainViewPanel/CharacterUnit/Icon/role/Head");
            Frames(15);
        }
    }

    /// <summary>Leaves the nation war's scene for the first scene, where the player unfolds the
    /// activity buttons that the war's scene folded away (their arrow turned).</summary>
    public void LeaveWarScene()
    {
        Server("scene 1001 10 10 SceneMode=i:0 SceneFuncType=s:");
        Assert.True(Until(() => GameSceneManager.sceneID == 1001 && Shown("PlayerMainViewPanel"), 300), "back in the first scene");
        const string Pop = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/up";
        Assert.Equal(180f, GameObject.Find(Pop).transform.localEulerAngles.y, 1);
        Click(Pop);
        Assert.True(Until(() => GameObject.Find(Pop).transform.localEulerAngles.y < 1, 60), "the activity buttons unfold");
    }

    /// <summary>A line typed on the server's console (README: prop, recadd, custom, ...).</summary>
    public void Server(string command)
    {
        server.StandardInput.WriteLine(command);
    }

    /// <summary>Runs frames until the server prints a line holding text; that line, or null.</summary>
    public string ServerSaid(string text, int frames)
    {
        string found = null;
        Until(() =>
        {
            string l;
            while (found == null && ServerLines.TryDequeue(out l))
            {
                if (l.Contains(text))
                {
                    found = l;
                }
            }
            return found != null;
        }, frames);
        return found;
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameSession>
{
}
