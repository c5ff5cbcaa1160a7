// The host's part: loads the scenes, runs frames of 1/60 s, feeds the input script read from standard
// input and prints what a screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    static int frames;

    public static int Main(string[] args)
    {
        var maps = new List<string[]>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--platform") { Application.platform = Enum.Parse<RuntimePlatform>(args[++i]); }
            else if (args[i] == "--prefs") { PlayerPrefs.Load(args[++i]); }
            else { maps.Add(File.ReadAllLines(args[i])); }
        }
        if (maps.Count == 0)
        {
            Console.Error.WriteLine("usage: example [--platform NAME] [--prefs FILE] MAP... < script");
            return 2;
        }
        Scenes.Register(maps);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Step(2);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) { continue; }
            switch (w[0])
            {
                case "frames": Step(int.Parse(w[1])); break;
                case "axis": Input.SetAxis(w[1], float.Parse(w[2])); break;
                case "key": Input.ReleaseKey(Enum.Parse<KeyCode>(w[1])); break;
                case "press":
                case "release": Scenes.Press(w[1], w[0] == "press"); break;
                case "send":
                    GameObject target = GameObject.Find(w[1]);
                    if (target) { target.SendMessage(w[2], w.Length > 3 ? w[3] : null); }
                    else { Console.WriteLine("no object " + w[1]); }
                    break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        return 0;
    }

    static void Step(int n)
    {
        for (int i = 0; i < n; i++, frames++) { Engine.Step(); }
    }

    static void Show()
    {
        Console.WriteLine("--- frame " + frames + ", time " + Time.time.ToString("0.00"));
        GameObject blocks = GameObject.Find("BlocksManager");
        if (blocks)
        {
            BlocksManager.blocksGrid grid = blocks.GetComponent<BlocksManager>().grid;
            char[][] rows = grid.rows.Select(r => r.blocks.Select(Cell).ToArray()).ToArray();
            foreach (DropWater d in Object.FindObjectsOfType<DropWater>()) { Mark(rows, grid, d, d.bonus == 0 ? '$' : '*'); }
            foreach (Component o in Object.FindObjectsOfType<EnemyController>().Concat<Component>(Object.FindObjectsOfType<PlayerController>()))
            {
                Mark(rows, grid, o, o is PlayerController ? 'P' : 'E');
                Console.WriteLine(o.name + " at " + o.transform.position + ", " + o.transform.FindChild("mesh").GetComponent<SpriteAnim>().animName);
            }
            foreach (char[] row in rows) { Console.WriteLine("|" + new string(row) + "|"); }
            Console.WriteLine("camera at " + GameObject.Find("Main Camera").transform.position);
            Console.WriteLine("background offset " + GameObject.Find("background").GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        }
        foreach (GameObject o in Object.FindObjectsOfType<AudioSource>().Select(a => a.gameObject).Distinct())
        {
            AudioSource[] sounds = o.GetComponents<AudioSource>();
            string playing = string.Join(" ", Enumerable.Range(0, sounds.Length).Where(i => sounds[i].isPlaying));
            if (playing != "") { Console.WriteLine("playing " + o.name + ": " + playing); }
        }
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.name != "front"))
        {
            Console.WriteLine("label " + text.name + ": " + text.text + (text.transform.FindChild("front").GetComponent<Text>().text == text.text ? "" : " (front differs)"));
        }
        foreach (string label in GUI.labels) { Console.WriteLine("gui: " + label); }
    }

    static char Cell(BlocksManager.block b)
    {
        if (b.duged) { return 'O'; }
        if (!b.obj) { return ' '; }
        if (!b.obj.activeInHierarchy) { return 'o'; }
        return b.isSolidBrickBlock() ? '@' : b.isBrickBlock() ? '#' : b.isStairBlock() ? 'H' : b.isBarreBlock() ? '-' : '?';
    }

    static void Mark(char[][] rows, BlocksManager.blocksGrid grid, Component o, char c)
    {
        BlocksManager.block b = grid.getNearestBlock(o.transform.position.x, o.transform.position.y);
        if (b != null) { rows[b.row][b.column] = c; }
    }
}
