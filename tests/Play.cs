// Test helpers: every test starts from a fresh engine with the example's scenes, and plays input
// lines through the host as a player would.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Resets the engine, loads the scene and runs its first frame.</summary>
    public static void Scene(int buildIndex)
    {
        EngineLoop.Reset();
        InControl.InputManager.ResetForHost();
        Steamworks.SteamUserStats.ResetForHost();
        Scenes.Register();
        EngineLoop.LoadSceneNow(buildIndex);
        EngineLoop.Step(Program.FrameTime);
    }

    /// <summary>Input lines as the host reads them: "W 60", "wait 30", "click Resume" ...</summary>
    public static void Input(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Run(line);
        }
    }

    public static T Get<T>(string name = null) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => name == null || c.gameObject.name == name);
    }
}
