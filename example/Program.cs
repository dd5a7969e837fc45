// The start: plays the Unity player's part on the engine stand-in. It registers the scenes, loads the
// main menu, then reads commands from standard input and prints what a player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Thirty scene indices: 0 is the main menu, 1 the level selection and 2 to 29 the levels,
    /// which is the range Scenes.Build and LevelSelect create.
    /// </summary>
    public const int LevelCount = 30;
    /// <summary>
    /// Every swipe starts near the bottom of the 800 by 600 screen that OnScreen assumes, so a drag
    /// of 120 pixels in any direction stays on screen.
    /// </summary>
    static readonly Vector3 SwipeStart = new Vector3(400, 30);

    public static void Start()
    {
        // The sound log is cleared first so the first status lists only sounds played while the
        // main menu loads.
        AudioSource.Played.Clear();
        Host.Start(LevelCount, Scenes.Build);
        Host.Frame();
    }

    public static void Execute(string line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so a blank line
        // gives no words and prints nothing.
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A swipe with any word other than the four directions falls through to the help line.
        if (words.Length == 2 && words[0] == "swipe" && "left right up down".Split(' ').Contains(words[1])) Swipe(words[1]);
        else if (words.Length == 2 && words[0] == "click") Click(words[1]);
        else if (words.Length == 2 && words[0] == "wait") Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words.Length > 0) Console.WriteLine("commands: swipe left|right|up|down, click NAME, wait SECONDS, quit");
    }

    static void Swipe(string direction)
    {
        // Screen y grows upward, so "up" is +y; any direction that is not left, right or up
        // becomes down.
        var drag = direction == "left" ? new Vector3(-1, 0) : direction == "right" ? new Vector3(1, 0) : direction == "up" ? new Vector3(0, 1) : new Vector3(0, -1);
        // The drag is 120 pixels, three times InputSystem's default SwipeLength of 40, so it
        // always counts as a swipe.
        Press(SwipeStart, SwipeStart + drag * 120);
    }

    static void Click(string name)
    {
        // When several objects share the name, the last on-screen one found is pressed; null means
        // none is visible.
        var target = UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name && OnScreen(t));
        if (target == null)
            Console.WriteLine("no " + name + " on the screen");
        else
            Press(Camera.main.WorldToScreenPoint(target.position), Camera.main.WorldToScreenPoint(target.position));
    }

    static bool OnScreen(Transform t)
    {
        var at = Camera.main.WorldToScreenPoint(t.position);
        // Points outside 0..800 by 0..600 count as off screen, which hides pages and objects
        // parked away from the camera.
        return at.x >= 0 && at.x <= 800 && at.y >= 0 && at.y <= 600;
    }

    /// <summary>
    /// Each pointer step gets its own frame so InputSystem sees the press and the release as
    /// separate events; a click passes from equal to to, so its drag is zero and never becomes a
    /// swipe.
    /// </summary>
    static void Press(Vector3 from, Vector3 to)
    {
        Host.Pointer(from, true);
        Host.Frame();
        Host.Pointer(to, true);
        Host.Frame();
        Host.Pointer(to, false);
        Host.Frame();
    }

    public static string Status()
    {
        var s = new StringBuilder("scene " + Application.loadedLevel);
        var manager = GameManager.Instance;
        // The hero part is added only where a GameManager exists and its heroes are set.
        if (manager != null)
            foreach (var hero in new[] { manager.Detective, manager.Girl }.Where(h => h != null))
                s.AppendFormat(" | {0} floor {1} cell {2}", hero.name, hero.y, hero.x);
        var active = UnityEngine.Object.FindObjectsOfType<Transform>();
        s.Append("\nbuttons: " + string.Join(" ", active.Where(t => t.GetComponent<IButton>() != null && OnScreen(t)).Select(t => t.name)));
        s.Append("\ntexts: " + string.Join("  ", active.Select(t => t.GetComponent<TextMesh>()).Where(t => t != null && t.text != "")
            .Select(t => t.name + "=" + t.text.Replace("\n", " "))));
        // "open" names each active popup or the Credits object, followed by its active children
        // that are neither buttons nor texts.
        s.Append("\nopen: " + string.Join(" ", active.Where(t => t.name == "Credits" || t.GetComponent<MonoBehaviour>() is GameMenu or ScorePopup or LoosePopup or ComicsPopup or CharacterChoosePopup or IntroComix or TutorialTooltips)
            .Select(t => t.name + "[" + string.Join(" ", t.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.GetComponent<IButton>() == null && c.GetComponent<TextMesh>() == null).Select(c => c.name)) + "]")));
        s.Append("\nsound: " + string.Join(", ", AudioSource.Played));
        // Clearing after each report makes every status show only the sounds since the previous
        // one.
        AudioSource.Played.Clear();
        return s.ToString();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // An optional file path replaces the built-in level map before any scene is built.
        if (args.Length > 0) Scenes.Map = File.ReadAllText(args[0]);
        Game.Start();
        Console.WriteLine(Game.Status());
        string line;
        // The loop ends at end of input or on a line that reads "quit" once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Game.Execute(line);
            Console.WriteLine(Game.Status());
        }
    }
}
