/*
 * Builds four scenes and the two die prefabs in code. Game lays out the table colliders, four
 * seats, the turn, keep, game-options and exit panels, the win burst and the cameras, then wires
 * them all into one Game component and points each panel back at it. Leaderboard, RulesInfo and
 * Rules are short screens whose buttons leave them, and NGame sets up a field, a cup with six
 * holders and a player for the physics prototype. Each die prefab is built on first use, cached in
 * a static field and registered through Make, so later scenes share one template.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    /// <summary>The game: table, dice, four seats, the turn and keep panels, options and the win burst.</summary>
    static void Game()
    {
        var table = Obj("TableArea").transform;
        // The table is centred at x 6, z 10; the walls are 6 thick, so their inner faces sit at x
        // -5 and 17 (22 apart) and at z -3 and 22 (25 apart), inside the table's 40-unit span.
        Box("Table", "Felt", table, new Vector3(6, -1, 10), new Vector3(40, 2, 40));
        Box("WallBack", "Wood", table, new Vector3(6, 5, 25), new Vector3(40, 12, 6));
        Box("WallFront", "Wood", table, new Vector3(6, 5, -6), new Vector3(40, 12, 6));
        Box("WallLeft", "Wood", table, new Vector3(-8, 5, 10), new Vector3(6, 12, 40));
        Box("WallRight", "Wood", table, new Vector3(20, 5, 10), new Vector3(6, 12, 40));

        var canvas = Obj("Canvas").transform;
        var mainUI = Group("MainUI", canvas);
        var players = new Player[4];
        for (int i = 0; i < 4; i++)
        {
            // Seats stack 108 apart at x -300: y -60, -168, -276 and -384.
            var rect = Ui("Player" + (i + 1), mainUI.transform, -300, -60 - 108 * i);
            players[i] = rect.gameObject.Add<Player>();
            players[i].mainRect = rect;
            players[i].txtScore = Label("Score", rect, "0");
            players[i].txtScoreRemaining = Label("Remaining", rect, "10000");
            // Each seat gets its own copy of the seat-button prefab, renamed Seat1 to Seat4 so
            // commands can name them apart; SetParent with false keeps the copy's local layout.
            players[i].playerButton = Object.Instantiate(Prefabs.PlayerButton).GetComponent<UIPlayerButton>();
            players[i].playerButton.name = "Seat" + (i + 1);
            players[i].playerButton.transform.SetParent(rect, false);
        }
        var sessionText = Label("SessionText", mainUI.transform);
        var sessionPointText = Label("SessionPoints", mainUI.transform);

        // The turn options and the dice keeper share one spot, 365, 162.
        var options = Group("PlayerOptions", canvas, 365, 162).gameObject.Add<UIPlayerOptions>();
        options.mainGroup = options.GetComponent<CanvasGroup>();
        options.mainRect = (RectTransform)options.transform;
        options.btnFaces = Sheet("opt_take_points", "opt_take_dice", "opt_next_player");
        // Option1 reports index 0 and Option2 index 1 to Button_Activated; btnFaces holds three
        // faces in its own order.
        options.buttons = new[]
        {
            Btn("Option1", options.transform, () => options.Button_Activated(0), "opt_take_dice").image,
            Btn("Option2", options.transform, () => options.Button_Activated(1), "opt_take_points").image
        };
        options.rectButton1 = options.buttons[0].rectTransform;
        options.rectButton2 = options.buttons[1].rectTransform;

        var keeper = Group("DiceKeeper", canvas, 365, 162).gameObject.Add<UIDiceKeeper>();
        keeper.mainGroup = keeper.GetComponent<CanvasGroup>();
        keeper.mainRect = (RectTransform)keeper.transform;
        // Six face sprites followed by the saved sprite, seven in all, shared by every keep slot.
        var faces = Sheet("keep_face_1", "keep_face_2", "keep_face_3", "keep_face_4", "keep_face_5", "keep_face_6", "keep_saved");
        keeper.buttons = new UIDiceKeepBtn[6];
        for (int i = 0; i < 6; i++)
        {
            // Keep slots run 50 apart downward, from y 0 to -250.
            var slot = Ui("Keep" + (i + 1), keeper.transform, 0, -50 * i).gameObject.Add<UIDiceKeepBtn>();
            slot.parent = keeper;
            slot.mainRect = (RectTransform)slot.transform;
            slot.faces = faces;
            slot.dice = Img("Face", slot.transform, "keep_face_1");
            slot.marker = Img("Marker", slot.transform, "keep_marker");
            slot.gameObject.Add<Button>().onClick.AddListener(slot.Clicked);
            keeper.buttons[i] = slot;
        }
        keeper.txtScore = Label("KeepScore", keeper.transform);
        // With no sprite given, Btn names it "btn_keepdone" from the button name.
        Btn("KeepDone", keeper.transform, keeper.Finalize);

        var gameOptions = Group("GameOptions", canvas, 132, -60).gameObject.Add<UIGameOptions>();
        gameOptions.mainGroup = gameOptions.GetComponent<CanvasGroup>();
        gameOptions.mainRect = (RectTransform)gameOptions.transform;
        gameOptions.slider = VolumeSlider(gameOptions.transform, gameOptions.UpdateVolume);
        Btn("Exit", gameOptions.transform, gameOptions.QueryExitGame);
        // The Options button sits directly on the canvas, outside the GameOptions group, so that
        // group's alpha and interactability never hide or block it.
        Btn("Options", canvas, gameOptions.Toggle);
        var exit = Ui("ExitPanel", canvas, 212, -140).gameObject.Add<UIExitGame>();
        exit.mainRect = (RectTransform)exit.transform;
        // The exit panel and the options panel point at each other: opener here, exitGamePanel
        // below.
        exit.opener = gameOptions;
        Btn("ExitYes", exit.transform, exit.ExitGame);
        Btn("ExitNo", exit.transform, exit.CancelAction);
        gameOptions.exitGamePanel = exit;

        var burst = Obj("WinBurst").Add<MedievalBurst>();
        // Four cannons, each with a Barrel child, and four separate burst systems under the same
        // root.
        burst.cannons = Enumerable.Range(1, 4).Select(i =>
        {
            var cannon = Obj("Cannon" + i, burst.transform).Add<Cannon>();
            cannon.barrel = Obj("Barrel", cannon.transform).transform;
            return cannon;
        }).ToArray();
        burst.bursts = Enumerable.Range(1, 4).Select(i => Obj("Burst" + i, burst.transform).Add<ParticleSystem>()).ToArray();

        var camera = Obj("Main Camera");
        // CameraMain is added before the Camera component, which is added further down while the
        // Game fields are wired.
        var cameraMain = camera.Add<CameraMain>();
        var bgCamera = Obj("BG Camera").Add<Camera>();

        var game = Obj("Game").Add<Game>();
        game.dicePrefab = Prefabs.Die;
        game.gameOptions = gameOptions;
        // The chained assignment gives the exit panel and the options panel the same Game.
        exit.game = gameOptions.game = game;
        game.playerOptions = options;
        game.diceKeeper = keeper;
        game.winburst = burst.gameObject;
        game.players = players;
        game.sessionText = sessionText;
        game.sessionPointText = sessionPointText;
        game.mainUI = mainUI;
        game.cam = cameraMain;
        game.camMain = camera.Add<Camera>();
        game.camBG = bgCamera;
        game.transformFunctions = Prefabs.TransformFunctions;
        game.soundManager = Prefabs.SoundManager;
        // These back references can only be set now that the Game component exists.
        options.game = keeper.game = cameraMain.game = game;
        foreach (var player in players) player.parent = game;
    }

    static void Leaderboard()
    {
        var canvas = Obj("Canvas").transform;
        var board = Obj("Leaderboard").Add<Leaderbord>();
        board.soundManager = Prefabs.SoundManager;
        board.panels = Enumerable.Range(1, 5).Select(i =>
        {
            // Five rows from y 90 down to -150, 60 apart.
            var row = Ui("Row" + i, canvas, 0, 150 - 60 * i).gameObject.Add<LeaderboardPanel>();
            row.textFields = new[] { "Place", "Name", "Won", "Lost", "Played" }.Select(n => Label(n, row.transform)).ToArray();
            // The Place column is filled in as 1 to 5 at build time.
            row.textFields[0].text = i.ToString();
            return row;
        }).ToArray();
        Btn("Back", canvas, board.btnBack_Clicked);
        board.darkFader = Fader(canvas);
    }

    static void RulesInfo()
    {
        var canvas = Obj("Canvas").transform;
        Img("RulesText", canvas, "rules_page");
        var info = Obj("RulesInfo").Add<RulesInfo>();
        Btn("Exit", canvas, info.btnExit_Click);
        info.darkFader = Fader(canvas);
    }

    static void Rules()
    {
        var rules = Obj("Rules").Add<Rules>();
        rules.gameObject.Add<AudioSource>();
        rules.music = new AudioClip("music_rules");
        Img("RulesText", Obj("Canvas").transform, "rules_page");
        // The Rules object has no parent, so its root is itself and Back becomes its child rather
        // than part of the canvas.
        Btn("Back", rules.transform.root, rules.BackToMenu);
    }

    /// <summary>The physics prototype: a field fitted to the camera, the cup, six dice and a player.</summary>
    static void NGame()
    {
        // The camera sits 12 above the origin and is turned 90° about x, looking straight down.
        var camera = Obj("Main Camera", null, 0, 12, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        var field = Obj("Field").Add<NDiceField>();
        field.mainCam = camera.Add<Camera>();
        // All five boxes start as unit cubes at the origin; only the ground is a child of the
        // field, while the barriers stay at the root.
        field.ground = Box("Ground", "Untagged", field.transform, Vector3.zero, Vector3.one).transform;
        field.barrierTop = Box("BarrierTop", "Untagged", null, Vector3.zero, Vector3.one).transform;
        field.barrierBottom = Box("BarrierBottom", "Untagged", null, Vector3.zero, Vector3.one).transform;
        field.barrierLeft = Box("BarrierLeft", "Untagged", null, Vector3.zero, Vector3.one).transform;
        field.barrierRight = Box("BarrierRight", "Untagged", null, Vector3.zero, Vector3.one).transform;
        var cup = Obj("Cup", null, 0, 4.5f, 0).Add<NCup>();
        // Holders form three rows of two: x is -0.6 or 0.6 from i % 2, and z is -1.2, 0 or 1.2
        // from i / 2.
        cup.holders = Enumerable.Range(0, 6).Select(i => Obj("Holder" + (i + 1), cup.transform, 1.2f * (i % 2) - 0.6f, 0, 1.2f * (i / 2) - 1.2f).transform).ToArray();
        var game = Obj("NGame").Add<NGame>();
        game.diceField = field;
        game.diceCup = cup;
        game.dicePrefab = Prefabs.NDie;
        game.mainCam = field.mainCam;
        game.player = Obj("Player").Add<NPlayer>();
        cup.game = game;
    }
}

static partial class Prefabs
{
    /// <summary>
    /// Template caches; they are filled on first use.
    /// </summary>
    static GameObject die, nDie;

    /// <summary>The game's die: side markers at the face centres (face i+1 at sides[i]), highlight,
    /// two meshes, the six dice materials, seven sparks, a body and a box collider.</summary>
    public static GameObject Die => die ??= Make(() =>
    {
        var dice = Obj("Die").Add<Dice>();
        dice.tag = "Dice";
        // Opposite faces sum to 7: 1 and 6 lie on y (-0.5 and 0.5), 2 and 5 on z, 3 and 4 on x.
        var markers = new[] { new Vector3(0, -0.5f, 0), new Vector3(0, 0, -0.5f), new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 0, 0), new Vector3(0, 0, 0.5f), new Vector3(0, 0.5f, 0) };
        dice.sides = markers.Select((p, i) => Obj("Side" + (i + 1), dice.transform, p.x, p.y, p.z).transform).ToArray();
        dice.highlight = Obj("Highlight", dice.transform);
        dice.highlight.Add<MeshRenderer>();
        dice.renderers = Meshes(dice.transform);
        // Materials dice_0 to dice_5, indexed like the six buttons of the menu's dice selector.
        dice.diceMats = Enumerable.Range(0, 6).Select(i => new Material("dice_" + i)).ToArray();
        dice.sparks = Enumerable.Range(1, 7).Select(i => Obj("Spark" + i, dice.transform).Add<ParticleSystem>()).ToArray();
        // An empty array, so the die holds no sound effects.
        dice.soundfx = new AudioClip[0];
        dice.rbody = dice.gameObject.Add<Rigidbody>();
        dice.trans = dice.transform;
        dice.gameObject.Add<BoxCollider>();
        return dice;
    });

    /// <summary>The prototype's die: sensors read back the face that ClearRotation(n) gives.</summary>
    public static GameObject NDie => nDie ??= Make(() =>
    {
        var dice = Obj("NDie").Add<NDice>();
        // Here too opposite sensors sum to 7: 1 and 6 lie on z, 2 and 5 on y, 3 and 4 on x, with 2
        // on top.
        var sensors = new[] { new Vector3(0, 0, -0.5f), new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 0, 0), new Vector3(0, -0.5f, 0), new Vector3(0, 0, 0.5f) };
        dice.sensors = sensors.Select((p, i) => Obj("Sensor" + (i + 1), dice.transform, p.x, p.y, p.z).transform).ToArray();
        dice.rbody = dice.gameObject.Add<Rigidbody>();
        dice.gameObject.Add<BoxCollider>();
        var selector = Obj("Selector", dice.transform);
        dice.selector = selector.Add<NSelector>();
        dice.selector.selSprite = selector.Add<SpriteRenderer>();
        dice.selector.selSprite.sprite = new Sprite("selector");
        return dice;
    });
}
