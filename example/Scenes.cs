// The scenes, built in code from the game's own classes as the editor laid them out: the inspector
// fields that the scripts read are set, the art is left blank (placeholder sprites, clips and texts).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// A level's two rooms, 5 floors of 6 cells each: McLeft's room (cells 0-5), then LeRight's. A token
    /// is the cell's RoomType (. None, F Floor, L Lift, P PlaceForLift, B FloorAndPlaceForLift,
    /// N LiftNotStop), then what stands there: d McLeft's start, g LeRight's start, x the exit (in
    /// McLeft's room; LeRight leaves from cell 0 of that floor), s star, p pill, b beam trap, k block trap,
    /// o floor button (switches every trap), c lift changer (changes the stops of its column),
    /// &lt; or &gt; a robot facing left or right.
    /// </summary>
    public const string BuiltInMap = @"
.   .   .   .   P   Fxs   F   N   F   F<  F   F
.   .   .   .   N   .     .   N   .   .   .   .
.   .   .   .   N   .     .   N   .   .   .   .
.   .   .   .   N   .     .   N   .   .   .   .
Fd  Fp  Fo  Fk  L   .     .   Lc  Fb  F   Fs  Fg";

    /// <summary>
    /// Read by BuildRooms each time a level is built, so a map set before Game.Start applies to
    /// every level.
    /// </summary>
    public static string Map = BuiltInMap;

    /// <summary>
    /// Layout units: cell x of 2 lies at -(5.5-2)*0.94 = -3.29 in the left room and at 2.5*0.94 =
    /// 2.35 in the right; floor y of 1 lies at -1.5*1.65 = -2.475 below the room top at 3.33.
    /// </summary>
    const float CellWidth = 0.94f, FloorHeight = 1.65f, RoomTop = 3.33f;
    /// <summary>
    /// White with zero alpha, the transparent end of the fades given to popups, robots and
    /// tooltips.
    /// </summary>
    static readonly Color Clear = new Color(1, 1, 1, 0);

    /// <summary>
    /// Scene 0 is the main menu, 1 the level selection and every other index a level.
    /// </summary>
    public static void Build(int scene)
    {
        if (scene == 0) MainMenu();
        else if (scene == 1) LevelSelect();
        else Level(scene);
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so x, y and z are local to that parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Sprite(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = Obj(name, parent, x, y, z);
        // The blank sprite takes the object's name so it can be told apart.
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return go;
    }

    /// <summary>
    /// The 0.9 by 0.8 box collider is what Physics2D.OverlapPoint in InputSystem hits; z of -1 puts
    /// it in front of the cells.
    /// </summary>
    static T Clickable<T>(string name, Transform parent, float x, float y, float z = -1) where T : Component
    {
        var go = Sprite(name, parent, x, y, z);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.8f);
        return go.AddComponent<T>();
    }

    static ButtonScaleAnimation Button(string name, Transform parent, float x, float y, float z = -1)
    {
        var button = Clickable<ButtonScaleAnimation>(name, parent, x, y, z);
        // The button scales itself.
        button.ScaleObject = button.gameObject;
        return button;
    }

    static TextMesh Text(string name, Transform parent, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y).AddComponent<TextMesh>();
    }

    static AnimationClip Clip(string name, float length, string evt = null, float at = 0)
    {
        var clip = new AnimationClip { name = name, length = length };
        // The event, if any, calls evt at time at within the clip.
        if (evt != null) clip.AddEvent(new AnimationEvent { functionName = evt, time = at });
        return clip;
    }

    static T Animated<T>(GameObject go, params AnimationClip[] clips) where T : AnimationPlayer
    {
        var player = go.AddComponent<T>();
        player.clips = clips;
        return player;
    }

    /// <summary>Gives each empty button, text, object and clip field of a script a blank object of its name;
    /// the buttons are laid in a line from (x, y) by (dx, dy).</summary>
    static void Fill(Component script, float x, float y, float dx, float dy)
    {
        // Only public fields that are still null and not marked HideInInspector are filled;
        // GetFields returns them in no guaranteed order, so the button line follows field order,
        // e.g. HUD buttons from x -6 stepping 1.2.
        foreach (var f in script.GetType().GetFields().Where(f => f.GetValue(script) == null && !f.IsDefined(typeof(HideInInspector), false)))
        {
            // The type test is exact, so fields of a derived button type such as PlayerAbility are
            // skipped and must be set by hand.
            if (f.FieldType == typeof(GuiButton) || f.FieldType == typeof(ButtonScaleAnimation))
            {
                f.SetValue(script, Button(f.Name, script.transform, x, y));
                x += dx;
                y += dy;
            }
            else if (f.FieldType == typeof(TextMesh)) f.SetValue(script, Text(f.Name, script.transform));
            else if (f.FieldType == typeof(GameObject)) f.SetValue(script, Sprite(f.Name, script.transform));
            else if (f.FieldType == typeof(AnimationClip)) f.SetValue(script, script.GetComponent<Animation>().clips[0]);
        }
    }

    /// <summary>
    /// By default the buttons form a column from (0, 1.5) downward in steps of 0.9; the "End" clip
    /// calls endEvent at its 0.5 s end.
    /// </summary>
    static T Popup<T>(string endEvent, float x = 0, float y = 1.5f, float dx = 0, float dy = -0.9f) where T : MonoBehaviour
    {
        // Popups sit at z -5, in front of the level.
        var go = Sprite(typeof(T).Name, null, 0, 0, -5);
        Animated<Animation>(go, Clip("End", 0.5f, endEvent, 0.5f));
        var popup = go.AddComponent<T>();
        Fill(popup, x, y, dx, dy);
        Host.Prefab(go);
        return popup;
    }

    static void Hide(params Component[] parts)
    {
        foreach (var part in parts) part.gameObject.SetActive(false);
    }

    /// <summary>
    /// The main camera's Blur starts off and Level turns it on; the GUI camera is the one
    /// InputSystem uses to hit-test buttons.
    /// </summary>
    static Blur Cameras()
    {
        var main = Obj("Main Camera", null, 0, 0, -10);
        main.AddComponent<Camera>();
        var blur = main.AddComponent<Blur>();
        blur.enabled = false;
        Obj("GUI Camera", null, 0, 0, -10).AddComponent<Camera>().gameObject.AddComponent<GUICamera>();
        Obj("InputSystem").AddComponent<InputSystem>();
        return blur;
    }

    static GameManager Manager(Blur blur)
    {
        var manager = Obj("GameManager").AddComponent<GameManager>();
        manager.BlurCamera = blur;
        var menu = Popup<GameMenu>("DestroyPopup");
        // These menu buttons start hidden.
        Hide(menu.SoundFxOn, menu.SoundFxOff, menu.MusicOn, menu.MusicOff, menu.Back);
        manager.GMenu = menu;
        return manager;
    }

    static void MainMenu()
    {
        var blur = Cameras();

        // The audio objects are built only in the main menu; AudioManager's Awake keeps the first
        // one across scenes.
        var audio = Obj("Music").AddComponent<AudioManager>();
        audio.Music = audio.gameObject.AddComponent<AudioSource>();
        // Two playlists of two 60-second clips each; AudioManager.Start plays the first,
        // "MainMenu".
        audio.Playlists = new[] { "MainMenu", "IntroComix" }.Select(list => new AudioManager.Playlist
        {
            Name = list,
            Clips = new[] { 1, 2 }.Select(i => new AudioClip { name = list + " " + i, length = 60 }).ToArray()
        }).ToArray();
        var sounds = Obj("Sound", audio.transform).AddComponent<SoundManager>();
        sounds.gameObject.AddComponent<AudioSource>();
        // Each public SoundManager field gets a clip named after the field.
        foreach (var f in typeof(SoundManager).GetFields()) f.SetValue(sounds, new AudioClip { name = f.Name });

        Manager(blur);
        Obj("Ads").AddComponent<HZAdsManager>();

        var intro = Obj("Intro", null, 0, 0, -8).AddComponent<IntroComix>();
        intro.Pages = new[] { 1, 2, 3 }.Select(i => new Sprite { name = "Page " + i }).ToArray();
        intro.FirstScreen = Sprite("FirstScreen", intro.transform).GetComponent<SpriteRenderer>();
        intro.SecondScreen = Sprite("SecondScreen", intro.transform).GetComponent<SpriteRenderer>();
        intro.SkipButton = Button("SkipButton", intro.transform, 3, -4);
        intro.NextButton = Button("NextButton", intro.transform, 5, -4);
        intro.BackBorder = Sprite("BackBorder", intro.transform);
        intro.From = Clear;
        intro.To = Color.white;
        intro.DragTimer = 3;
        intro.ComixTimer = 1;
        // The intro page starts inactive.
        Hide(intro);

        var social = Obj("SocialButtons").AddComponent<SocialButtons>();
        social.Intro = intro.gameObject;
        social.SettingButton = Button("SettingButton", social.transform, -2, -2, -3);
        social.CreditsButton = Button("CreditsButton", social.transform, 2, -2);
        social.ShowIntroButton = Button("ShowIntroButton", null, 0, -2.6f, -6);
        social.LockScreen = Clickable<GuiButton>("LockScreen", null, 0, 0, -2);
        // The lock screen's 14 by 10 collider covers the whole view so it catches any press while
        // shown.
        social.LockScreen.GetComponent<BoxCollider2D>().size = new Vector2(14, 10);
        social.Credits = Sprite("Credits", null, 0, 0, -5);
        Animated<Animation>(social.Credits, Clip("ShowCredits", 1));
        // The intro button, lock screen and credits start hidden.
        Hide(social.ShowIntroButton, social.LockScreen, social.Credits.transform);

        // Play loads scene 1, the level selection, which LevelButton always allows since 1 is at
        // most 2.
        Clickable<LevelButton>("Play", null, 0, 0).Level = 1;
    }

    static void LevelSelect()
    {
        Cameras();
        var selection = Obj("LevelSelection").AddComponent<LevelSelection>();
        selection.IsDemoVersion = true;
        selection.FullGameUrl = "https://example.com/full-version";
        selection.Parts = new Transform[3];
        for (int page = 0; page < 3; page++)
        {
            // Page 0 sits at x 0 and pages 1 and 2 at x 10, off screen until moved.
            var part = Obj("Page" + page, null, page == 0 ? 0 : 10).transform;
            // Pages hold levels 2 to 10, 11 to 19 and 20 to 29; the last page ends at 29 and so
            // gets ten.
            int first = 2 + 9 * page, last = page == 2 ? 29 : first + 8;
            for (int level = first; level <= last; level++)
                Clickable<LevelButton>("Level" + level, part, -2 + (level - first) % 3 * 2, 3 - (level - first) / 3 * 1.2f).Level = level;
            selection.Parts[page] = part;
        }
        // Remaining selection fields get a column of buttons from (-5.5, 3) downward by 1.
        Fill(selection, -5.5f, 3, 0, -1);
    }

    static void Level(int scene)
    {
        var blur = Cameras();
        blur.enabled = true;
        var manager = Manager(blur);
        manager.StarFlyPos = Obj("StarFlyPos", null, 0, 4.4f).transform;
        manager.EndDoor = Animated<Animator>(Sprite("EndDoor", null, 0, 2.5f), Clip("OpenDoor", 1));
        var cooldown = Obj("Cooldown", null, 0, 3.8f);
        cooldown.AddComponent<TextMesh>();
        manager.CooldownObject = cooldown.AddComponent<CooldownTimer>();
        // The countdown stays hidden until CooldownTimer.Run activates it.
        cooldown.SetActive(false);
        manager.LooseGUI = Popup<LoosePopup>("DestroyPopup");
        manager.WinGUI = Popup<ScorePopup>("DestroyPoopup", -2, -2, 2, 0);
        var comics = Popup<ComicsPopup>("DestroyPopup", -2, -3, 4, 0);
        // Each side of the comics gets two sprite parts as children of the popup.
        comics.LeftPart = Parts("Left", comics, 2);
        comics.RightPart = Parts("Right", comics, 2);
        comics.LeftContinue = Parts("LeftContinue", comics, 2);
        comics.RightContinue = Parts("RightContinue", comics, 2);
        comics.Delay = comics.ContinueDelay = 0.5f;
        comics.From = Clear;
        comics.To = Color.white;
        manager.Comix = comics;

        var hud = Obj("HUD").AddComponent<HUDScren>();
        hud.McLeftEffect = Sprite("McLeftEffect");
        // The McLeft effect is registered as a prefab to be copied where the spell lands.
        Host.Prefab(hud.McLeftEffect);
        // Fill lays the HUD buttons in a row from (-6, 4.5) stepping 1.2 to the right.
        Fill(hud, -6, 4.5f, 1.2f, 0);
        hud.McLeft = Clickable<PlayerAbility>("McLeft", hud.transform, -3, 4.5f);
        hud.LeRight = Clickable<PlayerAbility>("LeRight", hud.transform, 3, 4.5f);
        // Both ability buttons start hidden.
        Hide(hud.McLeft, hud.LeRight);

        var choose = Obj("CharacterChoose", null, 0, 0, -5).AddComponent<CharacterChoosePopup>();
        Fill(choose, -1.5f, 0, 3, 0);

        var level = Obj("Level");
        level.AddComponent<DebugHelper>();
        level.AddComponent<BuildHelper>();
        BuildRooms(manager, level.transform);

        // Only scene 2, the first level, gets the tutorial.
        if (scene == 2) Tutorial();
    }

    static GameObject[] Parts(string name, Component popup, int count)
    {
        var parts = Enumerable.Range(1, count).Select(i => Sprite(name + i, popup.transform)).ToArray();
        // Continue parts start inactive; the plain parts show at once.
        if (name.EndsWith("Continue")) Array.ForEach(parts, p => p.SetActive(false));
        return parts;
    }

    static void BuildRooms(GameManager manager, Transform level)
    {
        // Lines are trimmed, and blank lines or lines starting with # are skipped; each remaining
        // line splits on whitespace into cell tokens.
        var rows = Map.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
            .Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToArray();
        // Anything but 5 rows of 12 tokens is rejected before any cell is built.
        if (rows.Length != 5 || rows.Any(r => r.Length != 12))
            throw new FormatException("a map has 5 lines of 12 cells");
        var rooms = new[] { Room("left", level, -0.3f), Room("right", level, 0.3f) };
        var traps = new List<GameObject>();
        var buttons = new List<GameButton>();
        for (int y = 0; y < 5; y++)
            for (int i = 0; i < 12; i++)
            {
                // Tokens 0 to 5 belong to the left room and 6 to 11 to the right, each at cell i %
                // 6.
                var room = rooms[i / 6];
                int x = i % 6;
                // The first character's index in ".FLPBN" is the RoomType value, in declaration
                // order: 'L' gives 2, Lift.
                int type = ".FLPBN".IndexOf(rows[y][i][0]);
                if (type < 0) throw new FormatException("unknown cell type in '" + rows[y][i] + "'");
                var cell = room.RoomCells[y].FloorCell[x] = new Room.Cell { TypeCell = (RoomType)type };
                // Left-room cells are placed right to left from the centre and right-room cells
                // left to right; each floor is one FloorHeight lower.
                float cx = i < 6 ? -(5.5f - x) * CellWidth : (x + 0.5f) * CellWidth, cy = -(y + 0.5f) * FloorHeight;
                // A Lift cell's root sprite is named "Lift", every other one "Cell".
                cell.Root = Sprite(cell.TypeCell == RoomType.Lift ? "Lift" : "Cell", room.transform, cx, cy).transform;
                // Every thing on the cell is a clickable at the cell's position in its room, at
                // depth z.
                Transform Thing<T>(string name, float z = 0) where T : Component => Clickable<T>(name, room.transform, cx, cy, z).transform;
                // Characters after the first are things on the cell, handled in order.
                foreach (var token in rows[y][i].Substring(1))
                    switch (token)
                    {
                        case 'd': Hero("Detective", 1, room, x, y, cell); break;
                        case 'g': Hero("Girl", -1, room, x, y, cell); break;
                        // The exit only records its floor and cell in the GameManager; no object
                        // is made.
                        case 'x': manager.WinFloor = y; manager.WinCell = x; break;
                        case 's': cell.Star = Thing<Star>("Star"); break;
                        // A pill takes the cell's Star slot.
                        case 'p': cell.Star = Thing<Pill>("Pill"); break;
                        case 'b': traps.Add((cell.Trap = Thing<BeamTrap>("BeamTrap", -0.5f)).gameObject); break;
                        case 'k': traps.Add((cell.Trap = Thing<BlockTrap>("BlockTrap", -0.5f)).gameObject); break;
                        // A floor button takes the cell's Trap slot and is kept to be linked once
                        // all traps exist.
                        case 'o': buttons.Add((cell.Trap = Thing<GameButton>("FloorButton")).GetComponent<GameButton>()); break;
                        case 'c':
                            cell.LiftBack = Thing<LiftChanger>("LiftChanger");
                            var changer = cell.LiftBack.GetComponent<LiftChanger>();
                            changer.MyRoom = room;
                            // The changer gets its room and column, whose lift stops it switches.
                            changer.Column = x;
                            break;
                        case '<':
                        case '>':
                            Robot(room, x, y, token == '<', cx, cy);
                            break;
                        default: throw new FormatException("unknown thing '" + token + "' in a map cell");
                    }
            }
        // After every cell is built, each floor button is linked to every beam and block trap in
        // the level; robots are not included.
        foreach (var button in buttons) button.Switches = traps.ToArray();
    }

    static Room Room(string name, Transform level, float x)
    {
        var room = Obj(name, level, x, RoomTop).AddComponent<Room>();
        // Five floors of six empty cells each, filled by BuildRooms.
        room.RoomCells = Enumerable.Range(0, 5).Select(i => new Room.SerealizedCells { FloorCell = new Room.Cell[6] }).ToArray();
        return room;
    }

    static void Hero(string name, int direction, Room room, int x, int y, Room.Cell cell)
    {
        // Heroes are not parented to a room; they stand at the cell's world position, raised by
        // 0.1.
        var go = Obj(name, null, cell.Root.position.x, cell.Root.position.y + 0.1f);
        var hero = go.AddComponent<PlayerBehaviour>();
        // Detective gets direction 1 and Girl -1.
        hero.PositiveDirection = direction;
        hero.MyRoom = room;
        hero.x = x;
        hero.y = y;
        hero.PlayerSprite = Sprite("Sprite", go.transform).transform;
        hero.Shadow = Obj("Shadow", go.transform).transform;
        hero.LiftEasyType = hero.LiftDownEasyType = iTween.EaseType.easeInOutQuad;
        hero.FallEaseType = iTween.EaseType.easeInQuad;
        hero.LiftSpeed = 1.5f;
        hero.FallTime = 0.6f;
        hero.AnimSpeed = 1;
        hero.Anim2XSpeed = 2;
        hero.ShadowOffset = 0.1f;
        // The catch, win and fall-end clips call SayLoose, OnWin and OnFallEnd when they finish.
        Animated<Animator>(go, Walk(hero.WalkRight), Walk(hero.WalkLeft), Clip(hero.Catched, 1, "SayLoose", 1),
            Clip(hero.WinAnim, 1, "OnWin", 1), Clip(hero.FallStart, 0.6f), Clip(hero.FallEnd, 0.4f, "OnFallEnd", 0.4f));
    }

    static AnimationClip Walk(string name)
    {
        // A step fires SetUpdatePos halfway, at 0.3 s, and OnMoveAnimationEnd at its 0.6 s end.
        var clip = Clip(name, 0.6f, "SetUpdatePos", 0.3f);
        clip.AddEvent(new AnimationEvent { functionName = "OnMoveAnimationEnd", time = 0.6f });
        return clip;
    }

    static void Robot(Room room, int x, int y, bool left, float cx, float cy)
    {
        var robot = Clickable<RobotBehaviour>("Robot", room.transform, cx, cy, -0.5f);
        robot.MyRoom = room;
        robot.x = x;
        robot.y = y;
        robot.IsLeft = left;
        robot.MoveTime = 1;
        robot.From = Color.white;
        robot.To = Clear;
        // Move and react clips last 1 s; the two turn clips call OnTurnEnd at their 0.5 s end.
        Animated<Animator>(robot.gameObject, new[] { "MoveLeft", "MoveRight", "ReactLeft", "ReactRight" }.Select(n => Clip(n, 1))
            .Concat(new[] { Clip("TurnToLeft", 0.5f, "OnTurnEnd", 0.5f), Clip("TurnToRight", 0.5f, "OnTurnEnd", 0.5f) }).ToArray());
    }

    static void Tutorial()
    {
        var tutorial = Obj("Tutorial", null, 0, 0, -4).AddComponent<TutorialManager>();
        // Each TutorialTooltips field gets a tooltip object with an image child, a 4 s life and a
        // fade to clear, starting inactive.
        foreach (var f in typeof(TutorialManager).GetFields().Where(f => f.FieldType == typeof(TutorialTooltips)))
        {
            var tip = Obj(f.Name, tutorial.transform).AddComponent<TutorialTooltips>();
            Sprite(f.Name + "Image", tip.transform);
            tip.TimeToDie = 4;
            tip.From = Color.white;
            tip.To = Clear;
            tip.gameObject.SetActive(false);
            f.SetValue(tutorial, tip);
        }
        tutorial.TimeToArrowSpawn = 1;
        tutorial.TimeToSwipeSpawn = 2;
        tutorial.RedBlink = Sprite("RedBlink", tutorial.transform);
        tutorial.BlinkColor = new Color(1, 0, 0);
        tutorial.RedBlinkOneTime = 0.3f;
        tutorial._isFirstTutor = true;
        // The detective text is placed under the manager's WebPart.
        tutorial.DetectiveText = Text("DetectiveText", tutorial.WebPart.transform);
    }
}
