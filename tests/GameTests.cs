using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>The game scene after the camera's fly-in, with the given saved settings.</summary>
    static GameConsole Table(Action settings = null, int seed = 1)
    {
        var game = Play.Fresh(seed);
        ApplicationStatic.playerInt = new[] { 100, 2000, -3, -4 };
        ApplicationStatic.LoadSettings();
        // The callback runs after LoadSettings and before both saves, so its changes are what gets
        // written before the scene loads.
        settings?.Invoke();
        ApplicationStatic.SaveGameSettings();
        ApplicationStatic.SavePlayerSettings();
        game.Do("scene Game\nwait 6");
        return game;
    }

    static Game Game => Play.Find<Game>("Game");
    /// <summary>
    /// Ordered by diceId so that indexes such as Dice[0], Take(2) and Skip(2) match the order in
    /// which Throw hands out faces.
    /// </summary>
    static Dice[] Dice => Play.All<Dice>().OrderBy(d => d.diceId).ToArray();
    static string Option(int n) => Play.Find<Image>("Option" + n).sprite.name;
    static string Text(string name) => Play.Find<Text>(name).text;
    static Player Seat(int n) => Play.Find<Player>("Player" + n);
    /// <summary>
    /// Panels are checked by where they slid to: in these tests x 1 is the shown seat panel, and
    /// -130 or -300 the others.
    /// </summary>
    static float PanelX(string name) => ((RectTransform)Engine.Objects.First(o => o.name == name).transform).anchoredPosition.x;

    /// <summary>Gives the dice in hand these faces and throws them with a drag.</summary>
    static void Throw(GameConsole game, params int[] faces)
    {
        // Saved dice are skipped, so faces[i] goes to the i-th unsaved die by id; if there are
        // fewer faces than free dice, the rest keep whatever side they had.
        var free = Dice.Where(d => !d.saved).ToArray();
        for (int i = 0; i < faces.Length; i++) free[i].SetSideUp(faces[i]);
        game.Do("drag 160 100 160 250\nwait 1.2");
    }

    [Fact]
    public void TheCameraFliesInAndTheFirstSeatsTurnStarts()
    {
        Table();
        Assert.True(Play.Find<CameraMain>("Main Camera").inGamePos);
        Assert.Equal("Player 1", Text("SessionText"));
        // The active seat's panel is at x 1 and the other two are at -130 and -300; with a single
        // option the options panel sits at 210, and with two (see 673) at 110.
        Assert.Equal(1, PanelX("Player1"));
        Assert.Equal(-130, PanelX("Player2"));
        Assert.Equal(-300, PanelX("Player3"));
        Assert.Equal("opt_take_dice", Option(1));
        Assert.Equal(210, PanelX("PlayerOptions"));
    }

    [Fact]
    public void BelowTheEntryScoreTheScoringDiceMoveAsideAndTheOthersComeBack()
    {
        var game = Table();
        game.Do("tap Option1\nwait 0.3");
        // After taking the dice, all six wait in hand at height 5 before the throw.
        Assert.All(Dice, d => Assert.Equal(5, d.transform.position.y));
        Throw(game, 1, 5, 2, 2, 3, 4);

        // Faces 1,5,2,2,3,4 give 100 for the 1 plus 50 for the 5, so 150, and only the first two
        // dice are set aside.
        Assert.Equal(150, Seat(1).sessionPoints);
        Assert.Equal(new[] { true, true, false, false, false, false }, Dice.Select(d => d.saved));
        Assert.True(Dice[0].highlight.GetComponent<Renderer>().enabled);
        game.Do("wait 1");
        // A second later the scoring dice stand at x 12.1 and the other four are back at height 5.
        Assert.All(Dice.Take(2), d => Assert.Equal(12.1f, d.transform.position.x));
        Assert.All(Dice.Skip(2), d => Assert.Equal(5, d.transform.position.y));
    }

    [Fact]
    public void FromTheEntryScoreThePlayerMayTakeThePointsWhichCountUpAndPassTheTurn()
    {
        var game = Table();
        game.Do("tap Option1\nwait 0.3");
        // Three 1s make 1000, which under the default settings allows taking the points; the 150
        // at 657 did not.
        Throw(game, 1, 1, 1, 2, 3, 4);
        game.Do("wait 2");
        Assert.Equal(("opt_take_points", "opt_take_dice"), (Option(1), Option(2)));
        Assert.Equal(110, PanelX("PlayerOptions"));

        game.Do("tap Option1\nwait 0.5");
        // The score counts up, so half a second in it shows something between 1 and 999; 1.5 s
        // later it reads 1000, with 10000 − 1000 = 9000 remaining.
        Assert.InRange(int.Parse(Seat(1).txtScore.text), 1, 999);
        game.Do("wait 1.5");
        Assert.Equal(1000, Seat(1).totalPoints);
        Assert.Equal(("1000", "9000"), (Seat(1).txtScore.text, Seat(1).txtScoreRemaining.text));
        Assert.Equal("Computer 2", Game.player.GetPlayerName());
    }

    [Fact]
    public void NoScoreBustsAndOffersTheNextPlayer()
    {
        var game = Table();
        game.Do("tap Option1\nwait 0.3");
        // No 1, no 5 and no three of a kind, so this throw scores 0.
        Throw(game, 2, 2, 3, 3, 4, 6);
        game.Do("wait 1");
        Assert.Equal("Busted!", Text("SessionText"));
        Assert.Equal("opt_next_player", Option(1));
        Assert.Contains("sfx_bust", SoundManager.instance.sfxSource.oneShots.Select(c => c.name));
    }

    [Fact]
    public void HotDiceGiveAllSixBack()
    {
        var game = Table();
        game.Do("tap Option1\nwait 0.3");
        // All six dice score, so all of them are saved and a new take_dice option brings the full
        // hand back.
        Throw(game, 1, 1, 1, 5, 5, 5);
        game.Do("wait 3");
        Assert.All(Dice, d => Assert.True(d.saved));
        Assert.Equal("opt_take_dice", Option(2));
        game.Do("tap Option2\nwait 0.3");
        Assert.All(Dice, d => Assert.False(d.saved));
        Assert.All(Dice, d => Assert.Equal(5, d.transform.position.y));
    }

    [Fact]
    public void ManualKeepingScoresOnlyTheKeptDiceAndRefusesAReleaseThatLeavesNoScore()
    {
        // With automatic selection off, the player marks the dice to keep through the Keep
        // buttons.
        var game = Table(() => ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.DICE_SELECTION, false));
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 1, 5, 2, 2, 3, 4);
        game.Do("wait 0.3");
        Assert.Equal("150", Text("KeepScore"));
        Assert.Equal(-130, PanelX("DiceKeeper"));
        Assert.Equal("keep_face_1", Play.Find<UIDiceKeepBtn>("Keep1").dice.sprite.name);

        // Unmarking the 5 on Keep2 drops the kept score from 150 to 100.
        game.Do("tap Keep2");
        Assert.Equal("100", Text("KeepScore"));
        // Unmarking the 1 as well would leave nothing scoring, so Keep1 stays marked and the
        // refuse sound plays.
        game.Do("tap Keep1");
        Assert.True(Play.Find<UIDiceKeepBtn>("Keep1").isMarked);
        Assert.Contains("sfx_refuse", SoundManager.instance.sfxSource.oneShots.Select(c => c.name));
        game.Do("tap Keep2");
        Assert.Equal("150", Text("KeepScore"));
        // Keep2 is marked again (back to 150) and then unmarked, so only the 1 is kept and the
        // session holds 100.
        game.Do("tap Keep2\ntap KeepDone\nwait 5");

        Assert.Equal(100, Seat(1).sessionPoints);
        Assert.Equal(new[] { true, false }, Dice.Take(2).Select(d => d.saved));
    }

    [Fact]
    public void AComputerSeatPlaysItsTurnByItself()
    {
        var game = Table();
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 2, 2, 3, 3, 4, 6);
        game.Do("wait 1\ntap Option1\nwait 0.5");
        Assert.Equal("Computer 2", Game.player.GetPlayerName());
        // Waits up to 60 seconds, one at a time, and stops early once the turn is back with Player
        // 1.
        for (int i = 0; i < 60 && Game.player.GetPlayerName() != "Player 1"; i++) game.Do("wait 1");
        Assert.Equal("Player 1", Text("SessionText"));
        Assert.Contains(SoundManager.instance.sfxSource.oneShots, c => c.name.StartsWith("sfx_felt"));
    }

    [Fact]
    public void TappingAnotherSeatPeeksAtItsScoreForTwoSeconds()
    {
        var game = Table();
        // Tapping another seat slides its panel in to x 1, and after two seconds it returns to
        // -130.
        game.Do("tap Seat2\nwait 0.3");
        Assert.Equal(1, PanelX("Player2"));
        game.Do("wait 2");
        Assert.Equal(-130, PanelX("Player2"));
    }

    [Fact]
    public void TheOptionsPanelPausesSetsTheVolumeAndExitLeadsBackToTheMenu()
    {
        var game = Table();
        game.Do("tap Options\nwait 0.5");
        // While the options are open, the time scale is almost zero and the player options are
        // faded to 0.3.
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.Equal(0.3f, Play.Find<CanvasGroup>("PlayerOptions").alpha, 3);
        // Reloading the settings after closing the panel shows that the slider's -10 was stored.
        game.Do("set VolumeSlider -10\ntap Options\nwait 0.5");
        Assert.Equal(1, Time.timeScale);
        ApplicationStatic.LoadSettings();
        Assert.Equal(-10, ApplicationStatic.GetSoundVolume());

        // Leaving through Exit and ExitYes returns to the Start scene with the time scale back at
        // 1.
        game.Do("tap Options\nwait 0.5\ntap Exit\nwait 0.5\ntap ExitYes\nwait 0.1");
        Assert.Equal("Start", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
    }

    static void Profiles(params string[] names)
    {
        for (int i = 0; i < names.Length; i++)
        {
            // Marks profile slots 0 upward as in use and names them, in the order given.
            ApplicationStatic.SetPlayerInUse(i, true);
            ApplicationStatic.SetPlayerName(i, names[i]);
        }
    }

    [Fact]
    public void AnExactHitOf10000WinsCountsTheProfilesAndFiresTheBurst()
    {
        var game = Table(() => Profiles("Ann", "Bo"));
        // The scene is loaded a second time so that the seats are set up again from this
        // playerInt.
        ApplicationStatic.playerInt = new[] { 0, 1, -3, -4 };
        game.Do("scene Game\nwait 6");
        // 9000 plus the 1000 from three 1s lands exactly on 10000.
        Seat(1).totalPoints = 9000;
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 1, 1, 1, 2, 3, 4);
        game.Do("wait 2\ntap Option1\nwait 4");
        Assert.InRange(int.Parse(Text("SessionText")), 1, 9999);
        Assert.Equal(1, SoundManager.instance.TrackPlaying);
        game.Do("wait 6");
        Assert.Equal("Congratulations\nAnn", Text("SessionText"));
        Assert.All(Play.Find<MedievalBurst>("WinBurst").bursts, b => Assert.Equal(1, b.plays));
        ApplicationStatic.LoadSettings();
        // Profile 0 has one win in one game, and profile 1 has no wins in one game.
        Assert.Equal((1, 1, 0, 1), (ApplicationStatic.GetPlayerWins(0), ApplicationStatic.GetPlayerGames(0),
            ApplicationStatic.GetPlayerWins(1), ApplicationStatic.GetPlayerGames(1)));
    }

    [Fact]
    public void WithTheGoalPenaltyPassing10000Busts()
    {
        var game = Table();
        // 9500 + 1000 = 10500 overshoots 10000, so under the default goal penalty the throw busts.
        Seat(1).totalPoints = 9500;
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 1, 1, 1, 2, 3, 4);
        game.Do("wait 1.5");
        Assert.Equal("Busted!", Text("SessionText"));
        Assert.Equal("opt_next_player", Option(1));
    }

    [Fact]
    public void WithoutTheGoalPenaltyTheHighestTotalWinsWhenTheSeatComesRound()
    {
        // Without the penalty the 10500 stands, and the win is only announced after the other
        // seats have played and the turn comes round again.
        var game = Table(() => ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY, false));
        Seat(1).totalPoints = 9500;
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 1, 1, 1, 2, 3, 4);
        game.Do("wait 2\ntap Option1\nwait 3");
        Assert.Equal(10500, Seat(1).totalPoints);
        Assert.Equal("Computer 2", Game.player.GetPlayerName());
        for (int i = 0; i < 60 && !Text("SessionText").StartsWith("Congratulations"); i++) game.Do("wait 1");
        Assert.Equal("Congratulations\nPlayer 1", Text("SessionText"));
    }

    [Fact]
    public void WithTheFreeRollSixSixesWinAtOnce()
    {
        var game = Table(() => ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL, true));
        game.Do("tap Option1\nwait 0.3");
        // Six 6s score 10000 under the free roll (see 897), so the game ends within the 13-second
        // wait.
        Throw(game, 6, 6, 6, 6, 6, 6);
        game.Do("wait 13");
        Assert.Equal("Congratulations\nPlayer 1", Text("SessionText"));
    }

    [Fact]
    public void AComputerWinIsShownAndCountsAGameForEachProfile()
    {
        var game = Table(() => Profiles("Ann"));
        ApplicationStatic.playerInt = new[] { 0, 2000, -3, -4 };
        game.Do("scene Game\nwait 6");
        // Seat 2 starts at 9000, the human seat busts and passes, and the dice are still in the
        // air (above 0.6) when their faces are set to 1,1,1,2,3,4, worth 1000.
        Seat(2).totalPoints = 9000;
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 2, 2, 3, 3, 4, 6);
        game.Do("wait 1\ntap Option1\nwait 0.3");
        Assert.All(Dice, d => Assert.True(d.transform.position.y > 0.6f));
        for (int i = 0; i < 6; i++) Dice[i].SetSideUp(new[] { 1, 1, 1, 2, 3, 4 }[i]);
        game.Do("wait 12");
        Assert.Equal("Game over\nComputer wins...", Text("SessionText"));
        ApplicationStatic.LoadSettings();
        // The profile that lost has a game counted but no win.
        Assert.Equal((0, 1), (ApplicationStatic.GetPlayerWins(0), ApplicationStatic.GetPlayerGames(0)));
    }

    /// <summary>Keeps all six dice with these faces and scores them through the game.</summary>
    static int Score(params int[] faces)
    {
        for (int i = 0; i < 6; i++)
        {
            // Dice past the given faces are not kept and show a 2, so only the kept dice count
            // toward the score.
            Dice[i].saved = false;
            Dice[i].keep = i < faces.Length;
            Dice[i].SetSideUp(i < faces.Length ? faces[i] : 2);
        }
        return Game.GetScore();
    }

    [Fact]
    public void SinglesScoreOnlyOnesAndFives()
    {
        Table();
        // A single 1 gives 100; 1,1,5 gives 250; 1,5 gives 150; and 2s, 3s, 4s and 6s alone give
        // nothing.
        Assert.Equal(100, Score(1, 2, 3, 4, 6, 6));
        Assert.Equal(250, Score(1, 1, 5, 2, 3, 4));
        Assert.Equal(150, Score(1, 5));
        Assert.Equal(0, Score(2, 3, 4, 6, 6));
    }

    [Fact]
    public void ThreeToSixOfAKindScoreAHundredTimesTheFaceDoubledTripledAndQuadrupled()
    {
        Table();
        // Three 2s give 100×2 = 200, but three 1s give 1000. Four 4s give 400×2 = 800, five 3s
        // 300×3 = 900, and six of a kind four times the triple: 2000, 4000, 2400.
        Assert.Equal(200, Score(2, 2, 2, 3, 4, 6));
        Assert.Equal(1000, Score(1, 1, 1, 2, 3, 4));
        Assert.Equal(800, Score(4, 4, 4, 4, 2, 3));
        Assert.Equal(900, Score(3, 3, 3, 3, 3, 2));
        Assert.Equal(2000, Score(5, 5, 5, 5, 5, 5));
        Assert.Equal(4000, Score(1, 1, 1, 1, 1, 1));
        Assert.Equal(2400, Score(6, 6, 6, 6, 6, 6));
    }

    [Fact]
    public void ThreePairsAndTheStraightReplaceTheSumAndTheFreeRollIsTheGoal()
    {
        Table(() => ApplicationStatic.SetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL, true));
        // Three pairs give 1500 rather than the 300 their 1s and 5s would sum to, and a straight
        // gives 3000.
        Assert.Equal(1500, Score(1, 1, 5, 5, 2, 2));
        Assert.Equal(3000, Score(4, 2, 6, 1, 3, 5));
        Assert.Equal(10000, Score(6, 6, 6, 6, 6, 6));
    }

    [Fact]
    public void TheEntryScoreGatesTakingThePoints()
    {
        // With the entry score at 250, the 150 from the first throw is not enough to take the
        // points, so the player rolls the four remaining dice.
        var game = Table(() => ApplicationStatic.SetScoreBeforeSave(250));
        game.Do("tap Option1\nwait 0.3");
        Throw(game, 1, 5, 2, 2, 3, 4);
        game.Do("wait 2");
        Assert.All(Dice.Skip(2), d => Assert.Equal(5, d.transform.position.y));
        // Only four dice are free, and a further 1 adds 100, bringing the session to 250, which
        // reaches the entry score.
        Throw(game, 1, 2, 3, 4);
        game.Do("wait 2");
        Assert.Equal(250, Seat(1).sessionPoints);
        Assert.Equal(("opt_take_points", "opt_take_dice"), (Option(1), Option(2)));
    }

    [Fact]
    public void TheComputerStopsAtTheGoalAndWithALotInHandAndRollsBelowTheEntryOrNearTheEnd()
    {
        Table();
        var computer = Seat(2);
        bool Decide(int total, int session, int dice)
        {
            // Sets the computer seat's totals and asks ThrowDice whether to roll the given number
            // of dice again; true means it rolls.
            computer.totalPoints = total;
            computer.sessionPoints = session;
            return computer.ThrowDice(dice);
        }
        // 9000 + 1000 reaches the goal, so the computer stops; the remaining cases cover a lot in
        // hand, a total below the entry score and a total near the end.
        Assert.False(Decide(9000, 1000, 6));
        Assert.True(Decide(0, 500, 2));
        Assert.False(Decide(2000, 900, 3));
        Assert.True(Decide(9600, 100, 1));
        Assert.True(Decide(9200, 200, 1));
        Assert.False(Decide(9200, 400, 5));
    }
}
