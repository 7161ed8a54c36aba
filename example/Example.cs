using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. Loads the scene, then runs a frame for each line of standard input.
/// </summary>
public static class Example
{
    public static void Main(string[] args)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        GameScene.Load(args.Length > 0 ? args[0] : "Speler");
        var hud = GameObject.Find("Announcement").GetComponent<Text>();
        string shown = "";
        // The first frame runs before any input, as the loaded scene's does.
        int frames = 1;
        string line;
        do
        {
            for (; frames > 0 && !quit; frames--)
            {
                Host.Frame(GameScene.FrameTime);
                if (hud.text != shown && hud.text != "")
                    Console.WriteLine("Announcement: " + hud.text);
                shown = hud.text;
            }
        }
        while (!quit && (line = Console.ReadLine()) != null && (frames = Apply(line)) > 0);
        if (quit)
            Console.WriteLine("Quit");
        var player = TTStayinAlive.LocalPlayerInstance;
        Console.WriteLine("Position: " + player.transform.position);
        Console.WriteLine("Mode: " + player.GetComponent<PlayerGTA>().GetPlayerMode());
        Console.WriteLine("Drunkenness: " + TTDrunk.HowDrunk().ToString("F2", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Feeds one line of input to the host and returns how many frames it runs for.
    /// </summary>
    static int Apply(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 2 && words[0] == "type")
        {
            Named(words[1]).GetComponent<Text>().text = string.Join(" ", words.Skip(2));
            return 1;
        }
        if (words.Length > 2 && words[0] == "call")
        {
            Named(words[1]).SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null);
            return 1;
        }
        int frames = 1;
        foreach (var word in words)
        {
            var axis = word.Split('=');
            if (word.StartsWith("*"))
                frames = int.Parse(word.Substring(1));
            else if (word.StartsWith("+") || word.StartsWith("-") && axis.Length == 1)
                Host.HoldButton(word.Substring(1), word[0] == '+');
            else if (axis.Length == 2)
                Host.SetAxis(axis[0].Replace('_', ' '), float.Parse(axis[1], CultureInfo.InvariantCulture));
            else if (word.Length == 1 && char.IsDigit(word[0]))
                Host.PressKey(KeyCode.Alpha0 + (word[0] - '0'));
            else
                Host.PressKey(Enum.Parse<KeyCode>(word));
        }
        return frames;
    }

    // A number, a pointer at x,y with an optional scroll, an object's transform (name.transform), an object, or a text.
    static object Argument(string word)
    {
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            return number;
        if (word.Contains(','))
        {
            var xys = word.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new PointerEventData { position = new Vector2(xys[0], xys[1]), scrollDelta = new Vector2(0, xys.Length > 2 ? xys[2] : 0) };
        }
        if (word.EndsWith(".transform"))
            return Named(word.Substring(0, word.Length - 10)).transform;
        return Named(word) ?? (object)word;
    }

    // Inactive objects too, such as prefabs.
    public static GameObject Named(string name)
    {
        return Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name);
    }
}
