// The start of the program, in Unity's place. The game's first scene holds the UI root with its
// camera, the scene camera, and one object, "EntryGuide", carrying the EntryGuide component,
// whose Start begins the game; the game's controls (sound, effects, actions, skills, heads) are
// the login scene's, which stands once the game has made its "Game" object. This makes those
// objects from their prefabs under Assets/Resources/Start and runs frames until the game quits
// or the frame count given on the command line runs out (none or 0: no limit).
// Application.dataPath is the repository's Assets/ folder.
using System;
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
        EngineLoop.Run(frames, true);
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
