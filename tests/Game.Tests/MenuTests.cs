using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu against the matchmaking stand-in, started here and reached through the HTTP proxy setting.
public class MenuTests : IDisposable
{
    matchmaking service;

    public MenuTests()
    {
        // GetTempFileName creates an empty file, and deleting it leaves no file at all.
        // PlayerPrefs then starts from an empty dictionary instead of parsing empty text, which
        // JsonSerializer rejects.
        PlayerPrefs.file = Path.GetTempFileName();
        File.Delete(PlayerPrefs.file);
        serve(7790);
        play.menu();
    }

    void serve(int gameServerPort)
    {
        // A new service starts with no users and an empty queue, so calling serve again forgets
        // every registered name. Port 0 lets the system choose a free port.
        service?.stop();
        service = new matchmaking(0, gameServerPort);
        proxyTo(service.port);
    }

    static void proxyTo(int port) => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);

    public void Dispose()
    {
        service.stop();
        File.Delete(PlayerPrefs.file);
    }

    static string text(string name) => play.get<Text>(name).text;

    // Points the proxy at a port that nothing listens on: every request fails.
    static void closeProxy()
    {
        // Binding port 0 and stopping again gives a port that has no listener on it.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        proxyTo(((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
    }

    [Fact]
    public void a_name_of_six_characters_or_more_registers()
    {
        Assert.Contains("registerBtn can't be pressed", play.run("type registerInput abcde", "wait 0.1", "click registerBtn"));
        Assert.True(play.find("registerPanel").activeSelf);
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1");
        Assert.False(play.find("registerPanel").activeSelf);
        Assert.Equal("Welcome player_one!", text("greetingsText"));
        Assert.Contains("player_one", File.ReadAllText(PlayerPrefs.file));
        play.menu();
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1");
        Assert.False(play.find("registerPanel").activeSelf);
    }

    [Fact]
    public void a_saved_name_logs_in_and_an_unknown_one_shows_the_register_panel()
    {
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1");
        play.menu();
        play.run("wait 0.1");
        Assert.False(play.find("registerPanel").activeSelf);
        Assert.Equal("Welcome player_one!", text("greetingsText"));
        // The new service knows no users, so login answers 0 and the register panel comes back.
        serve(7790);
        play.menu();
        play.run("wait 0.1");
        Assert.True(play.find("registerPanel").activeSelf);
    }

    [Fact]
    public void start_queues_for_a_match_and_cancel_leaves_the_queue()
    {
        // With game server port 0, every update answer carries connected_port 0, so the player
        // stays queued. After 65.1 s the timer shows 65 s as 1:05.
        serve(0);
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1", "click startMatchBtn", "wait 65.1");
        Assert.Equal("CANCEL", text("startMatchTxt"));
        Assert.True(play.find("matchMakingProgress").activeSelf);
        Assert.Equal("1:05", text("matchMakingTimeTxt"));
        play.run("click startMatchBtn", "wait 0.1");
        Assert.Equal("START", text("startMatchTxt"));
        Assert.False(play.find("matchMakingProgress").activeSelf);
        Assert.Equal(0, play.get<mainMenu>("mainMenu").matchMakingTimer);
    }

    [Fact]
    public void a_match_loads_the_game_scene_and_connects_to_its_port()
    {
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1", "click startMatchBtn", "wait 0.1");
        closeProxy();
        Assert.Contains("Error updating menu", play.run("wait 1"));
        proxyTo(service.port);
        string output = play.run("wait 1.5");
        Assert.Contains("Assigning port : 7790", output);
        Assert.Contains("Assigned port : 7790", output);
        var manager = UnityEngine.Object.FindObjectOfType<NetworkManager>();
        Assert.Equal("127.0.0.1", manager.networkAddress);
        Assert.Equal(7790, manager.GetComponent<IgnoranceThreaded>().CommunicationPort);
        Assert.False(play.exists("client"));
        Assert.True(play.player.isLocalPlayer);
    }

    [Fact]
    public void register_stays_on_the_panel_when_the_answer_is_not_a_number()
    {
        // Every request fails, so the stub WWW leaves its text empty and the register answer is
        // not a number.
        closeProxy();
        play.run("type registerInput player_one", "wait 0.1", "click registerBtn", "wait 0.1");
        Assert.True(play.find("registerPanel").activeSelf);
        Assert.True(play.get<Button>("registerBtn").interactable);
        Assert.True(play.get<InputField>("registerInput").interactable);
    }
}
