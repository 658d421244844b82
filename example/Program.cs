using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: it does the engine's part for the game's scripts. It registers the scenes, runs the
/// player loop, takes typed commands on standard input and prints the screen as text.
/// Options: --bot (the AI test bot plays), --seed N (the random seed), --log (Debug.Log lines).
/// </summary>
static class Program
{
    const string Help = "commands: down X Y, move X Y, up, click NAME, key escape, wait SECONDS, show, quit";

    static int Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Bot = args.Contains("--bot");
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        if (args.Contains("--log")) Player.Log = Player.ErrorOutput = Console.Error.WriteLine;
        Player.Output = Events.Add;
        Scenes.Register();
        Player.Start(Scenes.First);
        string line;
        while ((line = Console.ReadLine()) != null && Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            Events.Flush();
        Player.Quit();
        Events.Flush();
        return 0;
    }

    static bool Command(string[] w)
    {
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w.FirstOrDefault())
            {
                case null: break;
                case "down": Player.TouchDown(new Vector2(Number(1), Number(2))); break;
                case "move": Player.TouchMove(new Vector2(Number(1), Number(2))); break;
                case "up": Player.TouchUp(); break;
                case "key" when w.Length > 1 && w[1] == "escape": Player.Key(KeyCode.Escape); break;
                case "wait": Player.Run(Number(1)); break;
                case "show": ScreenText.Print(); break;
                case "quit": return false;
                case "click" when w.Length > 1:
                    var button = ScreenText.Pressable(w[1]);
                    if (button == null) Console.WriteLine("no " + w[1] + " on the screen");
                    else Player.Click(button);
                    break;
                default: Console.WriteLine(Help); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Help);
        }
        return true;
    }

    /// <summary>The player's lines as they come, a line repeated at once shown once with its count.</summary>
    static class Events
    {
        static string last;
        static int count;

        public static void Add(string line)
        {
            if (line == last)
            {
                count++;
                return;
            }
            Flush();
            last = line;
            count = 1;
        }

        public static void Flush()
        {
            if (last != null) Console.WriteLine(count > 1 ? last + " (x" + count + ")" : last);
            last = null;
        }
    }
}
