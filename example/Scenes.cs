// The host's part: builds in code the scenes that a Unity player would load, with the objects, names,
// tags and fields that the game's scripts look up. Art is left blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static readonly string[] buttons = { "LeftButton", "RightButton", "UpButton", "DownButton", "CruzeButton" };

    // Holds an on-screen button down, or lets it go, as a touch does: its colour reads as pressed.
    public static void Press(string button, bool down)
    {
        Transform b = GameObject.Find("GameManager").transform.FindChild("Canvas/GameplayMenuPanel/" + button);
        ColorBlock colors = b.GetComponent<Button>().colors;
        b.GetComponent<CanvasRenderer>().SetColor(down ? colors.pressedColor * colors.colorMultiplier : Color.white);
    }

    // Scene 0 is the title, 1..n the maps in order, n+1 the game end.
    public static void Register(IList<string[]> maps)
    {
        SceneManager.builders.Add(Title);
        foreach (string[] map in maps) { SceneManager.builders.Add(() => Level(map)); }
        SceneManager.builders.Add(End);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static Transform Label(string name, Transform parent)
    {
        Transform label = Make(name, parent).transform;
        label.gameObject.AddComponent<Text>();
        Make("front", label).AddComponent<Text>();
        return label;
    }

    static void Title()
    {
        Console.WriteLine("scene 0 loaded: title");
        GameObject music = Make("music");
        music.AddComponent<AudioSource>();
        GameObject title = Make("GameStart");
        title.AddComponent<GameStart>().music = music.transform;
        title.AddComponent<AudioSource>();
        title.AddComponent<AudioSource>();
        title.AddComponent<AdsManager>().debug = true;
    }

    static void End()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex + " loaded: game end");
        GameObject end = Make("GameEnd");
        GameEnd game = end.AddComponent<GameEnd>();
        game.hi_scoreTextLabel = Label("hi_score", end.transform);
        game.new_hi_scoreTextLabel = Label("new_hi_score", end.transform);
    }

    // A mesh whose children are the animations, each with its frames name1..nameN.
    static void Mesh(Transform owner, params (string name, int frames)[] anims)
    {
        GameObject mesh = Make("mesh", owner);
        mesh.AddComponent<SpriteAnim>();
        mesh.AddComponent<AnimEvent>().receiver = owner;
        foreach ((string name, int frames) in anims)
        {
            Transform anim = Make(name, mesh.transform).transform;
            for (int i = 1; i <= frames; i++) { Make(name + i, anim); }
        }
    }

    // Line r of the map is grid row r, character c is column c, at x = c - 20, y = 10 - r.
    static void Level(string[] map)
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex + " loaded: level");
        GameObject blocks = Make("BlocksManager");
        BlocksManager manager = blocks.AddComponent<BlocksManager>();
        var holders = new Dictionary<char, (Transform holder, string name)>();
        foreach ((char c, string holder, string name) in new[] { ('#', "brick_blocks", "brick"), ('@', "solid_brick_blocks", "brick_solid"), ('H', "stair_blocks", "stair"), ('-', "barre_blocks", "barre") })
        {
            holders[c] = (Make(holder, blocks.transform).transform, name);
        }
        Transform prefabs = Make("prefabs", blocks.transform).transform;
        prefabs.gameObject.SetActive(false);
        manager.brick_anim_out_prefab = Prefab("brick_dig", prefabs);
        manager.brick_anim_in_prefab = Prefab("brick_refill", prefabs);

        GameObject gm = Make("GameManager");
        GameManager game = gm.AddComponent<GameManager>();
        gm.AddComponent<AdsManager>().debug = true;
        Transform canvas = Make("Canvas", gm.transform).transform;
        game.gameplayPanel = Make("GameplayMenuPanel", canvas).transform;
        game.pausePanel = Make("PausePanel", canvas).transform;
        game.levelCompletePanel = Make("LevelCompletePanel", canvas).transform;
        game.connexionPanel = Make("ConnexionPanel", canvas).transform;
        game.scoreTextLabel = Label("score", game.gameplayPanel);
        game.scoreAddTextLabel = Label("score_add", game.gameplayPanel);
        game.hi_scoreTextLabel = Label("hi_score", game.gameplayPanel);
        game.bonus_scoreTextLabel = Label("bonus", game.gameplayPanel);
        game.levelTextLabel = Label("level", game.gameplayPanel);
        game.piecesTextLabel = Label("pieces", game.gameplayPanel);
        game.time_bonus_scoreTextLabel = Label("time_bonus", game.levelCompletePanel);
        foreach (string button in buttons)
        {
            GameObject b = Make(button, game.gameplayPanel);
            b.AddComponent<Button>();
            b.AddComponent<CanvasRenderer>();
        }

        GameObject player = Make("block_player");
        player.tag = "Player";
        player.AddComponent<PlayerController>().use_keyboard = true;
        for (int i = 0; i < 9; i++) { player.AddComponent<AudioSource>(); }
        Mesh(player.transform, ("stand", 1), ("walk", 4), ("fall", 4), ("grimp", 4), ("barre", 2), ("dig", 6), ("win", 4), ("dead", 2));

        Transform golds = Make("Golds").transform;
        Transform enemies = Make("Enemies").transform;
        for (int r = 0; r < map.Length; r++)
        {
            for (int c = 0; c < map[r].Length; c++)
            {
                char ch = map[r][c];
                float x = c - 20, y = 10 - r;
                if (holders.TryGetValue(ch, out var h)) { Make(h.name, h.holder, x, y); }
                else if (ch == 'P') { player.transform.position = new Vector3(x, y, 0); }
                else if (ch == '$') { Make("gold", golds, x, y).AddComponent<DropWater>(); }
                else if (ch == '*') { Make("bonus", null, x, y).AddComponent<DropWater>().bonus = 10; }
                else if (ch == 'E')
                {
                    GameObject enemy = Make("enemy", enemies, x, y);
                    enemy.AddComponent<EnemyController>();
                    Mesh(enemy.transform, ("stand", 1), ("walk", 4), ("fall", 4), ("grimp", 4), ("barre", 2), ("catch", 2));
                }
            }
        }

        GameObject camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 0, -100);
        camera.AddComponent<CameraController>();
        GameObject background = Make("background");
        background.AddComponent<Renderer>();
        background.AddComponent<ScrollingUV>().speed = new Vector2(0.05f, 0);
    }

    static GameObject Prefab(string name, Transform parent)
    {
        GameObject prefab = Make(name, parent);
        prefab.AddComponent<Animator>();
        prefab.AddComponent<AnimEndDestroy>();
        return prefab;
    }
}
