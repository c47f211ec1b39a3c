// The scenes the game loads, built in code as the scene files would hold them, with the shared
// assets (materials, sprites, mixer) and the "Music" prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Each builder creates the objects of one scene and wires their fields together. Install must run
/// first, because the builders read the static assets it creates.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Valid level scene names are "0" to "41". The loading manager's scene order also runs 0 to
    /// 41. There are 42 / 6 = 7 level pages, one for each of the seven page colours.
    /// </summary>
    public const int LevelCount = 42;

    /// <summary>The level layouts, cycled over the level scenes: a cell is "." (tile), "#" (hole),
    /// "T" (turner), "^v&lt;&gt;" (pusher), "D" (destroyer), "N"/"R" (normal/reverse block), "n"/"r" with
    /// an optional count (goal); rows run down the screen, and a swipe moves a block one cell.</summary>
    public static readonly (string cells, int two_star, int three_star)[] Layouts =
    {
        ("N . .|. . .|. . n", 6, 4),
        ("N . r|. . .|n . R", 4, 2),
        ("N . N|. . .|. n2 .", 7, 5),
        ("N T .|. . .|. . r", 6, 4),
        ("N > > .|. . . n", 4, 2),
        ("N . D|# . .|N . n", 4, 2),
    };

    /// <summary>
    /// These stay null until Install runs, and every scene built afterwards shares the same
    /// instances.
    /// </summary>
    static Material spriteMaterial, fieldMaterial, blockMaterial, tutorialField, tutorialBlock;
    static Sprite[] numbers, backgrounds;
    static Sprite starFull, starEmpty, soundOn, soundOff;
    static AudioMixer mixer;
    static AudioMixerGroup musicGroup, uiGroup, soundGroup;
    /// <summary>
    /// The level selection and level backgrounds both take these colours. Host.Screen maps a
    /// background colour back to its 1-based position in this array.
    /// </summary>
    public static readonly Color[] pageColors =
    {
        new Color(0.2f, 0.4f, 0.8f), new Color(0.2f, 0.7f, 0.4f), new Color(0.8f, 0.5f, 0.2f), new Color(0.7f, 0.2f, 0.5f),
        new Color(0.5f, 0.3f, 0.8f), new Color(0.8f, 0.2f, 0.2f), new Color(0.3f, 0.3f, 0.3f),
    };

    /// <summary>Makes the assets and the prefab and registers the scenes with the engine.</summary>
    public static void Install()
    {
        spriteMaterial = new Material(); fieldMaterial = new Material(); blockMaterial = new Material();
        tutorialField = new Material(); tutorialBlock = new Material();
        // Nine number sprites, named "1" to "9".
        numbers = Enumerable.Range(1, 9).Select(n => new Sprite { name = "" + n }).ToArray();
        backgrounds = Enumerable.Range(1, 3).Select(n => new Sprite { name = "background " + n }).ToArray();
        starFull = new Sprite { name = "star full" }; starEmpty = new Sprite { name = "star empty" };
        soundOn = new Sprite { name = "sound on" }; soundOff = new Sprite { name = "sound off" };
        mixer = new AudioMixer();
        // The three groups share one mixer, each with its own volume parameter.
        musicGroup = new AudioMixerGroup { audioMixer = mixer, volumeParameter = "musicVol" };
        uiGroup = new AudioMixerGroup { audioMixer = mixer, volumeParameter = "uiVol" };
        soundGroup = new AudioMixerGroup { audioMixer = mixer, volumeParameter = "soundVol" };

        // The "Music" object is registered under that name in Resources, with an AudioSource
        // routed to the music group.
        var music = new GameObject("Music");
        Resources.Add("Music", music);
        music.AddComponent<AudioSource>().outputAudioMixerGroup = musicGroup;
        music.AddComponent<Music>();

        // Numeric names are accepted only in their plain form: "7" builds Level(7), "07" parses to
        // 7 but fails the string comparison, and "42" is out of range. Any unknown name yields
        // null.
        Engine.Scenes = name =>
            name == "DummyStart" ? DummyStart :
            name == "StartScene" ? StartScene :
            name == "TutorialScene" ? TutorialScene :
            name == "LevelSelectionScene" ? LevelSelectionScene :
            int.TryParse(name, out int level) && level >= 0 && level < LevelCount && name == level.ToString() ? () => Level(level) : null;
    }

    // --- building blocks

    static GameObject Obj(string name, Transform parent = null, string tag = "Untagged", float x = 0, float y = 0)
    {
        var go = new GameObject(name) { tag = tag };
        // Passing false keeps the local position set below. A null parent leaves the object at the
        // root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Creates a new named object carrying a single component of type T.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button styled as the game's buttons are: StandardButton calls the handler.</summary>
    static GameObject Button(string name, Transform parent, UnityAction click)
    {
        var b = Add<StandardButton>(name, parent);
        // A fresh event is assigned before the handler is added, so the button carries only this
        // one listener. The GameObject is returned so callers can add more components.
        b.onClick = new UnityEngine.Events.UnityEvent();
        b.onClick.AddListener(click);
        return b.gameObject;
    }

    static Menu NewMenu(string name, Transform parent)
    {
        var m = Add<Menu>(name, parent);
        // The Animator's last trigger is what Host uses to tell whether a menu is open.
        m.gameObject.AddComponent<Animator>();
        m.gameObject.AddComponent<MenuCenterer>();
        return m;
    }

    static AudioSource Sound(string name, Transform parent, AudioMixerGroup group)
    {
        var s = Add<AudioSource>(name, parent);
        s.outputAudioMixerGroup = group;
        return s;
    }

    /// <summary>The loading manager, the fade and the camera that every scene has.</summary>
    static SceneLoadingManager Common()
    {
        // The loading manager is tagged "LoadingManager", and its scene order lists every level
        // from 0 to 41.
        var loading = Obj("LoadingManager", null, "LoadingManager").AddComponent<SceneLoadingManager>();
        loading.scene_order = Enumerable.Range(0, LevelCount).ToList();
        // The fade object gets a black Image.
        Obj("Fading").AddComponent<Fading>().gameObject.AddComponent<Image>().color = Color.black;
        // The camera is tagged "MainCamera", so Camera.main finds it. Level depends on this when
        // it parents objects to the camera, which makes Common the first call there.
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        return loading;
    }

    static void BackgroundImage(Transform canvas)
    {
        // The loader sits on the canvas, and its current background is a child Image that has an
        // Animator.
        var loader = canvas.gameObject.AddComponent<BackgroundImageLoader>();
        loader.backgrounds = backgrounds;
        loader.current_background = Add<Image>("BackgroundImage", canvas).gameObject;
        loader.current_background.AddComponent<Animator>();
    }

    static Canvas NewCanvas(string name, string tag = "Untagged")
    {
        var canvas = Obj(name, null, tag).AddComponent<Canvas>();
        // Each canvas from NewCanvas also gets a CavasCameraSetter.
        canvas.gameObject.AddComponent<CavasCameraSetter>();
        return canvas;
    }

    // --- scenes

    static void DummyStart() => Add<DummyStartManager>("DummyStartManager");

    static void StartScene()
    {
        var loading = Common();
        var manager = Add<StartSceneManager>("StartManager");
        manager.sprite_Material = spriteMaterial;
        manager.loadingM = loading;
        // The menu switcher, background chooser and rating script sit on the same object as the
        // start manager.
        var menus = manager.gameObject.AddComponent<StartOptionsMenuManager>();
        var choose = manager.gameObject.AddComponent<ChooseMenuManager>();
        var rate = manager.gameObject.AddComponent<Rate>();

        var canvas = Obj("Canvas").AddComponent<Canvas>().transform;
        BackgroundImage(canvas);
        Obj("Logo", canvas).AddComponent<MirroredText>().gameObject.AddComponent<Animator>();
        Menu start = NewMenu("StartMenu", canvas), options = NewMenu("OptionsMenu", canvas);
        menus.start_menu = start;
        // Play also carries a ButTriggerDelayer.
        Button("Play", start.transform, manager.play_pressed).AddComponent<ButTriggerDelayer>();
        Button("Options", start.transform, () => menus.showMenu(options));
        Button("Rate", start.transform, rate.rate_app_on_store);
        Button("More", start.transform, manager.more_options_pressed);
        for (int n = 0; n < backgrounds.Length; n++)
        {
            // The loop variable is shared by every iteration, so without this copy each background
            // button's handler would see its final value, 3.
            int choice = n;
            Button("Background" + (n + 1), options.transform, () => choose.setBackground(choice));
        }
        // OptionsBack returns to the start menu through the same switcher.
        Button("OptionsBack", options.transform, () => menus.showMenu(start));
    }

    static GameObject Tile(Transform row, int column, string name)
    {
        // A tile sits at local x = column inside its row. Rows are placed at y = −row, so the grid
        // runs down the screen.
        var tile = Obj(name, row, "Untagged", column, 0);
        tile.AddComponent<SpriteRenderer>();
        return tile;
    }

    static GameObject Goal(Transform tile, BlockState state, int needed)
    {
        var goal = Obj("Goal", tile).AddComponent<Goal>();
        // Like blocks and other field elements, a goal carries a FieldElement.
        goal.gameObject.AddComponent<FieldElement>();
        goal.state = state;
        goal.blocksNeeded = needed;
        goal.numbers = numbers;
        goal.main_sprite_transform = Obj("Sprite", goal.transform).transform;
        // The goal's number is shown by a child SpriteRenderer named "Number".
        goal.number_sprite = Add<SpriteRenderer>("Number", goal.transform);
        return goal.gameObject;
    }

    /// <summary>A block: the script, its position, animator, particles and the "BlockNumber" child.</summary>
    static GameObject Block(Transform tile, BlockState state, bool tutorial)
    {
        // The object is named by state, as "NormalBlock" or "ReverseBlock".
        var go = Obj(state == BlockState.Normal ? "NormalBlock" : "ReverseBlock", tile);
        go.AddComponent<FieldElement>();
        go.AddComponent<Animator>();
        var sprite = go.AddComponent<SpriteRenderer>();
        var particles = go.AddComponent<ParticleSystem>();
        var number = Add<SpriteRenderer>("BlockNumber", go.transform);
        // Tutorial blocks get the state, number sprites and particles. The block and number
        // renderers are assigned only on a level Block.
        if (tutorial)
        {
            var b = go.AddComponent<TutorialBlock>();
            b.block_state = state;
            b.number_sprites = numbers;
            b.particle_system = particles;
        }
        else
        {
            var b = go.AddComponent<Block>();
            b.block_state = state;
            b.number_sprites = numbers;
            b.particle_system = particles;
            b.block_sprite = sprite;
            b.number_sprite = number;
        }
        return go;
    }

    static void TutorialScene()
    {
        var loading = Common();
        var hint = Add<SolutionManager>("HintHand");
        hint.gameObject.AddComponent<Animator>();
        var input = Add<TutorialInputManager>("InputManager");
        input.solution_manager = hint;

        // Swiping down three times brings the normal block down and the reverse block up to their goals.
        var field = Obj("Field", null, "Field", -0.5f, 1.5f);
        // Index 0 holds the normal block and index 1 the reverse block, and they are handed to the
        // tutorial manager in that order.
        var blocks = new GameObject[2];
        for (int r = 0; r < 4; r++)
        {
            var row = Obj("Row" + r, field.transform, "Untagged", 0, -r).transform;
            var left = Tile(row, 0, "Tile").transform;
            var right = Tile(row, 1, "Tile").transform;
            // In the top row, the normal block is on the left and the reverse goal on the right.
            if (r == 0) { blocks[0] = Block(left, BlockState.Normal, true); Goal(right, BlockState.Reverse, 1); }
            // In the bottom row, the normal goal is on the left and the reverse block on the
            // right, mirroring the top row.
            if (r == 3) { Goal(left, BlockState.Normal, 1); blocks[1] = Block(right, BlockState.Reverse, true); }
        }
        field.AddComponent<TutorialFieldManager>();

        var gui = Add<TutorialGUI>("TutorialGUI");
        gui.first_container = Label("FirstInfo", gui.transform, "Blocks slide when you swipe. Tap to go on.").gameObject;
        gui.start_info = Label("StartInfo", gui.transform, "Reverse blocks slide the other way. Swipe as the hand shows.").gameObject;
        gui.end_gui = Label("EndScreen", gui.transform, "Well done! Tap to continue.").gameObject;
        // All three tutorial texts start hidden.
        gui.first_container.SetActive(false);
        gui.start_info.SetActive(false);
        gui.end_gui.SetActive(false);

        var manager = Add<TutorialManager>("TutorialManager");
        manager.gameObject.AddComponent<AudioSource>().outputAudioMixerGroup = uiGroup;
        manager.tutorial_field_material = tutorialField;
        manager.tutorial_block_material = tutorialBlock;
        manager.input_m = input;
        manager.normal_block = blocks[0];
        manager.reverse_block = blocks[1];
        manager.tutorial_gui = gui;
        // "Screen" is a root-level button that takes the tutorial's taps.
        Button("Screen", null, manager.screen_button_pressed);
        // Skip goes straight to level selection through the loading manager.
        gui.skip_button = Button("Skip", null, () => loading.LoadScene("LevelSelectionScene"));
    }

    static void LevelSelectionScene()
    {
        Common();
        var background = Add<Background>("PageBackground");
        background.gameObject.AddComponent<Image>();
        background.bg_colors = pageColors;

        // The snap object also holds the ad manager, the purchaser and the levels content.
        var levels = Add<HorizontalScrollSnap>("Levels");
        var go = levels.gameObject;
        go.AddComponent<AdManager>();
        go.AddComponent<Purchaser>();
        var content = go.AddComponent<LevelsContent>();
        content.bg_manager = background;
        // Page changes on the snap are passed to LevelsContent.switched_to_page.
        levels.OnSelectionPageChangedEvent.AddListener(content.switched_to_page);
        // "Content" must stay the snap's first child, because Host.Page and Host.Reachable look
        // for pages there.
        var pages = Obj("Content", go.transform).transform;
        content.button_click = Sound("ButtonClick", go.transform, uiGroup);
        // Page p holds levels p·6+1 to p·6+6, so page 1 has Level1 to Level6 and page 7 has
        // Level37 to Level42.
        for (int p = 0; p < LevelCount / 6; p++)
        {
            var page = Add<PageManager>("Page" + (p + 1), pages);
            page.contentManager = content;
            page.buttons = Obj("Buttons", page.transform);
            for (int i = 1; i <= 6; i++) LevelButton(page.buttons.transform, p * 6 + i);
            // Each page has a lock label and an unlock overlay that holds the video and buy-all
            // buttons.
            page.lock_object = Label("Lock", page.transform, "Locked").gameObject;
            page.overLay = Obj("Unlock", page.transform);
            Button("WatchVideo", page.overLay.transform, content.unlock_with_video_watch);
            Button("BuyAll", page.overLay.transform, content.unlock_buying_all);
        }
        // The end page has no PageManager, which Host.Page reports as the end page.
        Label("Finished", Obj("EndPage", pages).transform, "You have finished every level!");

        // The level and star texts live outside the snap, at the scene root.
        content.levels_text_container = Obj("LevelsTextContainer");
        content.levels_text = Label("LevelsText", content.levels_text_container.transform);
        content.level_info_container = Obj("LevelInfo");
        content.stars_text_page = Label("PageStars", content.level_info_container.transform);
        content.stars_text_total = Label("TotalStars", null);

        var selection = Add<LevelSelectionManager>("LevelSelectionManager");
        Button("Back", null, selection.load_main_sreen);
        // Restore calls the purchaser's RestorePurchases and also carries an iOSButton.
        Button("Restore", null, go.GetComponent<Purchaser>().RestorePurchases).AddComponent<iOSButton>();
    }

    static void LevelButton(Transform grid, int number)
    {
        // The "Level" prefix is what Host uses to keep these out of its button list.
        var button = Add<LevelButton>("Level" + number, grid);
        button.gameObject.AddComponent<Button>();
        button.gameObject.AddComponent<Animator>();
        // Host.Page divides the bottom half's height by this 150 to count a level's stars.
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
        button.TopHalfPanel = Obj("TopHalf", button.transform);
        button.BottomHalfPanel = Obj("BottomHalf", button.transform);
        // Each text sits two levels below the LevelButton, which is the depth Host.Screen filters
        // on.
        button.topText = Label("TopText", button.TopHalfPanel.transform);
        button.bottomText = Label("BottomText", button.BottomHalfPanel.transform);
    }

    static void Level(int level)
    {
        // The six layouts repeat across levels: level 7 uses 7 % 6 = 1, the second layout.
        var layout = Layouts[level % Layouts.Length];
        Common();
        // Camera.main exists only after Common has created the camera, so Common must be called
        // first.
        var background = Add<Background>("Background", Camera.main.transform);
        background.gameObject.AddComponent<Image>();
        background.bg_colors = pageColors;

        var sounds = Add<SoundManager>("SoundManager");
        sounds.master_mixer = mixer;
        sounds.music_mixer = musicGroup;
        sounds.ui_mixer = uiGroup;
        sounds.ingame_mixer = soundGroup;
        sounds.rotation = Sound("rotation", sounds.transform, soundGroup);
        sounds.movement = Sound("movement", sounds.transform, soundGroup);
        sounds.destroy = Sound("destroy", sounds.transform, soundGroup);
        sounds.merge = Sound("merge", sounds.transform, soundGroup);
        sounds.success = Sound("success", sounds.transform, soundGroup);

        // Host finds the game manager through the "GameManager" tag.
        var gameObject = Obj("GameManager", null, "GameManager");
        gameObject.AddComponent<GameTimer>();
        var game = gameObject.AddComponent<GameManager>();
        // Index 0 is the field material and index 1 the block material. Host.Screen reads index
        // 0's alpha.
        game.field_materials = new[] { fieldMaterial, blockMaterial };
        game.two_star = layout.two_star;
        game.three_star = layout.three_star;
        game.sound_manager = sounds;
        game.ad_manager = gameObject.AddComponent<AdManager>();
        game.purchaser = gameObject.AddComponent<Purchaser>();

        // The canvas is built first, then the field, and the input manager last.
        InGameCanvas(game);
        Field(layout.cells);
        var input = Add<InputManager>("InputManager");

        // The recorder is parented to the camera and shows a "REC" label. The buttons below call
        // recording and star-saving methods directly.
        var recorder = Obj("Recorder", Camera.main.transform);
        recorder.AddComponent<RecordSolution>();
        Label("Recording", recorder.transform, "REC");
        Button("Record", null, input.start_recording);
        Button("StopRecord", null, input.stop_recording);
        Button("PrintMoves", null, input.print_moves);
        Button("SaveStars", null, game.save_star_info);
        Button("PrintStars", null, game.print_star_info);
    }

    static void InGameCanvas(GameManager game)
    {
        var canvas = NewCanvas("InGameCanvas", "InGameCanvas");
        var ui = canvas.gameObject.AddComponent<InGameCanvas>();
        var menus = canvas.GetComponent<MenuManager>();
        var t = canvas.transform;
        menus.gameMaterial = fieldMaterial;
        ui.level_text = Label("Level", t);
        ui.movesText = Label("Moves", t, "0");
        ui.time_text = Label("Time", t);
        ui.best_moves_text = Label("Best", t);
        ui.solution_manager = Add<SolutionManager>("HintHand", t);
        ui.solution_manager.gameObject.AddComponent<Animator>();

        // Five menus, each with an Animator.
        Menu inGame = NewMenu("InGameMenu", t), paused = NewMenu("PauseMenu", t), over = NewMenu("GameOverMenu", t);
        Menu solution = NewMenu("SolutionMenu", t), premium = NewMenu("PremiumSolutionMenu", t);
        menus.inGameMenu = inGame;
        menus.pausedMenu = paused;
        menus.gameOverMenu = over;
        menus.non_premium_solution_menu = solution;
        menus.premium_solution_menu = premium;
        // The in-game menu is made current and triggered "Open", so it is the only open menu at
        // start.
        menus.current = inGame;
        inGame.GetComponent<Animator>().SetTrigger("Open");

        // Hint and NeedHelp share this action: show the solution menu in the menu manager, then in
        // the game manager.
        UnityAction hint = () => { menus.show_solution_menu(); game.show_solution_menu(); };
        ui.settings_button = Button("Pause", inGame.transform, ui.pause_pressed).GetComponent<Button>();
        ui.hint_button = Button("Hint", inGame.transform, hint).GetComponent<Button>();
        ui.replay_button = Button("Replay", inGame.transform, ui.Replay).GetComponent<Button>();
        // NeedHelp is a plain Button, unlike the others. Its Animator's "show" trigger is what
        // Host reports as the help button.
        var help = Add<Button>("NeedHelp", inGame.transform);
        help.onClick.AddListener(hint);
        ui.need_help_button = help.gameObject;
        ui.need_help_button.AddComponent<Animator>();

        Button("Continue", paused.transform, ui.continue_pressed);
        Button("Replay", paused.transform, ui.Replay);
        Button("Back", paused.transform, ui.ToLevelSelectionScene);
        var sound = new List<SpriteSwitchButton>();
        // The in-game and pause menus each get a Sound button, and both are collected into
        // ui.sound_buttons.
        foreach (var menu in new[] { inGame, paused })
        {
            var s = Button("Sound", menu.transform, ui.mute_audio).AddComponent<SpriteSwitchButton>();
            s.enabledSprite = soundOn;
            s.disabledSprite = soundOff;
            sound.Add(s);
        }
        ui.sound_buttons = sound.ToArray();

        var finished = over.gameObject.AddComponent<GameFinishedManager>();
        finished.level_text = Label("LevelText", over.transform);
        finished.moves_text = Label("MovesCount", over.transform);
        finished.moves_text_info = Label("MovesInfo", over.transform, "moves");
        finished.moves_text_info.gameObject.AddComponent<Animator>();
        finished.clock_tick = Sound("clock", over.transform, uiGroup);
        finished.star_appear = Sound("star", over.transform, uiGroup);
        finished.stars_manager = Add<StarManager>("Stars", over.transform);
        finished.stars_manager.star_full = starFull;
        // The three stars start with the empty sprite. Host counts those whose sprite has become
        // star_full.
        for (int i = 0; i < 3; i++) Add<Image>("Star", finished.stars_manager.transform).sprite = starEmpty;
        Button("Next", over.transform, ui.next_level_pressed);
        Button("Replay", over.transform, ui.Replay);
        Button("Back", over.transform, ui.ToLevelSelectionScene);

        Button("WatchVideo", solution.transform, ui.watch_video);
        Button("Premium", solution.transform, ui.buy_premium).AddComponent<PremiumButton>();
        // Both Close buttons run the same pair of calls to return to the in-game menu.
        Button("Close", solution.transform, () => { menus.show_ingame_menu(); game.show_menu(); });
        Button("ShowSolution", premium.transform, ui.start_solution);
        Button("Close", premium.transform, () => { menus.show_ingame_menu(); game.show_menu(); });
        // The background image gets its own root canvas.
        BackgroundImage(Obj("BackgroundCanvas").AddComponent<Canvas>().transform);
    }

    static void Field(string cells)
    {
        var field = Obj("Field", null, "Field");
        // Rows are split at "|" and cells at single spaces, so layouts must use exactly one space
        // between cells.
        string[] rows = cells.Split('|');
        for (int r = 0; r < rows.Length; r++)
        {
            var row = Obj("Row" + r, field.transform, "Untagged", 0, -r).transform;
            string[] columns = rows[r].Split(' ');
            for (int c = 0; c < columns.Length; c++)
            {
                string cell = columns[c];
                var tile = Tile(row, c, "Tile").transform;
                // Every tile, holes included, gets an EmptyField.
                tile.gameObject.AddComponent<EmptyField>();
                if (cell == "#") tile.GetComponent<SpriteRenderer>().color = Color.clear;
                if (cell == "T") Element<BlockTurner>(tile);
                if (cell == "D") Element<Destroyer>(tile);
                // The pusher direction comes from the cell's first character, and its index in
                // "^v<>" becomes the MoveDirection.
                int push = "^v<>".IndexOf(cell[0]);
                if (push >= 0) Element<Pusher>(tile).pushDirection = (MoveDirection)push;
                // The search is case-sensitive, so lowercase n and r are goals and uppercase N and
                // R are blocks. A single digit after the letter is the count, otherwise 1: "n2"
                // needs 2, "r" needs 1, and "n12" reads only the 1.
                int goal = cell.IndexOfAny(new[] { 'n', 'r' });
                if (goal >= 0) Goal(tile, cell[goal] == 'n' ? BlockState.Normal : BlockState.Reverse, cell.Length > goal + 1 ? cell[goal + 1] - '0' : 1);
                // A cell can hold both a goal and a block, and each is added independently.
                if (cell.Contains('N')) Block(tile, BlockState.Normal, false);
                if (cell.Contains('R')) Block(tile, BlockState.Reverse, false);
            }
        }
        // FieldManager is added only after every tile and element exists.
        field.AddComponent<FieldManager>();
    }

    static T Element<T>(Transform tile) where T : Component
    {
        // The element's object is named after its component type, such as "Pusher".
        var element = Add<T>(typeof(T).Name, tile);
        element.gameObject.AddComponent<FieldElement>();
        return element;
    }
}
