using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Starts the example's scenes behind the copy-protection check and drives them through input.
/// </summary>
static class Play
{
    /// <summary>
    /// A level in the mode the menu would set, with the tutorial page dismissed.
    /// </summary>
    public static void Level(bool coop = true)
    {
        Host.Register();
        Settings.CoopEnabled = coop;
        Settings.MinigamesEnabled = coop;
        Host.Start(Scenes.kLevels[0]);
        Host.RunLine("p0interact");
        Host.RunLine("");
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().First();
    }

    public static Player Player(int number)
    {
        return Object.FindObjectsOfType<Player>().First(p => p.PlayerNumber == number);
    }

    /// <summary>
    /// Puts the player on the floor under the target.
    /// </summary>
    public static Player At(int number, Component target)
    {
        Player player = Player(number);
        player.transform.position = target.transform.position;
        return player;
    }

    /// <summary>
    /// A new loose item lying at (x, y).
    /// </summary>
    public static Item Drop(Item.IdType id, float x, float y = 0)
    {
        Item item = Object.Instantiate(Resources.Load<GameObject>("Items/" + id)).GetComponent<Item>();
        item.transform.position = new Vector3(x, y, 0);
        return item;
    }

    /// <summary>
    /// Puts the player at the target with a new item in hand.
    /// </summary>
    public static Player Hold(Item.IdType id, Component at, int number = 0)
    {
        Player player = At(number, at);
        player.PickUp(Drop(id, at.transform.position.x));
        Host.RunLine("x10");
        return player;
    }

    /// <summary>
    /// Presses interact for a frame, then lets the pickup run.
    /// </summary>
    public static void Interact(int number = 0)
    {
        Host.RunLine($"p{number}interact");
        Host.RunLine("x10");
    }

    /// <summary>
    /// Walks the player to the station and takes what it hands out.
    /// </summary>
    public static Item Take(Station station, int number = 0)
    {
        At(number, station);
        Interact(number);
        return Player(number).HeldItem;
    }

    public static string[] Icons()
    {
        return Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null).Select(i => i.sprite.name).ToArray();
    }

    /// <summary>
    /// What the action prints to the console.
    /// </summary>
    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
