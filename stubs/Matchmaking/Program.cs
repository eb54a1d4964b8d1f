// Stand-in for the matchmaking web service (Project520Web): register.php, login.php, requestMatch.php and
// updateMenu.php answer POST forms on 127.0.0.1. Users and the match queue live in memory while it runs.
// Usage: dotnet run --project stubs/Matchmaking -- PORT GAME_SERVER_PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers one HTTP POST per connection on loopback from a background thread, and picks the answer
/// by the last path segment under one lock. register gives 7 for a new name and 9 for a known one,
/// and login gives 7 or 0. updateMenu gives the game server port once to each queued user and 0
/// after that.
/// </summary>
public class matchmaking
{
    HashSet<string> users = new HashSet<string>();
    HashSet<string> queue = new HashSet<string>();
    TcpListener listener;
    int gameServerPort;

    public int port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public matchmaking(int port, int gameServerPort)
    {
        this.gameServerPort = gameServerPort;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    public void stop() => listener.Stop();

    static void Main(string[] args)
    {
        var service = new matchmaking(int.Parse(args[0]), int.Parse(args[1]));
        Console.WriteLine("Matchmaking on 127.0.0.1:" + service.port + ", game server port " + args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    void serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch { return; }
            using (client)
            {
                try { handle(client.GetStream()); }
                catch (IOException) { }
            }
        }
    }

    // One request a connection: reads the request line, the headers and the form, writes the answer.
    void handle(Stream stream)
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        string target = reader.ReadLine()?.Split(' ')[1] ?? "";
        int length = 0;
        for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
        var body = new char[length];
        for (int read = 0; read < length;) read += reader.Read(body, read, length - read);
        var form = new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
        string page = target.Substring(target.LastIndexOf('/') + 1);
        byte[] answer = Encoding.UTF8.GetBytes(respond(page, form));
        var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {answer.Length}\r\nConnection: close\r\n\r\n");
        stream.Write(head);
        stream.Write(answer);
    }

    string respond(string page, Dictionary<string, string> form)
    {
        string user = form.GetValueOrDefault("username", "");
        lock (users)
        {
            switch (page)
            {
                case "register.php":
                    return users.Add(user) ? "7" : "9";
                case "login.php":
                    return users.Contains(user) ? "7" : "0";
                case "requestMatch.php":
                    if (form.GetValueOrDefault("matchType") == "1") queue.Add(user);
                    else queue.Remove(user);
                    return "7";
                case "updateMenu.php":
                    int connectedPort = gameServerPort > 0 && queue.Remove(user) ? gameServerPort : 0;
                    return "{\"connected_port\": " + connectedPort + "}";
                default:
                    return "unknown page";
            }
        }
    }
}
