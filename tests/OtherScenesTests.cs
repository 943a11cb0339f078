/*
 * Covers the leaderboard, the rules pages and the consent screen. Profiles are written straight
 * into ApplicationStatic and saved before the scene loads, so the scenes read them as stored data.
 * The leaderboard order is also checked directly by sorting LeaderboardItem values. The scene
 * tests follow the fades by time and then check the scene name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherScenesTests
{
    static void Profile(int slot, string name, int wins, int games)
    {
        ApplicationStatic.SetPlayerInUse(slot, true);
        ApplicationStatic.SetPlayerName(slot, name);
        ApplicationStatic.SetPlayerWins(slot, wins);
        ApplicationStatic.SetPlayerGames(slot, games);
    }

    /// <summary>
    /// Joins a row's text fields into one string: rank, name, wins, a second count and games. For
    /// example, "1 T 5 5 10" is 5 wins out of 10 games with a middle value of 5.
    /// </summary>
    static string Row(int n) => string.Join(" ", Play.Find<LeaderboardPanel>("Row" + n).textFields.Select(t => t.text));

    [Fact]
    public void TheLeaderboardListsTheFiveBestOfAllSlotsAndGoesBackToTheMenu()
    {
        var game = Play.Fresh();
        ApplicationStatic.LoadSettings();
        Profile(0, "A", 1, 4);
        Profile(1, "B", 3, 3);
        Profile(2, "C", 0, 0);
        Profile(3, "D", 3, 6);
        Profile(4, "E", 0, 2);
        Profile(5, "F", 2, 2);
        // Slot 20 checks that the board reads beyond the first few slots.
        Profile(20, "T", 5, 10);
        ApplicationStatic.SavePlayerSettings();
        game.Do("scene Start\nwait 2\ntap Leaderboard\nwait 1.6\nwait 0.1");
        Assert.Equal("Leaderboard", Engine.SceneName);
        Assert.Equal(2, SoundManager.instance.TrackPlaying);

        // B and D both have 3 wins, and B ranks higher with 3 of 3 against 3 of 6. E (0 of 2) and
        // C (0 of 0) fall outside the five.
        Assert.Equal(new[] { "1 T 5 5 10", "2 B 3 0 3", "3 D 3 3 6", "4 F 2 0 2", "5 A 1 3 4" }, Enumerable.Range(1, 5).Select(Row));
        game.Do("wait 1.5\ntap Back\nwait 1.6");
        Assert.Equal("Start", Engine.SceneName);
    }

    [Fact]
    public void EqualWinsAreOrderedByTheBetterRate()
    {
        Play.Fresh();
        ApplicationStatic.LoadSettings();
        Profile(0, "Half", 2, 4);
        Profile(1, "All", 2, 2);
        Profile(2, "Third", 2, 6);
        var items = new List<LeaderboardItem> { new LeaderboardItem(0), new LeaderboardItem(1), new LeaderboardItem(2) };
        // Sort uses LeaderboardItem's own comparison: with equal wins, 2 of 2 ranks above 2 of 4,
        // which ranks above 2 of 6.
        items.Sort();
        Assert.Equal(new[] { "All", "Half", "Third" }, items.Select(i => i.PlayerName));
    }

    [Fact]
    public void TheRulesPageFadesInAndExitFadesOutToTheMenu()
    {
        var game = Play.Fresh();
        game.Do("scene RulesInfo\nwait 0.75");
        // The blocker is about half faded at 0.75 s and fully clear by 1.55 s.
        Assert.InRange(Play.Find<Image>("Blocker").color.a, 0.4f, 0.6f);
        game.Do("wait 0.8");
        Assert.Equal(0, Play.Find<Image>("Blocker").color.a);
        game.Do("tap Exit\nwait 1.6");
        Assert.Equal("Start", Engine.SceneName);
    }

    [Fact]
    public void TheOldRulesSceneShowsTheBannerLoopsItsMusicAndGoesBackToTheMenu()
    {
        var game = Play.Fresh();
        game.Do("wait 0.1\nscene Rules\nwait 0.1");
        var music = Play.Find<AudioSource>("Rules");
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("music_rules", music.clip.name);
        // AnyShown reports whether a banner view was shown.
        Assert.True(BannerView.AnyShown);
        game.Do("tap Back\nwait 0.1");
        Assert.Equal("Start", Engine.SceneName);
    }

    [Fact]
    public void TheOldRulesSceneIsSilentWhenTheSettingsSaySoundIsOff()
    {
        var game = Play.Fresh();
        // The saved setting says off while the playSound field is forced on; the scene stays
        // silent, so it follows the saved setting.
        ApplicationStatic.SetSound(false);
        ApplicationStatic.playSound = true;
        game.Do("wait 0.1\nscene Rules\nwait 0.1");
        Assert.False(Play.Find<AudioSource>("Rules").isPlaying);
        // Turns sound back on, because ApplicationStatic state outlives the test.
        ApplicationStatic.SetSound(true);
    }

    [Fact]
    public void ConsentOpensItsAddressesSavesAnAgreementAndClosesOnDisagree()
    {
        var game = Play.Fresh();
        Assert.Equal("opened https://play.google.com/store/apps/details?id=com.exampledev.IS10000", game.Do("tap Premium"));
        Assert.Equal("opened http://www.google.com/intl/en/policies/privacy/partners/", game.Do("tap LearnMore"));
        game.Do("tap Agree");
        // Clearing the flag first means that only the load from disk can set it again.
        ApplicationStatic.adConsented = false;
        ApplicationStatic.LoadSettings();
        Assert.True(ApplicationStatic.adConsented);
        game.Do("wait 0.1");
        Assert.Equal("Intro", Engine.SceneName);

        game = Play.Fresh();
        Assert.Equal("the game closes", game.Do("tap Disagree"));
        Assert.True(game.Ended);

        // A consent file the loader cannot read counts as no agreement, so the next start shows
        // Consent again.
        File.WriteAllBytes(Application.persistentDataPath + "/consent.dat", new byte[] { 0, 1, 2 });
        new GameConsole(Application.persistentDataPath).Do("wait 0.1");
        Assert.Equal("Consent", Engine.SceneName);
    }
}
