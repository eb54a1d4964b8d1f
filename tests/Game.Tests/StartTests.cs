/*
 * Tests how the program starts: as a separate server process, as a headless server scene, and as a
 * client with no saved preferences. The process test feeds commands on standard input and reads
 * everything it prints until it exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mirror;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Theory]
    [InlineData("7790", "7790")]
    [InlineData("abc", "7777")]
    public void the_server_program_listens_on_its_port_and_quits_without_players(string port, string used)
    {
        // A port that is not a number falls back to 7777, as the "abc" case shows.
        var start = new ProcessStartInfo("dotnet", "example.dll server -port " + port) { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
        using var server = Process.Start(start);
        // The first 59 s must pass with no exit. The wall status line marks that point in the
        // output, and the exit must come only in the 2 s after it.
        server.StandardInput.WriteLine("wait 59");
        server.StandardInput.WriteLine("show wall");
        server.StandardInput.WriteLine("wait 2");
        string output = server.StandardOutput.ReadToEnd();
        server.WaitForExit();
        Assert.Contains("Version:1.0", output);
        Assert.Contains("Server listening on 127.0.0.1:" + used, output);
        Assert.DoesNotContain("Exiting", output.Substring(0, output.IndexOf("wall: active")));
        Assert.Contains("Exiting due to no players", output);
    }

    [Fact]
    public void the_server_scene_runs_headless_and_strips_meshes_every_10_seconds()
    {
        Engine.reset();
        // The true argument builds the game scene in server mode.
        scenes.game(true);
        Engine.frame();
        Assert.True(NetworkServer.active);
        Assert.Equal(7777, UnityEngine.Object.FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MeshRenderer>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MeshFilter>());
        new GameObject("crate", typeof(MeshRenderer));
        // Mesh stripping runs every 10 s, so a renderer added now survives 9.9 s but is gone by
        // 10.1 s.
        Engine.wait(9.9f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MeshRenderer>());
        Engine.wait(0.2f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MeshRenderer>());
    }

    [Fact]
    public void a_fresh_client_start_shows_the_register_panel()
    {
        // Taking a temp file name and deleting the file leaves a prefs path that does not exist,
        // as on a first start.
        PlayerPrefs.file = Path.GetTempFileName();
        File.Delete(PlayerPrefs.file);
        play.menu();
        Assert.True(play.find("registerPanel").activeSelf);
        // With no player name stored, the placeholder text stays unreplaced.
        Assert.Equal("Welcome {playerName}!", play.get<UnityEngine.UI.Text>("greetingsText").text);
    }
}
