using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scenes afresh for a test and runs its frames.
public static class World
{
    public static void Load(int scene, params string[][] maps)
    {
        Engine.Reset();
        Scenes.Register(maps);
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) { Engine.Step(); }
    }

    public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

    public static BlocksManager.blocksGrid Grid { get { return Get<BlocksManager>("BlocksManager").grid; } }

    public static string[] Map(params string[] lines) { return lines; }
}
