/*
 * Builds each remaining scene and the shared prefabs from code, then maps scene names to their
 * builders so the engine can load them by name. Each builder creates objects with the Build
 * helpers, fills the fields its scripts read and hooks every button to the script method it calls;
 * panels that must point at each other are assigned after both exist. Menu is the largest: menu
 * dice, a game panel with four seats, a settings bar that opens the player list, dice selector,
 * rules and volume panels, a leaderboard bar that leaves through the fader, and two profile
 * editors, all gathered last into the menu script. The Prefabs half builds each shared object
 * once, caches it and registers it through Engine.MakePrefab.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Each scene built in code as its scene file would hold it: objects, components, wired fields,
/// buttons calling what the inspector would call, and named placeholder sprites and clips.
/// </summary>
static partial class Scenes
{
    public static void Register()
    {
        // Consent is the scene GameConsole loads first.
        Engine.RegisterScene("Consent", Consent);
        Engine.RegisterScene("Intro", Intro);
        // The name "Start" builds Menu, so loading "Start" shows the main menu.
        Engine.RegisterScene("Start", Menu);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("Leaderboard", Leaderboard);
        Engine.RegisterScene("RulesInfo", RulesInfo);
        Engine.RegisterScene("Rules", Rules);
        Engine.RegisterScene("NGame", NGame);
    }

    static void Consent()
    {
        // All four consent buttons sit under one group, so when that group stops blocking input,
        // none of them can be tapped.
        var panel = Group("ConsentPanel", Obj("Canvas").transform);
        var consent = Obj("Consent").Add<Consent>();
        consent.cgroup = panel;
        Btn("Agree", panel.transform, consent.Agree);
        Btn("Disagree", panel.transform, consent.Disagree);
        Btn("Premium", panel.transform, consent.GetPremium);
        Btn("LearnMore", panel.transform, consent.LearnMore);
    }

    static void Intro()
    {
        var logo = Img("Logo", Obj("Canvas").transform, "logo");
        // The logo starts fully transparent; look still lists it, with " alpha 0" after its
        // sprite.
        logo.color = new Color(1, 1, 1, 0);
        var intro = Obj("Intro").Add<PreStart>();
        intro.soundManager = Prefabs.SoundManager;
        intro.transformFunctions = Prefabs.TransformFunctions;
        intro.iveLogo = logo;
    }

    static DarkFader Fader(Transform canvas)
    {
        var fader = Obj("DarkFader", canvas).Add<DarkFader>();
        // The blocker has no sprite, so look shows it by its colour alpha only.
        fader.blocker = Img("Blocker", fader.transform, null);
        fader.blocker.color = Color.black;
        return fader;
    }

    /// <summary>A panel hidden at first, as a canvas group at alpha 0 would be.</summary>
    static CanvasGroup Hidden(string name, Transform parent, float x = 0, float y = 0)
    {
        var group = Group(name, parent, x, y);
        group.alpha = 0;
        // All three values are cleared, so look skips the panel and tap refuses its buttons until
        // a script opens it.
        group.blocksRaycasts = group.interactable = false;
        return group;
    }

    static void Menu()
    {
        // The camera stands 10 units back from the origin on z.
        var camera = Obj("Main Camera", null, 0, 0, -10);
        camera.Add<Camera>();
        camera.Add<StartMenuCamera>();
        camera.Add<UiCam>();
        Obj("Decoration", null, 0, -3, 4).Add<MC_AutoRotate>().rotation = new Vector3(0, 30, 0);
        Box("Backdrop", "Untagged", null, new Vector3(0, 0, 8), new Vector3(20, 20, 2));
        var dice = new SimpleDiceHandler[3];
        for (int i = 0; i < 3; i++)
        {
            // The three menu dice sit at x -2, 0, 2; y 1, 0, -1; z 0, 2, 4.
            var die = Obj("MenuDie" + (i + 1), null, 2 * i - 2, 1 - i, 2 * i);
            dice[i] = die.Add<SimpleDiceHandler>();
            dice[i].trans = die.transform;
            dice[i].rbody = die.Add<Rigidbody>();
            die.Add<BoxCollider>();
            dice[i].renderers = Meshes(die.transform);
        }

        var canvas = Obj("Canvas").transform;
        var gamePanel = Group("GamePanel", canvas, -275, 1.559998f).gameObject.Add<UIGamePanel>();
        gamePanel.mainGroup = gamePanel.GetComponent<CanvasGroup>();
        gamePanel.rectTrans = (RectTransform)gamePanel.transform;
        gamePanel.playerButtons = new UIPlayerButton[4];
        for (int i = 0; i < 4; i++)
        {
            // Each seat is a separate copy of the seat-button prefab, renamed Seat1 to Seat4, as
            // in the game scene.
            gamePanel.playerButtons[i] = Object.Instantiate(Prefabs.PlayerButton).GetComponent<UIPlayerButton>();
            gamePanel.playerButtons[i].name = "Seat" + (i + 1);
            gamePanel.playerButtons[i].transform.SetParent(gamePanel.transform, false);
        }
        Btn("StartButton", gamePanel.transform, gamePanel.StartGame);

        var settings = Group("SettingsBar", canvas, 0, -200).gameObject.Add<UISettings>();
        settings.mainGroup = settings.GetComponent<CanvasGroup>();
        settings.gamePanel = gamePanel;
        Btn("Players", settings.transform, settings.OpenPlayerList);
        Btn("Dice", settings.transform, settings.OpenDiceSelector);
        Btn("Rules", settings.transform, settings.OpenRules);
        Btn("Volume", settings.transform, settings.OpenVolume);
        Btn("Help", settings.transform, settings.OpenHelp);

        var fader = Fader(canvas);
        var leaderboard = Group("LeaderboardBar", canvas, 0, 200).gameObject.Add<UILeaderboard>();
        leaderboard.mainGroup = leaderboard.GetComponent<CanvasGroup>();
        // Both buttons go through the fader, which is given a registered scene name to load.
        Btn("Leaderboard", leaderboard.transform, () => fader.FadeToBlackAndLoadScene("Leaderboard"));
        Btn("RulesPage", leaderboard.transform, () => fader.FadeToBlackAndLoadScene("RulesInfo"));
        // Settings and the game panel share one leaderboard bar; settings reaches the other panels
        // through its fields.
        settings.leaderboardPanel = gamePanel.leaderboardPanel = leaderboard;
        gamePanel.settingsPanel = settings;

        var createPlayer = EditPanel("Create", canvas);
        var picker = Group("PlayerPicker", canvas, -300, -120).gameObject.Add<UIPlayerPanel>();
        picker.mainGroup = picker.GetComponent<CanvasGroup>();
        picker.mainRect = (RectTransform)picker.transform;
        // Nine faces: four player, three computer and two no-player sprites.
        picker.btnFaces = Sheet("pick_player_1", "pick_player_2", "pick_player_3", "pick_player_4",
            "pick_computer_2", "pick_computer_3", "pick_computer_4", "pick_no_player_3", "pick_no_player_4");
        picker.btnGenericPlayer = Btn("GenericPlayer", picker.transform, () => picker.GenericPlayerClicked(100), "pick_player_1");
        picker.btnComputer = Btn("Computer", picker.transform, () => picker.GenericPlayerClicked(1000), "pick_computer_2");
        picker.btnNoPlayer = Btn("NoPlayer", picker.transform, () => picker.GenericPlayerClicked(-100), "pick_no_player_3");
        Btn("CancelPick", picker.transform, picker.CancelAction_Clicked);
        picker.scrollContentRectTransform = Ui("PickerContent", picker.transform);
        picker.scrollAreaContent = picker.scrollContentRectTransform.gameObject;
        // The picker fills its list from the same seat-button prefab the seats use.
        picker.UIPlayerBtn = Prefabs.PlayerButton;
        picker.newPlayerPanel = createPlayer;
        picker.gamePanel = gamePanel;
        gamePanel.playerPanel = picker;

        var list = Group("PlayerList", canvas).gameObject.Add<UIPlayerList>();
        list.mainGroup = list.GetComponent<CanvasGroup>();
        Btn("ClosePlayerList", list.transform, list.Close);
        Btn("NewProfile", list.transform, list.CreateNewPlayer);
        list.scrollContentRectTransform = Ui("PlayerListContent", list.transform);
        list.scrollContent = list.scrollContentRectTransform.gameObject;
        list.prefabPlayerListItem = Prefabs.PlayerListItem;
        list.panelCreatePlayer = createPlayer;
        // The create editor is shared by the picker and the list, while this edit editor belongs
        // to the list alone.
        list.panelEditPlayer = EditPanel("Edit", canvas);
        settings.playerList = list;

        var selector = Group("DiceSelector", canvas, 700, 0).gameObject.Add<UIDiceSelector>();
        selector.mainGroup = selector.GetComponent<CanvasGroup>();
        selector.mainRect = (RectTransform)selector.transform;
        for (int i = 0; i < 6; i++)
        {
            // The copy gives each lambda its own value; a for-loop variable is one shared
            // variable, so without the copy every button would call SelectDice(6).
            int matId = i;
            Btn("Dice" + i, selector.transform, () => selector.SelectDice(matId), "dice_" + i);
        }
        settings.diceSelector = selector;

        var rules = Group("RulesPanel", canvas).gameObject.Add<UIRules>();
        rules.mainGroup = rules.GetComponent<CanvasGroup>();
        rules.osToggleGroup = rules.gameObject.Add<ToggleGroup>();
        // Eight toggles in this order, all direct children of the rules panel.
        rules.ruleTogglers = new[] { "AutoSelect", "GoalPenalty", "SixFreeRoll", "Enter0", "Enter250", "Enter500", "Enter750", "Enter1000" }
            .Select(n => Ui(n, rules.transform).gameObject.Add<Toggle>()).ToArray();
        Btn("CloseRules", rules.transform, rules.Close);
        settings.rulesPanel = rules;

        var volume = Group("VolumePanel", canvas, -400, 0).gameObject.Add<UIVolume>();
        volume.mainGroup = volume.GetComponent<CanvasGroup>();
        volume.mainRect = (RectTransform)volume.transform;
        volume.slider = VolumeSlider(volume.transform, volume.UpdateVolume);
        Btn("CloseVolume", volume.transform, volume.Close);
        settings.volumePanel = volume;

        var menu = Obj("Menu").Add<StartMenuNew>();
        menu.transformFunctions = Prefabs.TransformFunctions;
        menu.soundManager = Prefabs.SoundManager;
        menu.darkFader = fader;
        menu.gamePanel = gamePanel;
        menu.dice = dice;
        // Six materials, dice_0 to dice_5, matching the six selector buttons by index.
        menu.diceMaterials = Enumerable.Range(0, 6).Select(i => new Material("dice_" + i)).ToArray();
        gamePanel.game = picker.game = selector.game = menu;
    }

    /// <summary>The volume slider; its range is the mixer's, in decibels.</summary>
    static Slider VolumeSlider(Transform parent, System.Action changed)
    {
        var slider = Ui("VolumeSlider", parent).gameObject.Add<Slider>();
        // From -80 to 0 dB: 0 is full level and -80 is the bottom of the range.
        slider.minValue = -80;
        slider.maxValue = 0;
        // The listener discards the new value and only calls changed.
        slider.onValueChanged.AddListener(_ => changed());
        return slider;
    }

    /// <summary>A profile editor (create or edit) with its confirm panel beside it.</summary>
    static UIEditPlayer EditPanel(string prefix, Transform canvas)
    {
        // The prefix ("Create" or "Edit") keeps every object name distinct between the two
        // editors, so commands can address either one.
        var panel = Group(prefix + "Player", canvas).gameObject.Add<UIEditPlayer>();
        panel.mainGroup = panel.GetComponent<CanvasGroup>();
        panel.groupEditor = Group(prefix + "Editor", panel.transform);
        panel.playerNameInput = Ui(prefix + "Name", panel.groupEditor.transform).gameObject.Add<InputField>();
        Btn(prefix + "Save", panel.groupEditor.transform, panel.SavePlayer);
        Btn(prefix + "Delete", panel.groupEditor.transform, panel.DeletePlayer);
        Btn(prefix + "Cancel", panel.transform, panel.CancelAction);
        // The limit notice starts hidden, so it neither shows nor takes taps until a script opens
        // it.
        panel.groupLimitInfo = Hidden(prefix + "LimitInfo", panel.transform);
        Label(prefix + "LimitText", panel.groupLimitInfo.transform, "All 25 player slots are in use");
        // The confirm panel hangs from the canvas, not from the editor, so the editor's group
        // alpha and interactability do not reach it.
        var confirm = Group(prefix + "Confirm", canvas).gameObject.Add<UIConfirm>();
        confirm.mainGroup = confirm.GetComponent<CanvasGroup>();
        confirm.txtHeadline = Label(prefix + "ConfirmText", confirm.transform);
        Btn(prefix + "ConfirmYes", confirm.transform, confirm.ConfirmChoice);
        Btn(prefix + "ConfirmNo", confirm.transform, confirm.CancelChoice);
        panel.confirmPanel = confirm;
        return panel;
    }
}

/// <summary>The prefabs: objects outside any scene that the scripts instantiate.</summary>
static partial class Prefabs
{
    /// <summary>
    /// Template caches; each is built once, on first use.
    /// </summary>
    static GameObject transformFunctions, soundManager, playerButton, playerListItem;

    public static GameObject TransformFunctions => transformFunctions ??= Make(() => Obj("TransformFunctions").Add<TransformFunctions>());

    /// <summary>The sound manager with its music and effects sources, 17 effects and 4 tracks.</summary>
    public static GameObject SoundManager => soundManager ??= Make(() =>
    {
        var manager = Obj("SoundManager").Add<SoundManager>();
        // Seventeen effect clips, each prefixed "sfx_", and four music tracks prefixed "music_".
        manager.masterMixer = new AudioMixer("MasterMixer");
        manager.sfxClips = new[] { "dice_1", "dice_2", "dice_3", "felt_1", "felt_2", "wood_1", "wood_2", "wood_3",
            "score_small", "score_big", "score_bigger", "score_great", "score_huge", "cheer", "bust", "refuse", "points" }
            .Select(n => new AudioClip("sfx_" + n)).ToArray();
        manager.musicTracks = new[] { "game", "win", "menu", "intro" }.Select(n => new AudioClip("music_" + n)).ToArray();
        manager.musicSource = Obj("Music", manager.transform).Add<AudioSource>();
        // Only the music source loops; the effects source keeps the default.
        manager.musicSource.loop = true;
        manager.sfxSource = Obj("Effects", manager.transform).Add<AudioSource>();
        return manager;
    });

    /// <summary>A seat button, also used for the picker's list.</summary>
    public static GameObject PlayerButton => playerButton ??= Make(() =>
    {
        // With no parent, the seat button is a root UI object, as a prefab's top object is.
        var button = Ui("PlayerButton", null).gameObject.Add<UIPlayerButton>();
        button.btnSprites = Sheet("seat_new_player", "seat_profile", "seat_player_1", "seat_player_2", "seat_player_3", "seat_player_4",
            "seat_computer_2", "seat_computer_3", "seat_computer_4", "seat_empty_2", "seat_empty_3", "seat_empty_4");
        // Both images start without a sprite.
        button.imgCustom = Img("Custom", button.transform, null);
        button.imgGeneric = Img("Generic", button.transform, null);
        button.customText = Label("Name", button.transform);
        button.gameObject.Add<Button>().onClick.AddListener(button.GotClicked);
        return button;
    });

    public static GameObject PlayerListItem => playerListItem ??= Make(() =>
    {
        var item = Ui("PlayerListItem", null).gameObject.Add<UIPlayerListItem>();
        // The background image sits on the item's root object, next to its button.
        item.bgImg = item.gameObject.Add<Image>();
        item.bgImg.sprite = new Sprite("list_row");
        item.txtPlayerName = Label("PlayerName", item.transform);
        item.gameObject.Add<Button>().onClick.AddListener(item.Clicked);
        return item;
    });

    /// <summary>
    /// The builder runs once per call, and the engine turns the component's whole object into a
    /// prefab; the ??= caches above keep each builder to one call.
    /// </summary>
    static GameObject Make(System.Func<Component> build) => Engine.MakePrefab(build().gameObject);
}
