using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers the scenes and prefabs, loads the first scene and runs frames from
/// typed input, one line a frame, printing after each line what the screen would show.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        Register();
        Start(args.Length > 0 ? args[0] : Scenes.kBootScene);
        Run(Console.In, Console.Out);
    }

    public static void Register()
    {
        Prefabs.Register();
        Scenes.Register();
    }

    /// <summary>
    /// Clears the engine and loads the scene, as Unity does on starting.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            RunLine(line);
            output.WriteLine(Status());
        }
    }

    /// <summary>
    /// `name=value` sets an axis, a bare name holds a button or key, `xN` first runs the line for N
    /// frames, and `#` starts a comment.
    /// </summary>
    public static void RunLine(string line)
    {
        string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        Input.Clear();
        foreach (string word in words)
        {
            Match repeat = Regex.Match(word, @"^x(\d+)$");
            string[] axis = word.Split('=');
            if (repeat.Success && word == words[0])
                frames = int.Parse(repeat.Groups[1].Value);
            else if (axis.Length == 2)
                Input.SetAxis(axis[0], float.Parse(axis[1], System.Globalization.CultureInfo.InvariantCulture));
            else
                Input.SetHeld(word, true);
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    /// <summary>
    /// The active scene, the visible texts (white ones marked *), the visible icons by sprite name,
    /// and each player's position and held item.
    /// </summary>
    public static string Status()
    {
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0)
            .Select(t => (t.color.r == 1 && t.color.g == 1 && t.color.b == 1 ? "*" : "") + "\"" + t.text + "\"");
        var icons = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null && i.color.a > 0)
            .Select(i => i.sprite.name);
        var players = UnityEngine.Object.FindObjectsOfType<Player>().OrderBy(p => p.PlayerNumber)
            .Select(p => $"p{p.PlayerNumber} {p.transform.position.xy()} {(p.HeldItem != null ? p.HeldItem.Id.ToString() : "-")}");
        return $"[{SceneManager.GetActiveScene().name}] texts: {string.Join(" ", texts)} | icons: {string.Join(" ", icons)} | {string.Join(" | ", players)}";
    }
}
