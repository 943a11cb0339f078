/*
 * Exercises the Start menu: the seat buttons and player picker, creating, renaming and deleting
 * profiles, the dice selector, the rules and volume panels, help and starting a game. Most tests
 * begin with Menu(), a fresh save loaded into Start and run for 2 s, then script taps with short
 * waits so that panel fades can finish. Some tests first write settings through ApplicationStatic
 * and save them, so that the menu reads them on load. Results are checked on scene objects found
 * by name, and by reloading the settings from disk.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static GameConsole Menu() => Play.Scene("Start", 2);

    /// <summary>
    /// Reports the sprite the seat shows: the generic image when it is enabled, otherwise the
    /// custom profile image.
    /// </summary>
    static string Sprite(string seat) => Play.Find<UIPlayerButton>(seat).imgGeneric.enabled
        ? Play.Find<UIPlayerButton>(seat).imgGeneric.sprite.name : Play.Find<UIPlayerButton>(seat).imgCustom.sprite.name;

    static float Alpha(string name) => Play.Find<CanvasGroup>(name).alpha;

    /// <summary>
    /// The menu die shows the one renderer that is enabled; Single throws if none or more than one
    /// is enabled.
    /// </summary>
    static string MenuDiceMaterial() => Play.Find<SimpleDiceHandler>("MenuDie1").renderers.Single(r => r.enabled).material.name;

    [Fact]
    public void TheMenuOpensWithItsMusicTheSavedSeatsAndTheSavedDice()
    {
        var game = Play.Fresh();
        ApplicationStatic.LoadSettings();
        ApplicationStatic.SetDiceIndex(3);
        ApplicationStatic.SaveGameSettings();
        game.Do("scene Start\nwait 2");

        Assert.Equal(2, SoundManager.instance.TrackPlaying);
        Assert.Equal(0, Play.Find<Image>("Blocker").color.a);
        // The panel's resting position with two seats filled. It moves to x 272 once a third seat
        // is taken and returns to 165 when that seat is emptied.
        Assert.Equal(new Vector2(165, 1.559998f), ((RectTransform)Play.Find<UIGamePanel>("GamePanel").transform).anchoredPosition);
        // A fresh save seats player 1 and computer 2 and leaves seats 3 and 4 empty.
        Assert.Equal(new[] { "seat_player_1", "seat_computer_2", "seat_empty_3", "seat_empty_4" },
            new[] { "Seat1", "Seat2", "Seat3", "Seat4" }.Select(Sprite));
        Assert.Equal("dice_3", MenuDiceMaterial());
    }

    [Fact]
    public void ThePickerSetsASeatAndTheThirdSeatDecidesTheFourth()
    {
        var game = Menu();
        game.Do("tap Seat3\nwait 0.5");
        // While the picker is open the game panel dims to 0.3 and its start button cannot be
        // tapped.
        Assert.Equal(0.3f, Alpha("GamePanel"), 3);
        Assert.Contains("can't be tapped", game.Run("tap StartButton"));

        game.Do("tap Computer\nwait 0.6");
        // The seat value encodes the choice: 3000 means a computer at seat 3 (see the decoding
        // test at the end).
        Assert.Equal(3000, Play.Find<UIPlayerButton>("Seat3").playerValue);
        Assert.Equal("seat_computer_3", Sprite("Seat3"));
        Assert.Equal(272, ((RectTransform)Play.Find<UIGamePanel>("GamePanel").transform).anchoredPosition.x);
        Assert.Equal(1, Alpha("GamePanel"));

        // After seat 4 is filled, emptying seat 3 empties seat 4 as well, so the fourth seat
        // depends on the third.
        game.Do("tap Seat4\nwait 0.5\ntap GenericPlayer\nwait 0.6\ntap Seat3\nwait 0.5\ntap NoPlayer\nwait 0.6");
        Assert.Equal(-3, Play.Find<UIPlayerButton>("Seat3").playerValue);
        Assert.Equal(-4, Play.Find<UIPlayerButton>("Seat4").playerValue);
        Assert.Equal(165, ((RectTransform)Play.Find<UIGamePanel>("GamePanel").transform).anchoredPosition.x);
    }

    [Fact]
    public void ProfilesAreCreatedRenamedAndDeletedAndASeatLosesADeletedProfile()
    {
        var game = Menu();
        // The create panel saves the typed name into slot 0, the first free slot in a fresh save.
        game.Do("tap Seat1\nwait 0.5\ntap PlayerButton(Clone) 1\nwait 0.5\ntype CreateName Ann\ntap CreateSave\nwait 0.5");
        Assert.True(ApplicationStatic.GetPlayerInUse(0));
        Assert.Equal("Ann", Play.All<UIPlayerButton>().Last().GetPlayerName());

        // Choosing the new profile's button seats it; the seat value then becomes the profile's
        // slot, 0.
        game.Do("tap PlayerButton(Clone) 2\nwait 0.6");
        Assert.Equal(0, Play.Find<UIPlayerButton>("Seat1").playerValue);
        Assert.Equal("seat_profile", Sprite("Seat1"));

        game.Do("tap Players\nwait 0.5\ntap PlayerListItem(Clone)\nwait 0.5\ntype EditName Anna Lee\ntap EditSave\nwait 0.5");
        // Reloading from disk shows that the rename was saved and not only displayed.
        ApplicationStatic.LoadSettings();
        Assert.Equal("Anna Lee", ApplicationStatic.GetPlayerName(0));
        Assert.Equal("Anna Lee", Play.Find<Text>("PlayerName").text);

        // Answering No at the delete confirmation leaves the profile in use.
        game.Do("tap PlayerListItem(Clone)\nwait 0.5\ntap EditDelete\nwait 0.5\ntap EditConfirmNo\nwait 0.5");
        Assert.True(ApplicationStatic.GetPlayerInUse(0));
        game.Do("tap EditDelete\nwait 0.5\ntap EditConfirmYes\nwait 0.5");
        ApplicationStatic.LoadSettings();
        Assert.False(ApplicationStatic.GetPlayerInUse(0));
        // Deleting the seated profile resets seat 1 to 100, the value of generic player 1.
        Assert.Equal(100, Play.Find<UIPlayerButton>("Seat1").playerValue);
    }

    [Fact]
    public void WithAllSlotsInUseTheCreatePanelShowsTheLimitInfo()
    {
        var game = Play.Fresh();
        ApplicationStatic.LoadSettings();
        // Marks slots 0 to 24 in use, which the test expects to leave no free slot for a new
        // profile.
        for (int i = 0; i < 25; i++) ApplicationStatic.SetPlayerInUse(i, true);
        ApplicationStatic.SavePlayerSettings();
        game.Do("scene Start\nwait 2\ntap Players\nwait 0.5\ntap NewProfile\nwait 0.5");

        Assert.Equal(1, Alpha("CreateLimitInfo"));
        Assert.Equal(0, Alpha("CreateEditor"));
        game.Do("tap CreateCancel\nwait 0.5");
        Assert.Equal(1, Alpha("PlayerList"));
    }

    [Fact]
    public void TheDiceSelectorSavesTheDiceAndDressesTheMenuDice()
    {
        var game = Menu();
        // Choosing Dice4 dresses the menu die with dice_4 and saves index 4 at once, with no close
        // step.
        game.Do("tap Dice\nwait 0.5\ntap Dice4\nwait 0.5");
        Assert.Equal("dice_4", MenuDiceMaterial());
        ApplicationStatic.LoadSettings();
        Assert.Equal(4, ApplicationStatic.GetDiceIndex());
        Assert.Equal(1, Alpha("SettingsBar"));
        game.Do("tap Dice\nwait 0.5\ntap Dice5\nwait 0.5");
        Assert.Equal("dice_5", MenuDiceMaterial());
    }

    [Fact]
    public void TheRulesAreShownSavedOnCloseAndShownAgain()
    {
        var game = Menu();
        game.Do("tap Rules\nwait 0.5");
        Assert.True(Play.Find<Toggle>("AutoSelect").isOn);
        Assert.True(Play.Find<Toggle>("Enter1000").isOn);

        // AutoSelect starts on and SixFreeRoll starts off, so each tap flips it; closing the rules
        // panel is the step that saves.
        game.Do("tap AutoSelect\ntap SixFreeRoll\ntap Enter250\ntap CloseRules\nwait 0.5");
        ApplicationStatic.LoadSettings();
        Assert.False(ApplicationStatic.GetRule(0));
        Assert.True(ApplicationStatic.GetRule(2));
        Assert.Equal(250, ApplicationStatic.GetScoreBeforeSave());

        game.Do("tap Rules\nwait 0.5");
        Assert.True(Play.Find<Toggle>("Enter250").isOn);
        Assert.False(Play.Find<Toggle>("Enter1000").isOn);
        Assert.True(Play.Find<Toggle>("SixFreeRoll").isOn);
    }

    [Fact]
    public void AnEntryScoreOutsideTheChoicesShowsAs1000()
    {
        var game = Play.Fresh();
        ApplicationStatic.LoadSettings();
        // 300 matches none of the entry score toggles, so the rules panel falls back to showing
        // 1000.
        ApplicationStatic.SetScoreBeforeSave(300);
        ApplicationStatic.SaveGameSettings();
        game.Do("scene Start\nwait 2\ntap Rules\nwait 0.5");
        Assert.True(Play.Find<Toggle>("Enter1000").isOn);
    }

    [Fact]
    public void TheVolumeSliderSetsTheMixerAndIsSavedOnClose()
    {
        var game = Menu();
        // A single slider sets both the music and the sound mixer values.
        game.Do("tap Volume\nwait 0.5\nset VolumeSlider -20");
        Assert.Equal(-20, SoundManager.instance.masterMixer.values["MusicVol"]);
        Assert.Equal(-20, SoundManager.instance.masterMixer.values["SoundVol"]);
        game.Do("tap CloseVolume\nwait 0.5");
        ApplicationStatic.LoadSettings();
        Assert.Equal(-20, ApplicationStatic.GetMusicVolume());
        Assert.Equal(-20, ApplicationStatic.GetSoundVolume());
    }

    [Fact]
    public void HelpOpensTheHelpAddress()
    {
        // Help returns the console's report of the address it opened.
        Assert.Equal("opened http://games-help.example/games/10k/", Menu().Do("tap Help"));
    }

    [Fact]
    public void StartSavesTheSeatsAndLoadsTheGameAfterTheFade()
    {
        var game = Menu();
        // After Start is tapped the scene is still Start at 1 s and is Game by 1.6 s, once the
        // fade has ended.
        game.Do("tap Seat3\nwait 0.5\ntap Computer\nwait 0.6\ntap StartButton\nwait 1");
        Assert.Equal("Start", Engine.SceneName);
        game.Do("wait 0.6");
        Assert.Equal("Game", Engine.SceneName);
        // The seat values handed to the game: player 1 (100), computer 2 (2000), computer 3 (3000)
        // and empty seat 4 (-4).
        Assert.Equal(new[] { 100, 2000, 3000, -4 }, ApplicationStatic.playerInt);
        ApplicationStatic.LoadSettings();
        Assert.Equal(3000, ApplicationStatic.GetPlayerIndexForButton(2));
    }

    [Fact]
    public void SeatValuesDecodeAsComputerPlayerProfileOrEmpty()
    {
        Menu();
        ApplicationStatic.SetPlayerName(7, "Kim");
        var seat = Play.Find<UIPlayerButton>("Seat1");
        // As these four cases show, 2000 decodes as Computer 2 (mode 2), 300 as Player 3 (mode 1),
        // 7 as profile slot 7 with its custom image, and -4 as empty seat 4 (mode 0).
        seat.SetFromId(2000);
        Assert.Equal((2, "Computer 2", "seat_computer_2"), (seat.mode, seat.GetPlayerName(), seat.imgGeneric.sprite.name));
        seat.SetFromId(300);
        Assert.Equal((1, "Player 3", "seat_player_3"), (seat.mode, seat.GetPlayerName(), seat.imgGeneric.sprite.name));
        seat.SetFromId(7);
        Assert.Equal((1, "Kim", true), (seat.mode, seat.GetPlayerName(), seat.isCustom));
        seat.SetFromId(-4);
        Assert.Equal((0, false, "seat_empty_4"), (seat.mode, seat.hasPlayer, seat.imgGeneric.sprite.name));
    }
}
