/*
 * Keeps the game's process-wide state in static fields and saves it with BinaryFormatter as four
 * files under Application.persistentDataPath: sound on/off, ad consent, per-player records and
 * game options. LoadSettings reads all four and must run before any player or game accessor,
 * because playerSettings and gameSettings stay null until it or RemakeGameSettings assigns them.
 * Reads go through SettingsBinder, and unreadable player or game files fall back to fresh default
 * objects. Accessors change memory only; nothing persists until the matching Save method runs,
 * except SetSound, which saves at once. The class also manages one shared bottom banner ad and a
 * randomized throw decision.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using GoogleMobileAds.Api;

/// <summary>
/// Each stored class is marked Serializable because BinaryFormatter refuses unmarked types.
/// </summary>
[Serializable()]
class AdConsent
{
    public bool agreed;
}

/// <summary>
/// Four parallel arrays of 25 slots share one player index, so valid indices are 0 to 24.
/// </summary>
[Serializable()]
class PlayerSettings
{
    public bool[] playerInUse = new bool[25];
    public string[] playerName = new string[25];
    public int[] playerWins = new int[25];
    public int[] playerGames = new int[25];
}

/// <summary>
/// These initializers are the values used when gameSettings.dat is missing or unreadable, and by
/// RemakeGameSettings; rules has 15 entries, all true except index 2.
/// </summary>
[Serializable()]
class GameSettings
{
    public int diceIndex;
    public int[] playerIndexSelected = new int[4] { 100, 2000, -3, -4 };
    public bool allowDiceSelection;
    public bool mustEndOnEven = true;
    public bool[] rules = new bool[15] { true, true, false, true, true, true, true, true, true, true, true, true, true, true, true };
    public float soundVolume;
    public float musicVolume;
    public int scoreBeforeSave = 1000;
    public int scoreToWin = 10000;
    public int version = 2;
}

/// <summary>
/// Limits deserialization to the four listed type names and throws for any other, so such a file
/// fails inside LoadSettings' try blocks. typeName is the full type name, so these classes only
/// match while they stay outside a namespace, and renaming one stops existing files from loading.
/// </summary>
sealed class SettingsBinder : SerializationBinder
{
    static readonly string[] allowedTypes = { "Settings", "AdConsent", "PlayerSettings", "GameSettings" };

    public override Type BindToType(string assemblyName, string typeName)
    {
        if (Array.IndexOf(allowedTypes, typeName) < 0)
            throw new SerializationException("Unexpected type in settings file: " + typeName);
        // Resolves the name only in the assembly that contains this binder.
        return typeof(SettingsBinder).Assembly.GetType(typeName);
    }
}

public static class ApplicationStatic
{
    /// <summary>
    /// Lets the environment variable be written once per process; the Load and Save methods check
    /// it first, except SaveConsent.
    /// </summary>
    static bool environmentSet = false;
    public static int[] playerMode = new int[3] { 2, 0, 0 };
    /// <summary>
    /// Starts with the same four values as GameSettings.playerIndexSelected.
    /// </summary>
    public static int[] playerInt = new int[4] { 100, 2000, -3, -4 };
    public static int amountOfPlayers = 1;
    public static bool playSound = true;
    public static bool adConsented = false;
    public static bool gameSettingsLoaded = false;

	private static void SetEnvironment()
	{
        environmentSet = true;
        // Makes Mono's serializer use reflection instead of generated code; it is set before the
        // first BinaryFormatter is created.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

    public static bool WillThrow(int dicesLeft,double personality)
    {
        // The int overload of Range is used, so r is a whole number from 0 to 99.
        double r = UnityEngine.Random.Range(0, 100);
        // Rises with dicesLeft: 1 gives 33.3, 2 give 55.6, 6 give 91.2.
        double throwChance = (1.0 - Math.Pow(2.0 / 3.0, dicesLeft)) * 100.0;
        // With personality 10 and 2 dice this adds 10/5 = 2, so the chance is 57.6 and r values 0
        // to 57 (58 of 100) return true. At dicesLeft 7 the divisor is 0.0: positive personality
        // gives infinity (always true), negative gives minus infinity and zero gives NaN (both
        // always false).
        double aggr = personality / (7.0 - dicesLeft);
        throwChance += aggr;
        return r <= throwChance;
    }

    public static void SetSound(bool state)
    {
        playSound = state;
        // Unlike the volume setters, this writes settings.dat immediately.
        SaveSettings();
    }

    // Ad START
    static string adUnitId = "YOUR_AD_UNIT_ID";
    /// <summary>
    /// A single banner serves the whole process; bannerIsRequested records that it has been
    /// created.
    /// </summary>
    static BannerView bannerView;
    static bool bannerIsRequested = false;
    static AdRequest adRequest;
    /// <summary>
    /// The first call creates and loads the banner, which HandleAdLoaded shows once loaded; later
    /// calls show the existing view again.
    /// </summary>
    public static void ShowBanner()
    {
        if (bannerIsRequested) {
            bannerView.Show();
        }
        else
        {
            RequestBanner();
        }
    }
    public static void HideBanner()
    {
        // Before the first ShowBanner no view exists, so this does nothing.
        if (bannerIsRequested)
        {
            bannerView.Hide();
        }
    }

    static void RequestBanner()
	{
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        adRequest = new AdRequest.Builder().Build();
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.LoadAd(adRequest);
        // Set right after LoadAd, before any load result, so later ShowBanner calls reuse this
        // view even if loading failed.
        bannerIsRequested = true;
	}

	static void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{

	}

    static void HandleAdLoaded(object sender, EventArgs e)
	{
        // Shows the banner as soon as a load completes.
        bannerView.Show();
	}
    // Ad END

    public static void LoadSettings()
    {
        if (!environmentSet)
            SetEnvironment();
        // Each file is read independently, so one damaged file does not stop the others.
        if (File.Exists(Application.persistentDataPath + "/settings.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SettingsBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/settings.dat", FileMode.Open);
			try
			{
				// A file holding a different allowed type fails this cast and also lands in the
				// catch.
				Settings data = (Settings)bf.Deserialize(file);
				file.Close();
				playSound = data.SoundIsOn;
			}
			catch
			{
				file.Close();
                // Overwrites the unreadable file with the current playSound value.
                SaveSettings();
			}
        }
        // An unreadable consent.dat leaves adConsented at its current value and the file
        // untouched.
        if (File.Exists(Application.persistentDataPath + "/consent.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SettingsBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/consent.dat", FileMode.Open);
            try
            {
                AdConsent data = (AdConsent)bf.Deserialize(file);
                file.Close();
                adConsented = data.agreed;
            }
            catch (Exception)
            {
                file.Close();
            }
        }
        // Missing and unreadable files both yield a default object, so playerSettings is never
        // null after this.
        if (File.Exists(Application.persistentDataPath + "/playerSettings.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SettingsBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerSettings.dat", FileMode.Open);
			try
			{
				playerSettings = (PlayerSettings) bf.Deserialize(file);
                file.Close();
			}
			catch(Exception)
			{
				playerSettings = new PlayerSettings();
                file.Close();
			}
	    }
        else
		{
            playerSettings = new PlayerSettings();
		}

        if (File.Exists(Application.persistentDataPath + "/gameSettings.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SettingsBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/gameSettings.dat", FileMode.Open);
            try
            {
                gameSettings = (GameSettings)bf.Deserialize(file);
                file.Close();
            }
            catch (Exception)
            {
                Debug.Log("FILE DAMAGED OR CORRUPTED");
                gameSettings = new GameSettings();
                file.Close();
            }
        }
        else
        {
            gameSettings = new GameSettings();
        }
        // Set only after both objects are assigned, so a true value means the accessors can be
        // used.
        gameSettingsLoaded = true;
    }

    /// <summary>
    /// Discards all player records and game options and overwrites both files with defaults.
    /// </summary>
    public static void RemakeGameSettings()
    {
        gameSettings = new GameSettings();
        playerSettings = new PlayerSettings();
        SaveGameSettings();
        SavePlayerSettings();
    }

    public static void SaveGameSettings()
    {
        if (!environmentSet)
            SetEnvironment();
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file; writing needs no binder, which only applies to
        // reads.
        FileStream file = File.Create(Application.persistentDataPath + "/gameSettings.dat");
        bf.Serialize(file, gameSettings);
        file.Close();
    }

    public static void SavePlayerSettings()
    {
        if (!environmentSet)
            SetEnvironment();
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/playerSettings.dat");
        bf.Serialize(file, playerSettings);
        file.Close();
    }

    public static void SaveSettings()
    {
        if (!environmentSet)
            SetEnvironment();
            
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/settings.dat");
        Settings data = new Settings();
        // Only SoundIsOn is written, matching what LoadSettings reads back.
        data.SoundIsOn = playSound;
        bf.Serialize(file, data);
        file.Close();
    }

    public static void SaveConsent()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/consent.dat");
        AdConsent data = new AdConsent();
        data.agreed = adConsented;
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Null until LoadSettings or RemakeGameSettings assigns them; the accessors below dereference
    /// them directly.
    /// </summary>
    static PlayerSettings playerSettings;
    static GameSettings gameSettings;
    /// <summary>
    /// Player accessors take an index 0 to 24 and throw IndexOutOfRangeException outside it; call
    /// SavePlayerSettings afterwards to persist changes.
    /// </summary>
    public static bool GetPlayerInUse(int atIndex) { return playerSettings.playerInUse[atIndex]; }
    public static void SetPlayerInUse(int atIndex, bool status) { playerSettings.playerInUse[atIndex] = status; }
    public static string GetPlayerName(int atIndex) { return playerSettings.playerName[atIndex]; }
    public static void SetPlayerName(int atIndex, string asThis) { playerSettings.playerName[atIndex] = asThis; }
    public static int GetPlayerWins(int atIndex) { return playerSettings.playerWins[atIndex]; }
    public static void SetPlayerWins(int atIndex, int toThis) { playerSettings.playerWins[atIndex] = toThis; }
    public static int GetPlayerGames(int atIndex) { return playerSettings.playerGames[atIndex]; }
    public static void SetPlayerGames(int atIndex, int toThis) { playerSettings.playerGames[atIndex] = toThis; }
    /// <summary>
    /// A win also counts as a game, so use this instead of AddPlayerGame for the same game, not in
    /// addition.
    /// </summary>
    public static void AddPlayerWin(int atIndex)
    {
        playerSettings.playerGames[atIndex]++;
        playerSettings.playerWins[atIndex]++;
    }
    public static void AddPlayerGame(int atIndex)
    {
        playerSettings.playerGames[atIndex]++;
    }

    /// <summary>
    /// btn indexes the four-entry playerIndexSelected array (0 to 3) and rules take 0 to 14; these
    /// setters change memory only until SaveGameSettings.
    /// </summary>
    public static int GetPlayerIndexForButton(int btn) { return gameSettings.playerIndexSelected[btn]; }
    public static void SetPlayerIndexForButton(int btn, int index) { gameSettings.playerIndexSelected[btn] = index; }
    public static int GetDiceIndex() { return gameSettings.diceIndex; }
    public static void SetDiceIndex(int toThis) { gameSettings.diceIndex = toThis; }
    public static bool GetRule(int index) { return gameSettings.rules[index]; }
    public static void SetRule(int index, bool value) { gameSettings.rules[index] = value; }
    public static float GetSoundVolume() { return gameSettings.soundVolume; }
    public static void SetSoundVolume(float value) { gameSettings.soundVolume = value; }
    public static float GetMusicVolume() { return gameSettings.musicVolume; }
    public static void SetMusicVolume(float value) { gameSettings.musicVolume = value; }
    public static int GetScoreBeforeSave(){ return gameSettings.scoreBeforeSave; }
    public static void SetScoreBeforeSave(int toThis) { gameSettings.scoreBeforeSave = toThis; }
    public static int GetScoreToWin() { return gameSettings.scoreToWin; }
    public static void SetScoreToWin(int toThis) { gameSettings.scoreToWin = toThis; }
}
