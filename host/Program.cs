// The start of the program, in Unity's place. The game's first scene holds one object,
// "EntryGuide", carrying the EntryGuide component; its Start begins the game. This creates that
// object and runs frames until the game quits or the frame count given on the command line runs
// out (none or 0: no limit). Application.dataPath is the repository's Assets/ folder.
using System;
using UnityEngine;

static class Program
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
        new GameObject("EntryGuide").AddComponent<EntryGuide>();
        EngineLoop.Run(frames, true);
        return 0;
    }
}
