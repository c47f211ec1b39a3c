// The start: plays the engine's part for the game. It builds the scenes, runs the frames, turns
// the commands read on standard input into touches and button presses, and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Every member is static and works on the engine's global state, so Launch has to run before
/// Command, Screen or Quit; Main calls them in that order, and each Command runs frames before it
/// reads the screen back.
/// </summary>
public static class Host
{
    /// <summary>Simulated seconds run after each command.</summary>
    public const float StepSeconds = 3;

    /// <summary>Starts the game as a fresh process would: the first scene, then its first frames.</summary>
    public static void Launch(string dataPath, string savePath)
    {
        // Both resets come before the paths and scenes are set, so the settings made below are the
        // ones the first scene sees.
        Engine.Reset();
        ChartboostSDK.Chartboost.Reset();
        // The paths are set before any scene opens, since scripts that run in the first frames may
        // read them.
        Application.dataPath = dataPath;
        Application.persistentDataPath = savePath;
        // Install assigns Engine.Scenes, the lookup from scene name to builder, so it has to come
        // before the first OpenScene.
        Scenes.Install();
        Engine.OpenScene("DummyStart");
        // Running the first frames here lets the start scene begin before Main prints its first
        // screen.
        Run(StepSeconds);
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds divided by the frame time, rounded to the nearest integer
        // (midpoint to even). With a frame time of 0.02 s, 3 seconds gives 150 frames. Zero or
        // negative seconds runs no frames.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++) Engine.Frame();
    }

    /// <summary>Carries out one command (swipe DIR, press NAME, wait SECONDS) and returns the screen.</summary>
    public static string Command(string line)
    {
        // Splitting at most once keeps everything after the first space as one argument, so a
        // button name with spaces stays whole. An empty line leaves words[0] empty and falls
        // through to the help message.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        // Only a valid wait replaces this. Every other command, including an unknown one, still
        // advances StepSeconds.
        float seconds = StepSeconds;
        // The word's index in Directions is cast straight to MoveDirection, so the order up, down,
        // left, right must match that enum's order. The "^v<>" strings in Board and Scenes.Field
        // rely on the same order.
        if (words[0] == "swipe" && Array.IndexOf(Directions, arg) >= 0) Swipe((MoveDirection)Array.IndexOf(Directions, arg));
        else if (words[0] == "press") Press(arg);
        else if (words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) seconds = s;
        else Debug.Log("Commands: swipe up|down|left|right, press NAME, wait SECONDS, quit");
        Run(seconds);
        // The trimmed command is echoed above the screen, so the output reads as a transcript.
        return "> " + line.Trim() + "\n" + Screen();
    }

    /// <summary>
    /// Host also checks this list against the hint hand's last trigger to recognise a direction.
    /// </summary>
    static readonly string[] Directions = { "up", "down", "left", "right" };

    public static void Swipe(MoveDirection direction)
    {
        // The game's grid step (row, column) turned into a screen direction (x right, y up).
        Vector2i step = direction.toVector2i();
        // Column steps become x and row steps are negated, because rows run down the screen while
        // y runs up. A step of one row down, (1, 0), gives d = (0, -1).
        var d = new Vector2(step.y, -step.x);
        // The swipe is 600 units long and centred on (540, 960), running from centre − 300·d to
        // centre + 300·d. For d = (0, -1) it goes from (540, 1260) to (540, 660).
        Engine.Swipe(new Vector2(540 - d.x * 300, 960 - d.y * 300), new Vector2(540 + d.x * 300, 960 + d.y * 300));
    }

    /// <summary>Clicks the button of that name that a player could reach: active, interactable, in
    /// the open menu and on the page shown.</summary>
    public static bool Press(string name)
    {
        // If several reachable buttons share a name, the first one in Engine.Objects order is
        // clicked.
        var button = Buttons().FirstOrDefault(b => b.name == name);
        if (button == null)
        {
            Debug.Log("No button " + name + " here");
            return false;
        }
        // The click goes straight to onClick, without any pointer events.
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// A button counts only if it is active in the hierarchy, interactable, and passes Reachable.
    /// </summary>
    static System.Collections.Generic.IEnumerable<Button> Buttons() => Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>())
        .Where(b => b != null && b.interactable && Reachable(b.transform));

    /// <summary>
    /// Walks from the object up through every ancestor. An object under a menu that is not open, or
    /// under a scroll-snap page other than the current one, is unreachable. A null transform counts
    /// as reachable.
    /// </summary>
    static bool Reachable(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var menu = t.GetComponent<Menu>();
            // A menu counts as open only when its animator's last trigger was "Open", which is the
            // same test Screen uses.
            if (menu != null && menu.GetComponent<Animator>().lastTrigger != "Open") return false;
            // A page is a child of the snap's content object, so the snap sits on the page's
            // grandparent. For t = Page2 under Content under Levels, the check passes only while
            // CurrentScreen() is 1.
            var snap = t.parent == null ? null : t.parent.parent?.GetComponent<HorizontalScrollSnap>();
            if (snap != null && t.parent.GetChild(snap.CurrentScreen()) != t) return false;
        }
        return true;
    }

    /// <summary>Ends the process as the engine does: OnApplicationQuit to every live script.</summary>
    public static void Quit()
    {
        // The scripts are copied to a list first, so the loop does not enumerate Engine.Objects
        // while quit handlers run.
        foreach (var c in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
        {
            Engine.Send(c, "OnApplicationQuit");
        }
    }

    /// <summary>What the player sees: the scene, the board, texts, menu, stars, pages and messages.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        var visible = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        // Scenes without a "Fading" object, such as DummyStart, skip the fade line.
        var fade = GameObject.Find("Fading")?.GetComponent<Image>();
        // The fade is reported only above 1% alpha. An alpha of 0.456 prints as 46% black.
        if (fade != null && fade.color.a > 0.01f) screen.Append("fade: " + Math.Round(fade.color.a * 100) + "% black\n");
        var field = GameObject.FindWithTag("Field");
        if (field != null) screen.Append(Board(field.transform));
        // Texts exactly two levels below a LevelButton (its top and bottom texts) are left out
        // here, because Page reports them.
        var texts = visible.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != string.Empty && Reachable(t.transform) && t.transform.parent?.parent?.GetComponent<LevelButton>() == null);
        if (texts.Any()) screen.Append("texts: " + string.Join(" | ", texts.Select(t => t.name + ": " + t.text)) + "\n");
        var menus = visible.Select(o => o.GetComponent<Menu>()).Where(m => m != null && m.GetComponent<Animator>().lastTrigger == "Open");
        if (menus.Any()) screen.Append("menu: " + string.Join(", ", menus.Select(m => m.name)) + "\n");
        var stars = UnityEngine.Object.FindObjectOfType<StarManager>();
        // Stars are counted only while the game-over menu is open. A Star image counts when its
        // sprite is the StarManager's full sprite, and Scenes builds three such images.
        if (stars != null && menus.Any(m => m.name == "GameOverMenu"))
        {
            screen.Append("stars: " + Enumerable.Range(0, stars.transform.childCount).Count(i => stars.transform.GetChild(i).GetComponent<Image>().sprite == stars.star_full) + " of 3\n");
        }
        var snap = UnityEngine.Object.FindObjectOfType<HorizontalScrollSnap>();
        if (snap != null) screen.Append(Page(snap));
        var background = UnityEngine.Object.FindObjectOfType<Background>();
        // The background colour must equal a pageColors entry exactly. FindIndex returns −1 for
        // any other colour, which prints as page 0.
        if (background != null) screen.Append("background colour: page " + (Array.FindIndex(Scenes.pageColors, c => c == background.GetComponent<Image>().color) + 1) + "\n");
        var image = UnityEngine.Object.FindObjectOfType<BackgroundImageLoader>();
        if (image != null) screen.Append("background image: " + image.current_background.GetComponent<Image>().sprite.name + "\n");
        var sound = UnityEngine.Object.FindObjectOfType<SpriteSwitchButton>();
        if (sound != null) screen.Append("sound button: " + sound.GetComponent<Image>().sprite?.name + "\n");
        var hand = GameObject.Find("HintHand")?.GetComponent<Animator>();
        // The hint line appears only while the hand's last trigger is one of the four direction
        // words.
        if (hand != null && Directions.Contains(hand.lastTrigger)) screen.Append("hint: swipe " + hand.lastTrigger + "\n");
        var game = GameObject.FindWithTag("GameManager")?.GetComponent<GameManager>();
        // The field is reported only while the first field material is below 99% alpha. A negative
        // rounded alpha prints as 0.
        if (game != null && game.field_materials[0].color.a < 0.99f) screen.Append("field: " + Math.Max(0, Math.Round(game.field_materials[0].color.a * 100)) + "% visible\n");
        var help = GameObject.Find("NeedHelp");
        if (help != null && help.GetComponent<Animator>().lastTrigger == "show") screen.Append("help button: Need help?\n");
        // Names are deduplicated, and level buttons are left out because Page lists the levels.
        screen.Append("buttons: " + string.Join(" ", Buttons().Select(b => b.name).Distinct().Where(n => !n.StartsWith("Level"))) + "\n");
        foreach (string line in Debug.lines) screen.Append("  " + line + "\n");
        // Clearing after printing means each logged message appears once, in the screen that
        // follows the command that logged it. The help line logged by Command shows up this way.
        Debug.lines.Clear();
        return screen.ToString();
    }

    /// <summary>The board as a grid: a cell shows its tile ("." tile, "#" hole, "T" turner, "^v&lt;&gt;"
    /// pusher, "D" destroyer), goals (n/r and count) and blocks (N/R and count).</summary>
    static string Board(Transform field)
    {
        var board = new StringBuilder("board:\n");
        // Blocks are gathered once, from active descendants only, before the grid is walked.
        var blocks = field.GetComponentsInChildren<Component>(false).Where(c => c is Block || c is TutorialBlock).ToList();
        // Each child of the field is a row, and each child of a row is a tile, as Scenes.Field and
        // TutorialScene build them.
        for (int r = 0; r < field.childCount; r++)
        {
            board.Append("  ");
            for (int c = 0; c < field.GetChild(r).childCount; c++)
            {
                var tile = field.GetChild(r).GetChild(c);
                // A fully transparent tile is a hole.
                string cell = tile.GetComponent<SpriteRenderer>().color.a == 0 ? "#" : "";
                foreach (Transform e in tile)
                {
                    if (e.GetComponent<BlockTurner>() != null) cell += "T";
                    if (e.GetComponent<Destroyer>() != null) cell += "D";
                    if (e.GetComponent<Pusher>() != null) cell += "^v<>"[(int)e.GetComponent<Pusher>().pushDirection];
                    var goal = e.GetComponent<Goal>();
                    // A goal adds its letter and count, for example "r1" for a reverse goal
                    // needing one block.
                    if (goal != null) cell += (goal.state == BlockState.Normal ? "n" : "r") + goal.blocksNeeded;
                }
                // Blocks are placed by their FieldElement.pos (row, column), not by the tile they
                // are parented to.
                foreach (var b in blocks.Where(b => b.GetComponent<FieldElement>().pos == new Vector2i(r, c)))
                {
                    var state = b is Block block ? block.block_state : ((TutorialBlock)b).block_state;
                    int count = b is Block stack ? stack.amount_blocks_stacked : ((TutorialBlock)b).amount_blocks_stacked;
                    cell += (state == BlockState.Normal ? "N" : "R") + count;
                }
                // An empty cell prints ".". Padding to six characters keeps columns aligned for
                // cells such as "n2N1". A longer cell pushes the rest of its row to the right.
                board.Append((cell == "" ? "." : cell).PadRight(6));
            }
            board.Append("\n");
        }
        return board.ToString();
    }

    static string Page(HorizontalScrollSnap snap)
    {
        int current = snap.CurrentScreen();
        // Pages are the children of the snap's first child, which is the "Content" object in the
        // level selection scene.
        var page = snap.transform.GetChild(0).GetChild(current);
        var manager = page.GetComponent<PageManager>();
        // The checks run in order. No PageManager means the end page, visible buttons mean open, a
        // visible unlock overlay means unlockable, and anything else is locked.
        string state = manager == null ? "end page" : manager.buttons.activeSelf ? "open" : manager.overLay.activeSelf ? "unlockable" : "locked";
        string levels = "";
        if (manager != null && manager.buttons.activeSelf)
        {
            foreach (Transform b in manager.buttons.transform)
            {
                var button = b.GetComponent<LevelButton>();
                var bottom = button.BottomHalfPanel.GetComponent<RectTransform>();
                // Stars come from the bottom half's height as a share of the button's height,
                // times 3 and rounded. With a 150-high button and a 100-high bottom half,
                // 3·100/150 = 2, which prints "**".
                int full = (int)Math.Round(3 * bottom.sizeDelta.y / b.GetComponent<RectTransform>().sizeDelta.y);
                levels += " " + button.topText.text + (b.GetComponent<Button>().interactable ? "" : "(greyed)") + (full > 0 ? new string('*', full) : "");
            }
        }
        // Page numbers are shown from 1, out of the snap's _screens total.
        return "page " + (current + 1) + " of " + snap._screens + ": " + state + (levels == "" ? "" : "; levels" + levels) + "\n";
    }

    static void Main()
    {
        // The root is four directories above the build output. Game data comes from root/src, and
        // saves go to GAME_SAVES when that is set, otherwise to root/saves.
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        Launch(Path.Combine(root, "src"), Environment.GetEnvironmentVariable("GAME_SAVES") ?? Path.Combine(root, "saves"));
        Console.Write(Screen());
        string line;
        // Input stops at end of stream or at "quit". Blank lines are skipped without running any
        // frames.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() != string.Empty) Console.Write(Command(line));
        }
        // Quit runs whether the loop ended by "quit" or by end of input.
        Quit();
    }
}
