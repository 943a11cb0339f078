/*
 * Drives the game's launch and its settings persistence: each test starts with Play.Fresh for a
 * new save folder, then either calls the ApplicationStatic settings API directly or scripts taps
 * and waits through a GameConsole. The settings tests set values, save them, change them without
 * saving and reload, so only what reached disk survives. The launch test follows the Consent,
 * Intro and Start scenes by elapsed time and checks the music track and the logo fade along the
 * way.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void SavedSettingsAreReadBackByAFreshLoad()
    {
        Play.Fresh();
        ApplicationStatic.LoadSettings();
        ApplicationStatic.SetPlayerInUse(3, true);
        ApplicationStatic.SetPlayerName(3, "Ann");
        ApplicationStatic.SavePlayerSettings();
        ApplicationStatic.SetRule(2, true);
        ApplicationStatic.SetMusicVolume(-20);
        ApplicationStatic.SaveGameSettings();
        // These changes come after both saves, so the reload below is expected to discard them.
        ApplicationStatic.SetPlayerName(3, "changed, not saved");
        ApplicationStatic.SetRule(2, false);

        ApplicationStatic.LoadSettings();

        Assert.True(ApplicationStatic.GetPlayerInUse(3));
        Assert.Equal("Ann", ApplicationStatic.GetPlayerName(3));
        Assert.True(ApplicationStatic.GetRule(2));
        Assert.Equal(-20, ApplicationStatic.GetMusicVolume());
    }

    [Fact]
    public void AGameSettingsFileOfAnotherTypeGivesFreshDefaults()
    {
        Play.Fresh();
        ApplicationStatic.LoadSettings();
        ApplicationStatic.SetRule(2, true);
        ApplicationStatic.SetScoreBeforeSave(250);
        // Overwrites the game settings file with a serialized ArrayList, which the loader does not
        // accept as settings, so the load falls back to defaults: rule 2 off and an entry score of
        // 1000.
        using (var file = File.Create(Application.persistentDataPath + "/gameSettings.dat"))
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(file, new ArrayList { 1, 2 });
#pragma warning restore SYSLIB0011

        ApplicationStatic.LoadSettings();

        Assert.False(ApplicationStatic.GetRule(2));
        Assert.Equal(1000, ApplicationStatic.GetScoreBeforeSave());
    }

    [Fact]
    public void ConsentWaitsForAnAnswerThenTheIntroPlaysItsMusicFadesInTheLogoAndAsksForTheMenu()
    {
        var game = Play.Fresh();
        game.Do("wait 0.1");
        Assert.Equal("Consent", Engine.SceneName);
        game.Do("tap Agree\nwait 0.1");
        Assert.Equal("Intro", Engine.SceneName);

        game.Do("wait 3");
        Assert.Equal(3, SoundManager.instance.TrackPlaying);
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        float alpha = Play.Find<Image>("Logo").color.a;
        Assert.InRange(alpha, 0.1f, 0.9f);

        // At 9.2 s the intro is still running and by 9.6 s the menu has loaded, so the hand-over
        // to Start falls between those times.
        game.Do("wait 6.2");
        Assert.Equal("Intro", Engine.SceneName);
        game.Do("wait 0.4");
        Assert.Equal("Start", Engine.SceneName);

        // A second console over the same save folder skips Consent and opens on Intro, because the
        // agreement from the first run was saved.
        game = new GameConsole(Application.persistentDataPath);
        game.Do("wait 0.1");
        Assert.Equal("Intro", Engine.SceneName);
        // The menu's music, asked for while the intro's music fades out, keeps playing.
        game.Do("wait 8.5\nscene Start\nwait 3");
        Assert.Equal(2, SoundManager.instance.TrackPlaying);
        Assert.True(SoundManager.instance.musicSource.isPlaying);
    }
}
