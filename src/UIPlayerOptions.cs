/*
 * A panel of up to two action buttons whose open position depends on how many are set. Callers
 * call ClearButtons, which sets btnNum to -1, and then SetButton once per button. btnNum then
 * holds the index of the last button set and selects one of the two open positions. Each button
 * stores an action code that runs only while the game allows input.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerOptions : MonoBehaviour
{
	
	public Game game;
	public RectTransform mainRect;
	public CanvasGroup mainGroup;
	public RectTransform rectButton1;
	public RectTransform rectButton2;
	public Sprite[] btnFaces;
	public Image[] buttons;
	public bool allowSavePoints;

     
	private bool isOpen;
	private int btnNum;
	private int openInt;
	private Vector2[] openPos = new Vector2[2];
	private Vector2 closedPos = new Vector2 (365, 162);
	private int[] buttonMode = new int[2];
	
	void Start ()
	{
		// openPos[0] is used with one button and openPos[1] with two; both share y 162.
		openPos [0] = new Vector2 (210, 162);
		openPos [1] = new Vector2 (110, 162);
	}

	public void Dim ()
	{
		TransformFunctions.instance.DimCanvasGroupAlpha (mainGroup);
	}

	public void UnDim ()
	{
		TransformFunctions.instance.UndimCanvasGroupAlpha (mainGroup);
	}

	public void ClearButtons (string who)
	{
		// The string argument is not used.
		ClearButtons ();
	}

	public void ClearButtons ()
	{
		btnNum = -1;
		buttonMode [0] = 0;
		buttonMode [1] = 0;
	}

	public void SetButton (int typeOfButton)
	{
		// At most two calls may follow a clear, because buttons and buttonMode hold two entries.
		btnNum++;
		buttons [btnNum].sprite = btnFaces [typeOfButton];
		buttonMode [btnNum] = typeOfButton;
	}

	public void Button_Activated (int btnNum)
	{
		// The slot index picks the stored action code, so the same slot can take points on one
		// turn and pass on another.
		if(game.AllowInput == true)
			CallAction (buttonMode [btnNum]);
	}

	public void CallAction (int action)
	{
		// Code 0 takes points, 1 takes dice, 2 moves to the next player; other codes do nothing.
		switch (action) {
			case 0:
				game.TakePoints ();
				break;
			case 1:
				game.TakeDices ();
				break;
				
			case 2:
				game.NextPlayerClick ();
				break;
		}
	}
	
	public void Toggle ()
	{
		if (isOpen) {
			HidePanel ();
		} else {
			ShowPanel ();
		}
		
	}

	public void ShowPanel ()
	{
		// The panel opens only once at least one button is set. If it is already open and the
		// button count has changed, it slides between the two open positions. For example, after
		// opening with one button (openInt 0) and setting a second, it moves from openPos[0] to
		// openPos[1].
		if (isOpen == false && btnNum != -1) {
			isOpen = true;
			openInt = btnNum;
			TransformFunctions.instance.MoveInCanvas (mainRect, closedPos, openPos [btnNum], 0.2f);
		} else {
			if (openInt != btnNum && btnNum != -1) {
				TransformFunctions.instance.MoveInCanvas (mainRect, openPos [openInt], openPos [btnNum], 0.2f);
				openInt = btnNum;
			}
			
		}
	}
	
	public void HidePanel ()
	{
		if (isOpen == true) {
			isOpen = false;
			// Closing starts from wherever the panel currently is, so it works from either open
			// position.
			Vector2 posStart = mainRect.anchoredPosition;
			TransformFunctions.instance.MoveInCanvas (mainRect, posStart, closedPos, 0.2f);
		}
	}
}
