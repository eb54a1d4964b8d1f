// The host: does what the Unity player does for a build of this game. It builds the scenes in code, runs the
// frame loop and turns typed lines into the player's hands.
// Usage: dotnet run --project example -- client | server [-port N]
using System;
using System.Globalization;
using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class host
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool server = args.Length > 0 && args[0] == "server";
        scenes.register();
        if (server) scenes.game(true);
        else scenes.menu();
        Engine.frame();
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            try { run(line); }
            catch (ArgumentException e) { Console.WriteLine(e.Message); }
        }
        while (server && !Engine.quit) Engine.frame();
    }

    // One typed line: click NAME [right] | type NAME TEXT | down|drag|up NAME X Y | hold KEY|AXIS [VALUE] |
    // release KEY|AXIS | wait SECONDS | show NAME [FIELD] | join X Y Z (another client's player) | quit
    public static void run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        float number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click": click(find(w[1]), w.Length > 2 && w[2] == "right"); break;
            case "type": find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2)); break;
            case "down": case "drag": case "up": pointer(find(w[1]), w[0], new Vector2(number(2), number(3))); break;
            case "hold": Input.set(w[1], w.Length > 2 ? number(2) : 1); break;
            case "release": Input.set(w[1], 0); break;
            case "wait": Engine.wait(number(1)); break;
            case "show": Console.WriteLine(show(find(w[1]), w.Length > 2 ? w[2] : null)); break;
            case "join": UnityEngine.Object.FindObjectOfType<NetworkManager>().spawnPlayer(false, new Vector3(number(1), number(2), number(3))).name = "otherPlayer"; break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("commands: click, type, down, drag, up, hold, release, wait, show, join, quit"); break;
        }
    }

    public static GameObject find(string name) =>
        Engine.walk(true).FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    static void click(GameObject g, bool right)
    {
        var button = g.GetComponent<Button>();
        if (button != null && button.interactable && g.activeInHierarchy) button.onClick.Invoke();
        else if (button == null && g.activeInHierarchy && g.GetComponent<EventTrigger>() is EventTrigger trigger)
            trigger.pointerClick?.Invoke(new PointerEventData { pointerClick = g, button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left });
        else Console.WriteLine(g.name + " can't be pressed");
    }

    static void pointer(GameObject g, string what, Vector2 position)
    {
        var trigger = g.GetComponent<EventTrigger>();
        if (trigger == null || !g.activeInHierarchy) return;
        var e = new PointerEventData { position = position, pointerClick = g };
        (what == "down" ? trigger.pointerDown : what == "drag" ? trigger.drag : trigger.pointerUp)?.Invoke(e);
    }

    // What a person would see of an object, or one field of its components.
    public static string show(GameObject g, string field)
    {
        if (field != null)
            foreach (var c in g.GetComponentsInChildren<Component>(true))
                if (c.GetType().GetField(field) is var f && f != null) return g.name + " " + field + ": " + f.GetValue(c);
                else if (c.GetType().GetProperty(field) is var p && p != null) return g.name + " " + field + ": " + p.GetValue(c);
        string s = g.name + ": " + (g.activeInHierarchy ? "active" : "inactive");
        string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMeshProUGUI>()?.text ?? g.GetComponent<InputField>()?.text;
        if (text != null) s += ", text \"" + text + "\"";
        if (g.GetComponent<Image>() is Image image) s += ", image " + image.sprite?.name + (image.enabled ? " shown" : " hidden") + " fill " + image.fillAmount + " colour " + image.color;
        if (g.GetComponent<Button>() is Button button) s += button.interactable ? ", can be pressed" : ", can't be pressed";
        if (!(g.transform is RectTransform)) s += ", at " + g.transform.position;
        return s;
    }
}
