using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The login job, from the program's start as the host runs it, against the game server
// stand-in on 127.0.0.1:2001 (the address of Assets/Resources/Servers.xml): the login screen
// opens, an account is typed in and confirmed, the role screen lists the server's role "Hero",
// entering the game brings the main screen, and the client holds the role's properties.
[Collection("EngineLoop")]
public class LoginTests : IDisposable
{
    readonly Process server;

    public LoginTests()
    {
        // The stand-in as the README starts it; the solution is built before the tests run.
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        var start = new ProcessStartInfo("dotnet", "run --no-build --project stubs/GameServer")
        {
            WorkingDirectory = root,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        server = Process.Start(start);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
        {
        }
        Assert.NotNull(line);
    }

    public void Dispose()
    {
        server.StandardInput.WriteLine("quit");
        if (!server.WaitForExit(5000))
        {
            server.Kill();
        }
    }

    // Frames at the host's pace, so the server's answers arrive in between.
    static bool Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done())
            {
                return true;
            }
            EngineLoop.Frame();
            Thread.Sleep((int)(EngineLoop.FrameTime * 1000));
        }
        return done();
    }

    static bool Shown(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && go.activeInHierarchy;
    }

    static void Click(string path)
    {
        Assert.True(UICamera.Click(GameObject.Find(path)), path);
        Until(() => false, 2);
    }

    [Fact]
    public void AnAccountLogsInAndEntersTheGameAsItsRole()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-login-test-" + Guid.NewGuid().ToString("N"));
        EngineLoop.Init(null, data);
        foreach (string name in new[] { "UIRoot", "CameraMain" })
        {
            UnityEngine.Object.Instantiate(Resources.Load("Start/" + name)).name = name;
        }
        new GameObject("EntryGuide").AddComponent<EntryGuide>();
        bool gameControl = false;
        Assert.True(Until(() => Shown("LoginPanel"), 3000));

        Until(() => false, 30);
        if (Shown("LoginPanel/UI/ChildNoticPanel"))
        {
            Click("LoginPanel/UI/ChildNoticPanel/CloseNotic2");
        }
        Click("LoginPanel/UI/ChildLoginPanel/SnailAccount");
        GameObject.Find("LoginPanel/UI/ChildAccountPanel/AccountInput").GetComponent<UIInput>().value = "tester";
        GameObject.Find("LoginPanel/UI/ChildAccountPanel/PasswordInput").GetComponent<UIInput>().value = "secret";
        Click("LoginPanel/UI/ChildAccountPanel/SureAccount");
        Click("LoginPanel/UI/ChildLoginPanel/EnterGame");
        Assert.True(Until(() => Shown("ChooseRolePanel"), 600));

        Until(() => false, 100);
        Click("ChooseRolePanel/RightPanel/EnterGame");
        // The login scene's controls stand once the game has its Game object, as the host makes them.
        Assert.True(Until(() =>
        {
            if (!gameControl && GameObject.Find("Game") != null)
            {
                gameControl = true;
                UnityEngine.Object.Instantiate(Resources.Load("Start/GameControl")).name = "GameControl";
            }
            return Shown("PlayerMainViewPanel");
        }, 900));

        CRoleObject role = ObjectManager.mRole;
        Assert.NotNull(role);
        Assert.Equal("Hero", role.Name);
        Assert.Equal(30, role.mLevel);
        int accountId = 0;
        Assert.True(role.mDataObject.QueryPropInt("AccountID", ref accountId));
        Assert.Equal(10001, accountId);
        Directory.Delete(data, true);
    }
}
