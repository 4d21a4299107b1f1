using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that call the game's classes in this process share its statics, so they run one at a
/// time; each starts from fresh data and an empty progress folder.
/// </summary>
[CollectionDefinition("in game", DisableParallelization = true)]
public class InGame
{
    public static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
        Engine.Reset();
        Localizing.Init();
        Info.Init();
        Profile.Init();
        return dir;
    }
}
