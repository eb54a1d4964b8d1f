using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the example's scenes and drives them as a player would, through the host's typed lines.
static class play
{
    public static void menu()
    {
        Engine.reset();
        scenes.register();
        scenes.menu();
        Engine.frame();
    }

    // Level 1 with the client started as `client` does: the local player spawned.
    public static PlayerController game()
    {
        Engine.reset();
        scenes.register();
        scenes.game(false);
        new GameObject("client").AddComponent<client>().serverIP = "127.0.0.1";
        Engine.wait(0.1f);
        return player;
    }

    // The local player with a rifle drawn and a full mag, 30 rounds of ammo left, another player at 0.6 0 3.
    public static PlayerController armed()
    {
        game();
        run("click lootRow1", "wait 0.6", "click lootRow0", "wait 0.1", "click reloadBtn", "wait 2", "join 0.6 0 3", "wait 0.5");
        return player;
    }

    public static PlayerController player => find("Player(Clone)").GetComponent<PlayerController>();
    public static PlayerController other => find("otherPlayer").GetComponent<PlayerController>();
    public static GameObject find(string name) => host.find(name);
    public static bool exists(string name) => Engine.walk(true).Any(g => g.name == name);
    public static T get<T>(string name) => find(name).GetComponent<T>();

    // Runs typed lines; returns what the program printed.
    public static string run(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { foreach (var line in lines) host.run(line); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
