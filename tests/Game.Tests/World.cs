using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scenes afresh for a test and runs its frames.
public static class World
{
    // A floor of bricks on solid bricks under the given rows.
    public static string[] Floor(params string[] rows)
    {
        var map = new System.Collections.Generic.List<string>(rows);
        map.Add("########################################");
        map.Add("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        return map.ToArray();
    }

    public static void Load(int scene, params string[][] maps)
    {
        Engine.Reset();
        Scenes.Register(maps);
        Go(scene);
    }

    // Loads another scene as the game does, and runs until it has started.
    public static void Go(int scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Step();
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) { Engine.Step(); }
    }

    // Turns the player to the right for a frame, then digs.
    public static void DigRight()
    {
        Input.SetAxis("Horizontal", 1);
        Engine.Step();
        Input.SetAxis("Horizontal", 0);
        Input.ReleaseKey(KeyCode.Space);
    }

    // What the action prints.
    public static string Output(System.Action action)
    {
        System.IO.TextWriter console = System.Console.Out;
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        try { action(); } finally { System.Console.SetOut(console); }
        return output.ToString().Replace("\r", "");
    }

    public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
    public static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }
    public static BlocksManager.blocksGrid Grid { get { return Get<BlocksManager>("BlocksManager").grid; } }
    public static PlayerController Player { get { return Get<PlayerController>("block_player"); } }
    public static Vector3 At { get { return Player.transform.position; } }
    public static string Anim(string owner) { return GameObject.Find(owner + "/mesh").GetComponent<SpriteAnim>().animName; }
    public static AudioSource Sound(string owner, int i) { return GameObject.Find(owner).GetComponents<AudioSource>()[i]; }
    public static string Label(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }
    public static void Send(string path, string method, object arg = null) { GameObject.Find(path).SendMessage(method, arg); }
}
