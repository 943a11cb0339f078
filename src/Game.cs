/*
 * Runs a six-dice scoring game for up to four seats. Start creates the dice and players, and the
 * active seat's unsaved dice are thrown by a touch pan or, for a computer player (mode 2), by
 * Throw. Update then polls until every die has stopped, and the result is scored. Scoring takes
 * one of two paths: CheckResult auto-keeps and banks scoring dice, while Validate, GetScore and
 * the dice keeper support choosing dice by hand. Turn state is shared across all these steps:
 * player, playerAtPos, canRoll, savedDices, dicesLeftToThrow, the showBtn flags and allowInput.
 * After each turn change the current player sits at playerAtPos[0], and games end through
 * cam.WinGame, EndSession or the win and computer-win routines.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour {

	/// <summary>
	/// Height at which parked dice are placed, both by RestDices and by MoveSavedDices.
	/// </summary>
	public float restPosY = 3.4f;
	/// <summary>
	/// Applies only to text routed through SetSessionText; direct writes to sessionText.text are
	/// not upper-cased.
	/// </summary>
	public bool useCaps = false; // use capital letters

	public GameObject dicePrefab;
	public GameObject playerObject;
	public UIGameOptions gameOptions;
	public UIPlayerOptions playerOptions;
	public UIDiceKeeper diceKeeper;
	public GameObject winburst;
	/// <summary>
	/// Taken from winburst in Start and fired once in PrepareWinGame.
	/// </summary>
	private IBurst winningBurst;
	public AudioClip[] sounds;
	/// <summary>
	/// Start indexes four entries, so this array must hold at least four players.
	/// </summary>
	public Player[] players;
	public int amountOfPlayers = 0;
	public Player player;
	/// <summary>
	/// Parallel to diceScripts; index i here is the die whose diceId is i.
	/// </summary>
	private GameObject[] dices;
	private Dice[] diceScripts;
	/// <summary>
	/// Seat order, not fixed player order: MovePlayerToBottom rotates it so seat 0 is the player
	/// whose turn it is.
	/// </summary>
	private Player[] playerAtPos = new Player[4];
	
	private bool canRoll = true;
	/// <summary>
	/// Goal total; also the score a six-sixes free roll returns.
	/// </summary>
	private int pointsToWin = 10000;
	/// <summary>
	/// Overwritten in Start from the stored score-before-save setting.
	/// </summary>
	private int pointsToEnter = 1000; // default 1000
	
	private TKPanRecognizer panRecognizer;
	/// <summary>
	/// While true, Update calls CheckRolling each frame; a throw sets it, and it is cleared once
	/// all dice stop.
	/// </summary>
	private bool isRolling = false;
	private bool sessionStarted = false;
	private Dice diceScript;
	/// <summary>
	/// Set when dice are laid out for a throw and cleared when thrown; pan gestures are ignored
	/// otherwise.
	/// </summary>
	private bool dicesIsInHand = false;
	public int rollSessionPoints = 0;
	/// <summary>
	/// -1 means no round has begun, which sends the next rotation into its first-round branch.
	/// </summary>
	private int activePlayer = -1;
	/// <summary>
	/// Number of dice already parked in the rest row, and so the slot index for the next parked
	/// die.
	/// </summary>
	private int savedDices = 0;
	/// <summary>
	/// Unsaved dice in play; reset to 6 whenever all six become saved.
	/// </summary>
	private int dicesLeftToThrow = 6;
	
	/// <summary>
	/// The Z of the first unsaved die is sampled on each pan event, and magnitude is its change
	/// since the previous event. PanningOver turns that change into throw force.
	/// </summary>
	private float lastPos = 0;
	private float currentPos = 0;
	private float magnitude = 0;
	/// <summary>
	/// Z range a die in the first column pair may be dragged within; later pairs shift it.
	/// </summary>
	private float posMin = 1.5f;
	private float posMax = 17f;
	/// <summary>
	/// Delay before CheckAutoPlay runs after a result; scoring raises it for bigger combinations.
	/// </summary>
	private float animationTime = 1f;
	
	public bool AllowInput{
		get{return allowInput;}
	}
	public int PointsRequiredToEnter{
		get{return pointsToEnter;}
	}
	public UnityEngine.UI.Text sessionText;
	public UnityEngine.UI.Text sessionPointText;
	public CanvasGroup mainUI;
	public bool autoSelectDice = true;
	/// <summary>
	/// True at the start of a player's turn; it stops SetButtons from auto-taking dice on that
	/// first roll.
	/// </summary>
	private bool firstRoll = true;
	
	private bool showBtnTakeDices = false;
	private bool showBtnTakePoints = false;
	private bool showBtnNextPlayer = false;
	
	private bool paused = false;
	private bool allowInput = false;
	
	public CameraMain cam;
	public Camera camMain;
	public Camera camBG;
	public GameObject transformFunctions;
	public GameObject soundManager;

	/// <summary>
	/// Time.timeScale is global and outlives scene loads, so it is reset here after any pause. The
	/// helper singletons are created only when absent, so reloading the scene does not duplicate
	/// them.
	/// </summary>
	void Awake()
	{
		Time.timeScale = 1;

		if(TransformFunctions.instance == null){
			Instantiate(transformFunctions);
		}

		if(SoundManager.instance == null){
			Instantiate(soundManager);
		}

		ApplicationStatic.LoadSettings();
	}

	void Start(){
		pointsToEnter = ApplicationStatic.GetScoreBeforeSave();
		autoSelectDice = ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.DICE_SELECTION);
		// The object assigned to winburst must carry a component implementing IBurst.
		winningBurst = winburst.GetComponent<IBurst>();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ApplicationStatic.ShowBanner();
		
		// Stronger than Unity's default gravity of -9.81, so dice drop and settle faster.
		Physics.gravity = new Vector3(0f,-27.4f,0f);
		
		// create all 6 dices
		dices = new GameObject[6];
		for(int i=0; i<6; i++){
			// Dice are spawned far below the table; RestDices or TakeDices later moves them into
			// view.
			dices[i] = Instantiate(dicePrefab, new Vector3(1.5f*i,-40,12),Quaternion.identity);
		}
		
		// cache dice scripts
		diceScripts = new Dice[6];
		for(int i=0; i<6; i++){
			diceScripts[i] = dices[i].GetComponentInChildren<Dice>();
			// diceId matches the array index used everywhere else.
			diceScripts[i].diceId = i;
			diceScripts[i].SetDiceType(this);
		}
		
		// init players
		for(int i=0; i<4; i++){
			// A stored value of -1 or less marks an empty seat; amountOfPlayers counts only the
			// filled ones.
			players[i].SetPlayer(ApplicationStatic.playerInt[i]);
			playerAtPos[i] = players[i];
			if(ApplicationStatic.playerInt[i] > -1){
				playerAtPos[i].SetActive();
				amountOfPlayers++;
			}else{
				playerAtPos[i].SetInactive();
			}
		}
		
		// init pan recognizer
		panRecognizer = new TKPanRecognizer();
		// On iPhone a pan needs two touches. Both pan events are ignored unless dice are in hand
		// and the game is not paused.
		panRecognizer.boundaryFrame = new TKRect( 50, 0, 220, 280 );
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			panRecognizer.minimumNumberOfTouches = 2;
		}
		panRecognizer.gestureRecognizedEvent += ( r ) => Panning( r );
		panRecognizer.gestureCompleteEvent += (r) => PanningOver(r);
		TouchKit.addGestureRecognizer( panRecognizer );

		
	}

	/// <summary>
	/// Time is scaled to almost zero, which stalls physics and every WaitForSeconds-based coroutine
	/// until UnpauseGame.
	/// </summary>
	public void PauseGame(){
		paused = true;
		playerOptions.Dim();
		diceKeeper.Dim();
		Time.timeScale = 0.00001f;
		
	}
	public void UnpauseGame(){
		paused = false;
		playerOptions.UnDim();
		diceKeeper.UnDim();
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// The rotation runs as a coroutine, but the new player is assigned before its first yield, so
	/// callers see the new player immediately.
	/// </summary>
	void NextPlayer(){
		firstRoll = true;
		StartCoroutine(MovePlayerToBottom());
	}
	
	/// <summary>
	/// Every seat is flagged as moving until the rotation finishes, and input is allowed only
	/// afterwards. In the first round the player at seat 0 is simply selected. Otherwise the
	/// outgoing seat-0 player steps down one seat at a time, swapping with the next seat every 0.2
	/// s, until it reaches the last filled seat. With three players, [A,B,C] becomes [B,A,C] and
	/// then [B,C,A], and B plays.
	/// </summary>
	IEnumerator MovePlayerToBottom(){	
		for(int i=0; i<4; i++){
			playerAtPos[i].isMoving = true;
		}
				
		if(activePlayer == -1){ // first round
			activePlayer++;
			if(activePlayer > amountOfPlayers){ activePlayer = 0; }
			player = playerAtPos[activePlayer];
			playerAtPos[0].SetSelected();
			
		}else{
			


			Player swap1 = playerAtPos[0];
			Player swap2 = playerAtPos[1];
			
			player = swap2;
			
			// The outgoing player's session score is cleared before it moves away.
			swap1.ClearSessionScore();
			
			swap1.Move(1);
			swap2.Move(0);
			playerAtPos[0] = swap2;
			playerAtPos[1] = swap1;

			yield return new WaitForSeconds(0.2f);
			
			if(amountOfPlayers > 2){
				swap2 = playerAtPos[2];
				
				swap1.Move(2);
				swap2.Move(1);
				playerAtPos[1] = swap2;
				playerAtPos[2] = swap1;
				
				yield return new WaitForSeconds(0.2f);
				
				if(amountOfPlayers > 3){
					swap2 = playerAtPos[3];
					
					swap1.Move(3);
					swap2.Move(2);
					playerAtPos[2] = swap2;
					playerAtPos[3] = swap1;
					
					yield return new WaitForSeconds(0.2f);
					
				}
			}
			playerAtPos[0].SetSelected();
			// The player who just moved to the bottom seat loses the selected mark.
			playerAtPos[amountOfPlayers-1].SetUnselected();
		}
		for(int i=0; i<4; i++){
			playerAtPos[i].isMoving = false;
		}

		// allow input
		allowInput = true;
	}
	
	/// <summary>
	/// A computer player (mode 2) gets no take-points or take-dice buttons, though next-player can
	/// still show. If take-dice is the only visible button and this is not the first roll, it is
	/// pressed automatically. For example, a player still below the entry threshold rethrows
	/// without a tap.
	/// </summary>
	void SetButtons(){
	
		int numOfVisibleButtons = 0;
		bool firstButton = false;
		playerOptions.ClearButtons();
		
		if(player.mode == 2){	
			playerOptions.HidePanel();
		}else{
			if(showBtnTakePoints){
				playerOptions.SetButton(0);
				numOfVisibleButtons++;
			}
	
			if(showBtnTakeDices){
				firstButton = true;
				playerOptions.SetButton(1);
				numOfVisibleButtons++;
			}
		}
		
		if(showBtnNextPlayer){
			playerOptions.SetButton(2);
			numOfVisibleButtons++;
		}
		
		if(numOfVisibleButtons > 0){
			if(firstButton && !firstRoll && numOfVisibleButtons == 1){
				TakeDicesClick();
			}else{
				playerOptions.ShowPanel();
			}
		}
		
	}
	
	/// <summary>
	/// Each custom-profile player is credited with a game played, and the current player also with
	/// a win. Settings are saved, all seats are deactivated, and the win counter animation and
	/// burst start.
	/// </summary>
	public void PrepareWinGame(){
		SoundManager.instance.SetLooping(false);
		SoundManager.instance.PlayTrack(1);
		for(int i=0; i<4; i++){
			if(playerAtPos[i].isCustom){
				if(playerAtPos[i] == player){
					ApplicationStatic.AddPlayerWin(playerAtPos[i].playerId);
				}else{ 
					ApplicationStatic.AddPlayerGame(playerAtPos[i].playerId);
				}
			}
		}
		ApplicationStatic.SavePlayerSettings();
		
		// remove points
		sessionPointText.text = string.Empty;
		
		AnimateWinningPoints();

		playerAtPos[0].SetInactive();
		playerAtPos[1].SetInactive();
		playerAtPos[2].SetInactive();
		playerAtPos[3].SetInactive();
		
		playerOptions.HidePanel();
		diceKeeper.HidePanel();
		
		winningBurst.SetOff();
	}
	
	public void WinGame(){
		StartCoroutine("WaitForIt");
	}
	
	IEnumerator WaitForIt(){
		yield return new WaitForSeconds(1.1f);
	}
	
	/// <summary>
	/// Upper-cases the text when useCaps is on before showing it.
	/// </summary>
	void SetSessionText(string value){
		if(useCaps){ value = value.ToUpper(); }
		sessionText.text = value;
		
	}
	
	/// <summary>
	/// Custom-profile players each get a game recorded but no win; input and panels are shut off
	/// before ComputerWin shows the message.
	/// </summary>
	public void PrepareComputerWin(){
		allowInput = false;
		playerAtPos[0].SetInactive();
		playerAtPos[1].SetInactive();
		playerAtPos[2].SetInactive();
		playerAtPos[3].SetInactive();
		for(int i=0; i<4; i++){
			if(playerAtPos[i].isCustom)
				ApplicationStatic.AddPlayerGame(playerAtPos[i].playerId);
		}
		ApplicationStatic.SavePlayerSettings();
		
		playerOptions.HidePanel();
		diceKeeper.HidePanel();
		
		sessionPointText.text = string.Empty;
		SetSessionText(string.Empty);
		
	}
	
	public void ComputerWin(){
		SoundManager.instance.PlayClip(14);
		sessionPointText.text = string.Empty;
		SetSessionText("Game over\nComputer wins...");
		
	}
	
	public void ExitGame(){
		Application.LoadLevel("Start");
	}
	
	/// <summary>
	/// Two coroutines run in parallel: the point pulse, and a timer that calls CheckAutoPlay after
	/// animationTime. The scoring path therefore decides how long the result stays on screen.
	/// </summary>
	void AnimatePoints(){
		StartCoroutine(AnimatePointsExecute());
		StartCoroutine(WaitForAutoPlayCheck());
		
	}
	
	IEnumerator WaitForAutoPlayCheck(){
		yield return new WaitForSeconds(animationTime);
		CheckAutoPlay();
	}
	
	/// <summary>
	/// Scales the session-points text from 1 to 2.5 and back; at a rate of 1.6 per second each half
	/// takes about 0.63 s.
	/// </summary>
	IEnumerator AnimatePointsExecute(){
		Vector3 startPos = new Vector3(1f,1f,1f);
		Vector3 endPos = new Vector3(2.5f,2.5f,1f);
		float aTime = 1.6f;
		Vector3 currentPos;
		float distance = 0;
		
		while(distance < 1)
		{
			distance += Time.deltaTime * aTime;
			currentPos = Vector3.Lerp(startPos, endPos, distance);
			sessionPointText.rectTransform.localScale = currentPos;
			yield return null;
		}
		
		distance = 0;
		while(distance < 1)
		{
			distance += Time.deltaTime * aTime;
			currentPos = Vector3.Lerp(endPos, startPos, distance);
			sessionPointText.rectTransform.localScale = currentPos;
			yield return null;
		}
	}
	
	void AnimateWinningPoints(){
		allowInput = false;
		StartCoroutine(AnimateWinningPointsExecute());
	}
	
	/// <summary>
	/// The counter climbs from 0 to 10000 while the text grows to 4x; at a rate of 0.2 this takes
	/// about 5 s. After 2.5 s more the congratulation is shown, and its colour then alternates
	/// between white and yellow each second for as long as the coroutine runs. The counter fits in
	/// Int16, whose maximum is 32767.
	/// </summary>
	IEnumerator AnimateWinningPointsExecute(){
		Vector3 startPos = new Vector3(1f,1f,1f);
		Vector3 endPos = new Vector3(4f,4f,1f);
		float aTime = 0.2f;
		Vector3 currentPos;
		float distance = 0;
		
		float startCount = 0;
		float endCount = 10000;
		int currentNum = 0;
		
		while(distance < 1)
		{
			distance += Time.deltaTime * aTime;
			currentPos = Vector3.Lerp(startPos, endPos, distance);
			currentNum = System.Convert.ToInt16(Mathf.Lerp(startCount,endCount,distance));
			sessionText.rectTransform.localScale = currentPos;
			sessionText.text = currentNum.ToString();
			yield return null;
		}
		yield return new WaitForSeconds(2.5f);
		sessionText.rectTransform.localScale = startPos;
		string congratText = "Congratulations\n"+player.GetPlayerName();
		SetSessionText(congratText);
		
		float currentLerpTime = 0;
		bool keepLerping = true;
		float lerpTime = 1;
		Color clr1 = new Color(1f,1f,0f);
		Color clr2 = new Color(1f,1f,1f);
		int i =0;
		while(keepLerping)
		{
			currentLerpTime = 0;
			// Flips the colour direction on each pass so the fades alternate.
			if(i > 0){ i = 0; }else{ i=1; }
			while(currentLerpTime<lerpTime)
			{
				currentLerpTime+=Time.deltaTime;
				if(currentLerpTime > lerpTime){currentLerpTime = lerpTime;}
				float perc = currentLerpTime /lerpTime;
				if(i == 1){
					sessionText.color = Color.Lerp(clr2,clr1,perc);
				}else{
					sessionText.color = Color.Lerp(clr1,clr2,perc);
				}
				yield return null;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// A free roll sets winAfterSpark, which jumps straight to the camera's win sequence. Otherwise
	/// newly saved dice are parked first. A computer player then rolls again or banks as ThrowDice
	/// decides, or ends the session when it cannot roll, and a human gets buttons.
	/// </summary>
	void CheckAutoPlay(){
		if(player.winAfterSpark){ cam.WinGame(player.mode); return; }
		
		MoveSavedDices();
		
		if(player.mode == 2){	
			
			if(canRoll){
				if(player.ThrowDice(dicesLeftToThrow)){ TakeDices(); }else{ TakePoints(); }
			}else{
				EndSession();
			}
			
			
		}else{
			SetButtons();
		}
	}
	
	/// <summary>
	/// Unless the goal-penalty rule is on, a total of pointsToWin or more at selection time ends
	/// the game by score. Otherwise a computer player starts throwing at once.
	/// </summary>
	public void PlayerSelected(){
		if(!ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY) && player.totalPoints > pointsToWin-1){
			SetWinnerByScore();
		}else{
			if(player.mode == 2){	
				TakeDices();
			}	
		}
	}
	
	/// <summary>
	/// NextPlayer runs before the name is shown, so the text names the incoming player.
	/// </summary>
	void StartRound(){
		RestDices();
		NextPlayer();
		sessionStarted = false;

		SetSessionText(player.GetPlayerName());
		playerOptions.ClearButtons();
		playerOptions.SetButton(1);
		playerOptions.ShowPanel();

		// allow input
		allowInput = true;
	}
	
	/// <summary>
	/// Compares the other filled seats, 1 up to amountOfPlayers-1, with the current player, and the
	/// win goes to the highest total. A strict greater-than means a tie keeps the current player.
	/// </summary>
	void SetWinnerByScore(){
		int best = playerAtPos[1].totalPoints;
		Player bestPlayer = playerAtPos[1];
		if(amountOfPlayers > 2){
			if(playerAtPos[2].totalPoints > best){
				best = playerAtPos[2].totalPoints;
				bestPlayer = playerAtPos[2];
			}
		}
		if(amountOfPlayers > 3){
			if(playerAtPos[3].totalPoints > best){
				best = playerAtPos[3].totalPoints;
				bestPlayer = playerAtPos[3];
			}
		}
		if(best > player.totalPoints){
			player = bestPlayer;
		}
		
		cam.WinGame(player.mode);
	}
	
	void StartSession(){
		sessionStarted = true;
		TakeDices();
	}
	
	/// <summary>
	/// Clears the table for the next player and leaves only take-dice pending; SetButtons then
	/// auto-hides it for computer players.
	/// </summary>
	public void EndSession(){
		sessionPointText.text = string.Empty;
		RestDices();
		sessionStarted = false;
		
		showBtnTakeDices = true;
		showBtnNextPlayer = false;
		showBtnTakePoints = false;
		
		NextPlayer();

		SetButtons();
		SetSessionText(player.GetPlayerName());
	}
	
	void SetSequence(int sideUp1, int sideUp2, int sideUp3, int sideUp4, int sideUp5, int sideUp6 ){
		diceScripts[0].SetSideUp(sideUp1);
		diceScripts[1].SetSideUp(sideUp2);
		diceScripts[2].SetSideUp(sideUp3);
		diceScripts[3].SetSideUp(sideUp4);
		diceScripts[4].SetSideUp(sideUp5);
		diceScripts[5].SetSideUp(sideUp6);
	}
	
	/// <summary>
	/// Parks all six dice in a row at x 12.1, at z = 17, 15, …, 7. It also resets the saved and
	/// remaining counts, so a new throw uses all six.
	/// </summary>
	void RestDices(){
		for(int i=0; i<6; i++){
			diceScripts[i].DeActivate();
			diceScripts[i].TurnShadowsOff();
			diceScripts[i].trans.position = new Vector3(12.1f,restPosY,17f-2f*i);
		}
		savedDices = 0;
		dicesLeftToThrow = 6;
	}
	
	/// <summary>
	/// Setting activePlayer back to -1 makes StartRound's rotation take the first-round branch.
	/// </summary>
	public void ResetGame () {
		RestDices();
		sessionPointText.text = string.Empty;
		sessionStarted = false;
		activePlayer = -1;
		StartRound();
	}
	
	/// <summary>
	/// Checks the unsaved dice once all have stopped. One still higher than 1.0 has not settled on
	/// the table, so it is dropped again from (0.5, 7, 9) and polling resumes instead of scoring.
	/// </summary>
	void RollDone(){
		bool invalidTurn = false;
		for(int i=0; i<6; i++){
			if(!diceScripts[i].saved){
				if(diceScripts[i].transform.position.y > 1.0f){
					invalidTurn = true;
					diceScripts[i].SetPosition(new Vector3(0.5f,7f,9f));
				}
			}
			
		}
		
		if(!invalidTurn){
			ExamineResult();
		}else{
			isRolling = true;
		}
	}
	
	/// <summary>
	/// Computer players always go through the automatic scoring path.
	/// </summary>
	public void ExamineResult(){
		if( player.mode == 2){
			ExamineResult(true);
		}else{
			ExamineResult( false );
		}
	}
	
	/// <summary>
	/// Manual rule: Validate marks which dice may be kept and the dice keeper lets the player
	/// choose. Easy rule: CheckResult scores and saves the dice itself. The result then sets
	/// canRoll and the three showBtn flags that SetButtons and CheckAutoPlay act on.
	/// </summary>
	public void ExamineResult(bool overrideAutoSelect){
		if(!autoSelectDice && !overrideAutoSelect){
			/*
			 * NORMAL RULE 
			 */
			
			Validate();
			diceKeeper.UpdateAfterThrow();
			
		}else{
		
			/*
			 * EASY RULE
			 */
			int points = CheckResult();
			player.sessionPoints += points;
			sessionText.text = string.Empty;

			if(points > 0){ // score
				
				// First entry: with no banked points, the session must reach pointsToEnter. For
				// example, with a threshold of 1000, 950 allows another roll and 1000 allows
				// banking.
				if(player.totalPoints == 0 && player.sessionPoints > pointsToEnter-1){ // first time enter game
					
					// Passes if the session total is at most pointsToWin, or if the goal-penalty
					// rule is off.
					if(player.sessionPoints < pointsToWin+1 || !ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY)){ // score is still below winning
				
						canRoll = true;
						showBtnTakeDices = true;
						showBtnNextPlayer = false;
						showBtnTakePoints = true;
						sessionPointText.text = player.sessionPoints.ToString();
						AnimatePoints();
						Spark();
						
					}else{ // score is above winning and set to penalty
					
						
						canRoll = false;
						showBtnTakeDices = false;
						showBtnNextPlayer = true;
						showBtnTakePoints = false;
						SoundManager.instance.PlayClip(14);
						sessionPointText.text = player.sessionPoints.ToString();
						SetSessionText("Busted!");
						animationTime = 1.3f;
						AnimatePoints();
						ResetSpark();
					}
					
				}else{
					
					if(player.totalPoints == 0 && player.sessionPoints < pointsToEnter){ // not enter score and score still not enough
						
						canRoll = true;
						showBtnTakeDices = true;
						showBtnNextPlayer = false;
						showBtnTakePoints = false;
						sessionPointText.text = player.sessionPoints.ToString();
						AnimatePoints();
						Spark();
						
					}
						
					// For a player already in, with a banked total of 9500: a session of 400 makes
					// 9900 and allows another roll or banking, while 600 makes 10100 and falls to
					// the over-goal check below.
					if(player.totalPoints > pointsToEnter-1 && player.totalPoints+player.sessionPoints <= pointsToWin){
						canRoll = true;
						showBtnTakeDices = true;
						showBtnNextPlayer = false;
						showBtnTakePoints = true;
						sessionPointText.text = player.sessionPoints.ToString();
						AnimatePoints();
						Spark();
					}
					
					if(player.totalPoints+player.sessionPoints > pointsToWin){ // score over winning score
						
						// With the penalty rule, overshooting the goal busts the turn. Without it,
						// play continues.
						if(ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY)){
							canRoll = false;
							showBtnTakeDices = false;
							showBtnNextPlayer = true;
							showBtnTakePoints = false;
							SoundManager.instance.PlayClip(14);
							sessionPointText.text = player.sessionPoints.ToString();
							SetSessionText("Busted!");
							animationTime = 1.0f;
							AnimatePoints();
							ResetSpark();
						}else{
							canRoll = true;
							showBtnTakeDices = true;
							showBtnNextPlayer = false;
							showBtnTakePoints = true;
							sessionPointText.text = player.sessionPoints.ToString();
							AnimatePoints();
							Spark();
						}
					}
				}
				
			}else{ // no score
				// Zero points on a throw busts: no further roll, and only next-player is offered.
				canRoll = false;
				SoundManager.instance.PlayClip(14);
				SetSessionText("Busted!");
				animationTime = 1.3f;
				AnimatePoints();
				showBtnTakeDices = false;
				showBtnNextPlayer = true;
				showBtnTakePoints = false;
				ResetSpark();
			}
		}
	} 
	
	/// <summary>
	/// Input stays off while the player banks; PointsTaken decides what follows.
	/// </summary>
	public void TakePoints(){
		allowInput = false;
		player.TakePoints();
	}
	
	/// <summary>
	/// Exactly pointsToWin wins at once under the goal-penalty rule. In every other case the
	/// session ends, and a total at or over the goal is later caught by PlayerSelected.
	/// </summary>
	public void PointsTaken(){
		if(player.totalPoints == pointsToWin){
			if(ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.GOAL_PENALTY)){
				cam.WinGame(player.mode);
			}else{
				EndSession();
			}
		}else{
			EndSession();
		}
	}
	
	void Update () {
		if(isRolling){
			CheckRolling();
		}
	}
	
	/// <summary>
	/// Hands the turn to the first player object, clears its session points, releases every die and
	/// throws all six again.
	/// </summary>
	void Reset(){
		player = players[0].GetComponent<Player>();
		player.sessionPoints = 0;
		foreach(Dice die in diceScripts){
			die.Release();
		}
		savedDices = 0;
		dicesLeftToThrow = 6;
		canRoll = true;
		TakeDices();
	}
	 
	/// <summary>
	/// Counts dice still rolling; once none are, scoring starts through RollDone.
	/// </summary>
	void CheckRolling(){
		
		int count = 6;
		foreach(Dice die in diceScripts){
			if(!die.Rolling()){ count--; }
		}
		if(count < 1){
			isRolling = false;
			RollDone();
		}
	}
	
	void Spark(){
		foreach(Dice die in diceScripts){
			die.Spark();
		}
	}
	
	void ResetSpark(){
		foreach(Dice die in diceScripts){
			die.ResetSpark();
		}
	}
	
	/// <summary>
	/// The face is 1-based here, as CheckResult passes it. Each unsaved, kept die showing that face
	/// becomes saved and lowers dicesLeftToThrow. When that reaches 0 the count resets to 6, so all
	/// dice can be thrown again.
	/// </summary>
	void HighlightSide(int sideToHightlight, int sparkType){
		foreach(Dice die in diceScripts){
			if(!die.saved){
				if(die.keep){
					if(die.currentSideUp == sideToHightlight){
						die.Highlight(sparkType);
						die.saved = true;
						dicesLeftToThrow--;
					}
				}
			}
		}
		if(dicesLeftToThrow == 0){ dicesLeftToThrow = 6; }
	}

	/// <summary>
	/// Used when the whole throw scores as one combination: every die is saved and six are
	/// available again.
	/// </summary>
	void HighlightAll(int sparkType){
		foreach(Dice die in diceScripts){
			die.saved = true;
			die.Highlight(sparkType);
		}
		dicesLeftToThrow = 6;
	}
	
	/// <summary>
	/// A die can be unkept only if the remaining kept dice still score. Otherwise keep is restored
	/// and the keeper is told.
	/// </summary>
	public void UnkeepDice( Dice dice){
		dice.keep = false;
		if(GetScore() > 0){
			Validate(true);
			diceKeeper.UpdateAfterThrow();
		}else{
			dice.keep = true;
			diceKeeper.UnableToDekeep();
		}
	}
	 
	/// <summary>
	/// Re-keeping is accepted only if the kept set scores; otherwise the die is left unkept.
	/// </summary>
	public void RekeepDice( Dice dice){
		dice.keep = true;
		if(GetScore() > 0){
		   Validate(true);
		   diceKeeper.UpdateAfterThrow(dice);
		}else{
			dice.keep = false;
		}
	}
	
	/// <summary>
	/// Orders the dice as unsaved dice that are or were keepable, then the other unsaved dice, then
	/// the saved ones. The three conditions do not overlap, so each die appears once.
	/// </summary>
	public System.Collections.Generic.List<Dice> GetAvailabeDice(){
		System.Collections.Generic.List<Dice> sequence = new System.Collections.Generic.List<Dice>();
		foreach(Dice dice in diceScripts){
			if(!dice.saved){
				if(dice.isKeepable || dice.wasKeepable){
					sequence.Add(dice);
				}
			}
		}
		
		foreach(Dice dice in diceScripts){
			if(!dice.saved){
				if(!dice.isKeepable && !dice.wasKeepable ){
					sequence.Add(dice);
				}
			}
		}
		
		foreach(Dice dice in diceScripts){
			if(dice.saved){
				sequence.Add(dice);
			}
		}
		
		return sequence;
	}
	
	void Validate(){
		Validate(false);
	}
	/// <summary>
	/// Counts faces by the 0-based SideUp() index among unsaved dice, or only kept unsaved dice on
	/// revalidation. Indexes 0 and 4 (faces 1 and 5) are always keepable, as is any face showing
	/// three or more. Pairs count only when there are three pairs, and a six-dice straight makes
	/// all dice keepable. For example, 2,2,3,3,6,6 makes all six keepable.
	/// </summary>
	void Validate(bool isRevalidation){
		bool keepable = false;
		int tempSideUp;
		
		
		int countPair = 0;
		
		bool sameSide = true;
		
		int[] sideUpValues = new int[6];

		animationTime = 0.8f;
		int countSingles = 0;
		canRoll = false;

		foreach(Dice die in diceScripts){
			if(isRevalidation){
				if(!die.saved){
					if(die.keep){
						tempSideUp = die.SideUp();
						sideUpValues[tempSideUp] = sideUpValues[tempSideUp]+1;
					}
				}			
			}else{
				if(!die.saved){
					tempSideUp = die.SideUp();
					sideUpValues[tempSideUp] = sideUpValues[tempSideUp]+1;
				}
			}
			
		}
		
		foreach(int num in sideUpValues){
			if(num == 2){ countPair++; }
			if(num == 1){ countSingles++; }
		}
		
		// A straight requires six faces each counted once.
		if(countSingles < 6){ sameSide = false; }

		
		foreach(Dice die in diceScripts){
			keepable = false;
			tempSideUp = die.SideUp();
			
			die.isKeepable = false;
			// A first validation resets the player's selection to the keepable set; a revalidation
			// only refreshes isKeepable.
			if(!isRevalidation){
				die.keep = false;
				die.wasKeepable = false;
			}
			
			if(sameSide){
				keepable = true;
			}else{
			
				if(tempSideUp == 0){
					keepable = true;
				}else if(tempSideUp == 4){
					keepable = true;
				}else{
					if(sideUpValues[tempSideUp] > 2){
						keepable = true;
					}else if(sideUpValues[tempSideUp] == 2 && countPair == 3){
						keepable = true;
					}
				}
			}
			
			if(keepable){
				die.isKeepable = true;
				if(!isRevalidation){
					die.keep = true;
					die.wasKeepable = true;
				}
			}

		}
		
	}
	
	/// <summary>
	/// Scores the kept, unsaved dice without changing any state, so it can test a selection. A
	/// single 1 scores 100 and a single 5 scores 50, with pairs double that. Three of face n score
	/// 100n, or 1000 for ones, and four, five and six of a kind score 2, 3 and 4 times that. A
	/// straight (3000), three pairs (1500) or six sixes under the free-roll rule (pointsToWin)
	/// replace the sum. For example, 1,1,1,5,2,3 scores 1000+50 = 1050.
	/// </summary>
	public int GetScore(){
		int points = 0;
		int tempSideUp;
		int side = 1;
		
		bool sameSide = true;
		bool freeRoll = false;
		int totalPairs = 0;
		
		int[] sideUpValues = new int[6];
		
		foreach(Dice die in diceScripts){
			if(!die.saved){
				if(die.keep){
					tempSideUp = die.SideUp();
					sideUpValues[tempSideUp] = sideUpValues[tempSideUp]+1;
				}
			}
		}
		
		int singles = 0;
		foreach(int sideValues in sideUpValues){
			if(sideValues == 2){
				totalPairs++;
			}
			
			if(sideValues == 1){ singles++;}
		}

		if(singles < 6){
			sameSide = false;
		}

		foreach(int sideValues in sideUpValues){
			
			if(sideValues == 1){
				if(side == 1){
					points += 100;
				}
				if(side == 5){
					points += 50;
				}
			}
			if(sideValues == 2){
				sameSide = false;
				if(side == 1){
					points += 200;
				}
				if(side == 5){
					points += 100;
				}
			}
			
			if(sideValues == 3){
				if(side == 1){
					points += 1000;
				}else{
					points += 100 * side;
				}
			}
			
			if(sideValues == 4){
				sameSide = false;
				if(side == 1){
					points += 2000;
				}else{
					points += 100 * side * 2;
				}
			}
			
			if(sideValues == 5){
				if(side == 1){
					points += 3000;
				}else{
					points += 100 * side * 3;
				}
			}
			
			if(sideValues == 6){
				if(ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL)  && side == 6){
					freeRoll = true;
				}else if(side == 1){
					points += 4000;
				}else{
					points += 100 * side * 4;
				}
			}

			side++;
		}
		
		if(sameSide){
			points = 3000;
		}
		
		if(totalPairs == 3){
			points = 1500;
		}
		
		if(freeRoll){
			points = pointsToWin;
		}
		
		return points;
	}
	
	/// <summary>
	/// Uses the same table as GetScore but acts on it. In auto mode every unsaved die is kept
	/// first. Scoring faces are saved and highlighted through HighlightSide, and a sound and
	/// animationTime are chosen by tier. A free roll flags winAfterSpark so CheckAutoPlay ends the
	/// game.
	/// </summary>
	int CheckResult(){
		int tempSideUp;
		int points = 0;
		int side = 1;
		
		bool sameSide = true;
		bool freeRoll = false;
		int totalPairs = 0;
		
		int[] sideUpValues = new int[6];

		animationTime = 0.8f; // default last animation 4000 is 4.1f
		int countSingles = 0;
		canRoll = false;
		
		
		foreach(Dice die in diceScripts){
			if(autoSelectDice || player.mode == 2){ //  auto mode
				if(!die.saved){
					die.keep = true;
					
					tempSideUp = die.SideUp();
					sideUpValues[tempSideUp] = sideUpValues[tempSideUp]+1;
					
					// Counts dice considered, not single faces; a straight needs six of them with
					// no face repeated.
					countSingles++;
				}
				
			}else{ //  manual mode
				if(!die.saved){
					if(die.keep){
						tempSideUp = die.SideUp();
						sideUpValues[tempSideUp] = sideUpValues[tempSideUp]+1;
						
						countSingles++;
					}
				}
			}
		}
		
		if(countSingles < 6){
			sameSide = false;
		}

		foreach(int sideValues in sideUpValues){
			
			if(sideValues == 1){
				if(side == 1){
					points += 100;
					HighlightSide(side,0);
				}
				if(side == 5){
					points += 50;
					HighlightSide(side,0);
				}
			}
			
			if(sideValues == 2){
				sameSide = false;
				if(side == 1){
					points += 200;
					HighlightSide(side,0);
				}
				if(side == 5){
					points += 100;
					HighlightSide(side,0);
				}
				
				totalPairs++;
			}
			
			
			if(sideValues == 3){
				sameSide = false;

				animationTime = 1.5f;
				if(side == 1){
					points += 1000;
					animationTime = 1.8f;
					SoundManager.instance.PlayClip(9);
					HighlightSide(side,2);
				}else{
					points += 100 * side;
					// Here points is the running total including lower faces already scored, not
					// just this triple.
					if(points > 900){
						animationTime = 1.8f;
						SoundManager.instance.PlayClip(9);
						HighlightSide(side,2);
					}else{
						SoundManager.instance.PlayClip(8);
						HighlightSide(side,1);
					}
				}
			}
			
			if(sideValues == 4){
				animationTime = 2.2f;
				sameSide = false;
				if(side == 1){
					points += 2000;
					SoundManager.instance.PlayClip(10);
					HighlightSide(side, 3);
				}else{
					points += 100 * side * 2;
					if(points > 1900){
						SoundManager.instance.PlayClip(11);
						HighlightSide(side, 4);
					}else{
						SoundManager.instance.PlayClip(9);
						HighlightSide(side,2);
					}
				}
			}
			
			if(sideValues == 5){
				animationTime = 3.0f;
				sameSide = false;
				if(side == 1){
					points += 3000;
					SoundManager.instance.PlayClip(11);
					HighlightSide(side, 4);
				}else{
					points += 100 * side * 3;
					if(points > 1900){
						SoundManager.instance.PlayClip(11);
						HighlightSide(side,4);
					}else{
						SoundManager.instance.PlayClip(10);
						HighlightSide(side,3);
					}
				}
			}
			
			if(sideValues == 6){
				sameSide = false;
				
				if(ApplicationStatic.GetRule((int)XMLGameSettings.SETTING.SIX_FREE_ROLL) && side == 6){
					freeRoll = true;
				}else if(side == 1){
					points += 4000;
					SoundManager.instance.PlayClip(12);
					animationTime = 4.1f;
					HighlightSide(side, 5);
				}else{
					
					SoundManager.instance.PlayClip(11);
					animationTime = 3.8f;
					points += 100 * side * 4;
					HighlightSide(side,4);
				}
			}
			
			side++;
		}
			
		if(sameSide){
			animationTime = 3.0f;
			SoundManager.instance.PlayClip(11);
			points = 3000;
			HighlightAll(4);
		}
		
		// Three pairs replace anything summed above, including any straight result.
		if(totalPairs == 3){
			animationTime = 3.8f;
			SoundManager.instance.PlayClip(9);
			points = 1500;
			HighlightAll(3);
		}
		
		if(freeRoll){
			animationTime = 3.8f;
			SoundManager.instance.PlayClip(12);
			points = pointsToWin;
			HighlightAll(5);
			player.winAfterSpark = true;
		}
		
		return points;
	}
	
	/// <summary>
	/// Input is blocked until the rotation finishes.
	/// </summary>
	public void NextPlayerClick(){
		allowInput = false;
		EndSession();
	}
	
	/// <summary>
	/// The first take of a turn opens the session; later takes just throw again.
	/// </summary>
	public void TakeDicesClick(){
		allowInput = false;
		if(!sessionStarted){ 
			StartSession();
		}else{ TakeDices(); }
	}
	
	/// <summary>
	/// If all six are saved and rolling is allowed, every die is released for a full rethrow. Each
	/// unsaved die gets a random face from 1 to 6 (the int upper bound is exclusive). The dice are
	/// laid out two per row at x 0.5 and 2.5, with z stepping 2 from posMin. A computer player
	/// throws at once; a human gets input back to pan.
	/// </summary>
	public void TakeDices(){
		firstRoll = false;
		
		playerOptions.HidePanel();
		
		sessionPointText.text = player.sessionPoints.ToString();
		sessionText.text = string.Empty;
		bool dicesRest = false;
		
		if(savedDices == 6 && canRoll){
			dicesRest = true;
			savedDices = 0;
			dicesLeftToThrow = 6;
		}
		
		Dice die;
		int i;
		int x = 0;
		int z = 0;
		for(i=0; i<6; i++){
			die = diceScripts[i];		
			die.DeHighlight();
			if(dicesRest){ die.Release(); }
			if(!die.saved){
				die.keep = false;
				die.isKeepable = false;
				die.wasKeepable = false;
				die.TurnOnKinematic();
				
				die.SetSideUp(Random.Range(1,7));
				die.SetPosition(new Vector3(2f*x+0.5f,5f,posMin+2f*z));
				die.TurnShadowsOn();
				
				x++;
				if(x > 1){x=0; z++;}
			}
		}
		dicesIsInHand = true;
		
		// if player is computer throw now
		if(player.mode == 2){
			Throw();
		}else{
			// allow input
			allowInput = true;
		}
	}
	
	/// <summary>
	/// Drags each unsaved die along Z by the pan's vertical delta divided by 16. The first pair is
	/// clamped to [posMin, posMax], the second pair is shifted by 1.5 and the third by 3. A step
	/// that would leave the range is skipped for that die.
	/// </summary>
	void Panning( TKPanRecognizer r )
	{
		if(dicesIsInHand && !paused){
			int i;
			int x = 0;
			for(i=0; i<6; i++){
				if(!diceScripts[i].saved){
					float xMin;
					float xMax;
					float d1 = diceScripts[i].GetZ() + panRecognizer.deltaTranslation.y/16;
					
					xMin = posMin;
					xMax = posMax;
					
					if(x==0){
						currentPos = diceScripts[i].GetZ();
						magnitude = (currentPos - lastPos)  ;
						lastPos = currentPos;
					}	
					
					if(x > 1){
						xMin = posMin + 1.5f;
						xMax = posMax + 1.5f;
					}
					if(x > 3){
						xMin = posMin + 3f;
						xMax = posMax + 3f;
					}
					
					if(d1>=xMin && d1<=xMax){
						diceScripts[i].SetPosition( new Vector3(diceScripts[i].GetX(),diceScripts[i].GetY(),d1));
					}
					
					x++;
				}
			}
		}
	}
	
	/// <summary>
	/// Throw force is magnitude × 6000, clamped to ±7600. For example, a last step of 1 gives 6000
	/// and a step of 2 gives 7600. Each unsaved die gets random pitch and a yaw of 800–1200 whose
	/// sign is picked at random by Random.Range(1,3), which returns 1 or 2.
	/// </summary>
	void PanningOver( TKPanRecognizer r )
	{
		if(dicesIsInHand && !paused){
			float xForce = magnitude * 6000;
			if(xForce > 7600){ xForce = 7600; }
			if(xForce < -7600){ xForce = -7600; }
			
			int i;
			int yawDir = 2;
			int rndYaw;
			for(i=0; i<6; i++){
				if(!diceScripts[i].saved){
					yawDir = Random.Range(1,3);
					rndYaw = Random.Range(800, 1200);
					if(yawDir > 1){ rndYaw = -rndYaw; }
					diceScripts[i].TurnOffKinematic();
					diceScripts[i].WakeUp();
					diceScripts[i].rbody.AddTorque(
					             Random.Range(600,1200), // pitch 
					             rndYaw, 				// yaw 
					             0f								// roll 
					             );
					diceScripts[i].rbody.AddForce(
					             0f,
					             0f,
					             xForce
					             ); 
				}
			}
			dicesIsInHand = false;
			isRolling = true;
		}
	}
	
	/// <summary>
	/// Computer throw: the unsaved dice get random spin and the full 7600 forward force, which is
	/// the same cap used for manual throws.
	/// </summary>
	void Throw(){
		for(int i=0; i<6; i++){
			if(!diceScripts[i].saved){
				int yawDir = Random.Range(1,2);
				int rndYaw = Random.Range(1200, 800);
				if(yawDir > 1){ rndYaw = -rndYaw; }
				diceScripts[i].rbody.isKinematic = false;
				diceScripts[i].rbody.WakeUp();
				diceScripts[i].rbody.AddTorque(
				             rndYaw, 							// pitch  
				             Random.Range(1200,600), // yaw  
				             0f									// roll  
				             );
				diceScripts[i].rbody.AddForce(
				             0f,
				             0f,
				             7600f
				             ); 
			}
		}
		dicesIsInHand = false;
		isRolling = true;
	}
	 
	/// <summary>
	/// Parks each newly saved die in the next free slot of the rest row and freezes its physics.
	/// The moved flag keeps a die from being parked twice, and the updated count is returned.
	/// </summary>
	int MoveSavedDices(){

		foreach(Dice die in diceScripts){

			if(die.saved && !die.moved){
				die.rbody.isKinematic = true;
				die.rbody.Sleep();
				die.SetSideUp();
				die.moved = true;
				die.trans.position = new Vector3(12.1f,restPosY,17f-2f*savedDices);
				die.TurnShadowsOff();
				die.UpdateHighlight();
				savedDices++;
			}

		}
		
		return savedDices;
	}
}
