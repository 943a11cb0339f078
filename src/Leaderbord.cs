/*
 * Builds the leaderboard screen from the stored player slots. On Start it turns every in-use slot
 * with at least one game into a LeaderboardItem. It sorts them with most wins first, using win
 * ratio to break ties, and fills up to five panels. Each item copies name, wins and games from
 * ApplicationStatic when it is built, so the board shows those values as they were at Start. Awake
 * loads settings and makes sure a sound manager exists before Start calls into
 * SoundManager.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class LeaderboardItem : IComparable
{

	private int playerIndex;
	private string playerName;
	private int wins;
	private int games;
	private int score;
	private float rating;

	public LeaderboardItem (int index)
	{
		InitPlayer (index);
	}


	public float Rating {
		get {
			return rating;
		}
	}

	public int PlayerIndex {
		get {
			return playerIndex;
		}
	}

	public string PlayerName{
		get{
			return playerName;
		}
	}

	public int GamesPlayed {
		get {
			return games;
		}
	}

	public int GamesWon {
		get {
			return wins;
		}
	}

	public float Score {
		get {
			return score;
		}
	}

	public void InitPlayer (int index)
	{
		playerIndex = index;
		playerName = ApplicationStatic.GetPlayerName (playerIndex);
		wins = ApplicationStatic.GetPlayerWins (playerIndex); 
		games = ApplicationStatic.GetPlayerGames (playerIndex); 
		// Rating is wins divided by games, so 3 wins in 4 games gives 0.75; a player with no wins
		// gets 0 without dividing.
		if (wins > 0) {
			rating = (float)wins / games;
		} else {
			rating = 0f;

		}
		score = wins;

	}

	/// <summary>
	/// Returns 1 when the other item has more wins, so List.Sort puts higher win counts first: 5
	/// wins sorts ahead of 3. Equal wins fall back to rating, higher first, and equal on both gives
	/// 0. The argument is read through an "as" cast.
	/// </summary>
	public int CompareTo (object obj)
	{
		LeaderboardItem item = obj as LeaderboardItem;
		if (item.GamesWon > wins) {
			return 1;
		} else if (item.GamesWon < wins) {
			return -1;
		}

		if (item.Rating > rating) {
			return 1;
		} else if (item.Rating < rating) {
			return -1;
		}
		return 0;
	}
}

public class LeaderboardPanel : MonoBehaviour
{

	public Text[] textFields = new Text[5];

	public void Fill (LeaderboardItem item)
	{
		// Losses are derived rather than stored: 7 played and 4 won shows 3 lost. textFields[0] is
		// not written here.
		int lost = item.GamesPlayed - item.GamesWon;
		textFields [1].text = item.PlayerName;
		textFields [2].text = item.GamesWon.ToString ();
		textFields [3].text = lost.ToString ();
		textFields [4].text = item.GamesPlayed.ToString ();

	}

}

public class Leaderbord : MonoBehaviour
{
	public GameObject soundManager;

	public LeaderboardPanel[] panels;
	public DarkFader darkFader;

	private List<LeaderboardItem> items = new List<LeaderboardItem> ();


	void Awake ()
	{
		// Time.timeScale carries over between scenes, so it is reset here so that time-based fades
		// and waits run at normal speed.
		Time.timeScale = 1f;
		ApplicationStatic.LoadSettings ();
		// The prefab is spawned only when no instance exists, so coming back to this scene does
		// not create a second one. Start reads SoundManager.instance.
		if (SoundManager.instance == null) {
			Instantiate (soundManager);
		}


	}

	void Start ()
	{
		// Avoids restarting track 2 when it is already playing.
		if (SoundManager.instance.TrackPlaying != 2) {
			SoundManager.instance.PlayTrack (2);
		}

		// Looks at all 25 player slots; players with no games are left off.
		for (int i = 0; i < 25; i++) {
			if (ApplicationStatic.GetPlayerInUse (i)==true) {
				Debug.Log (ApplicationStatic.GetPlayerName (i) + " has played " + ApplicationStatic.GetPlayerGames (i));
				if (ApplicationStatic.GetPlayerGames (i) > 0) {
					items.Add (new LeaderboardItem (i));
				}

			}
		}
		items.Sort ();

		// Fills at most five panels; with 3 qualifying players only panels 0 to 2 are filled and
		// the rest keep their contents.
		int itemsCount = 5;
		if (items.Count < 5) {
			itemsCount = items.Count;
		}
		for (int i = 0; i < itemsCount; i++) {
			panels [i].Fill (items [i]);
		}
		// Fades in only after the panels are filled.
		darkFader.Reveal ();
	}

	public void btnBack_Clicked ()
	{
		darkFader.FadeToBlackAndLoadScene ("Start");
	}
}
