/*
 * Runs one player's row on the scoreboard. It slides the row between a tucked position, a peek or
 * selected position, and an offscreen position; it decides whether to roll again; and it banks
 * session points into the total with an animated count. Game supplies the entry threshold and is
 * told when the row is selected and when points are banked. SetDisplay must run before SetMode or
 * SetId, and Start must run before Move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
	public int totalPoints = 0, sessionPoints = 0, playerId;
	public bool isMoving;
	/// <summary>
	/// Row slots on the canvas. Move reads only the y of each one, for indexes 0 to 3.
	/// </summary>
	Vector2[] positions = new Vector2[4];
	
	/// <summary>
	/// Peak and ClosePeak test these two flags together with isMoving before they slide the row.
	/// </summary>
	bool isPeaking, isSelected;
	Coroutine peakClosing;

	public Game parent;

	public int mode = 1;

    string spriteName;
	double personality;
    public UIPlayerButton playerButton;

    public RectTransform mainRect;
    public Text txtScore, txtScoreRemaining;
    PlayerDisplay display;

    public int currentPos = 0;
    public bool isInactive = false;
    public bool isCustom = false;
    public bool winAfterSpark = false;

    public int wins, games;

    void Start ()
	{
        isInactive = false;
		positions[0] = new Vector2(1f, -60f);
		positions[1] = new Vector2(1f, -168f);
		positions[2] = new Vector2(1f, -276f);
		positions[3] = new Vector2(1f, -384f);
		// The integer overload is used, so personality is a whole number from 0 to 19, passed to
		// every ApplicationStatic.WillThrow call.
		personality = UnityEngine.Random.Range(0, 20);
    }

	public void PlayerButtonClicked(UIPlayerButton btn) {
		Debug.Log("CLICKEYU");

		Peak();
	}

	public int TotalScore {
		get { return totalPoints; }
	}

	public int SessionScore {
		get {return sessionPoints; }
	}

	public string GetPlayerName() {
        return playerButton.GetPlayerName();
	}

    public void SetDisplay(GameObject obj) {
        display = obj.GetComponent<PlayerDisplay>();
    }

    /// <summary>
    /// SetFromId runs first, so mode and isCustom are read from the button after it is set up for
    /// this id.
    /// </summary>
    public void SetPlayer(int id) {
        playerId = id;
        playerButton.SetFromId(id);
        mode = playerButton.mode;
        isCustom = playerButton.isCustom;

        playerButton.SetPlayer(this);

        if (isCustom) {
            wins = ApplicationStatic.GetPlayerWins(playerId);
            games = ApplicationStatic.GetPlayerGames(playerId);
        }
    }

    public void SetMode(int mde) {
        mode = mde;
        display.SetPlayerMode(mode);
	}

	public void SetId(int id) {
		playerId = id;

		display.SetPlayerId(id);
	}

    /// <summary>
    /// SetUnselected does nothing once SetInactive has run, and in this class only Start clears
    /// isInactive.
    /// </summary>
    public void SetActive() {
        SetUnselected();
    }

	public void SetInactive() {
        isInactive = true;
		isSelected = false;
		isPeaking = false;

		Vector2 fromPos = mainRect.anchoredPosition;
		// An x of -300 puts the row past the tucked x of -130; y keeps the current slot.
		Vector2 toPos = new Vector2(-300.0f, fromPos.y);

		TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPos, 0.2f);
	}

	public void SetSelected() {
		Vector2 fromPos = mainRect.anchoredPosition;
		Vector2 toPos = new Vector2(1, fromPos.y);

		TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPos, 0.2f);
		
		isSelected = true;
		isPeaking = false;

		parent.PlayerSelected();
	}

	public void SetUnselected() {
        if (!isInactive) {
            isSelected = false;
            isPeaking = false;

            Vector2 fromPos = mainRect.anchoredPosition;

            Vector2 toPos = new Vector2(-130.0f, fromPos.y);

            TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPos, 0.2f);
        }
	}

	public void Move(int toPos) {
		Vector2 fromPos = mainRect.anchoredPosition;
		// Only y changes, so the row keeps its x while it moves; an index outside 0 to 3 throws.
		Vector2 toPosition = new Vector2(fromPos.x, positions[toPos].y);

		TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPosition, 0.2f);
	}

	private void Peak() {
		Debug.Log("isSelected: " + isSelected + ", isPeaking: " + isPeaking + ", isMoving: " + isMoving);
		
		// A click on a tucked row slides it to x 1 and schedules a close after two seconds. Any
		// other click goes to ClosePeak, which acts only on a peeking row that is not selected and
		// not moving.
		if(!isSelected && !isPeaking && !isMoving) {
			Vector2 fromPos = mainRect.anchoredPosition;
			Vector2 toPosition = new Vector2(1, fromPos.y);

			TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPosition, 0.2f);

			isPeaking = true;

			// A close still pending from an earlier peek would cut this one short.
			if (peakClosing != null)
				StopCoroutine(peakClosing);
			peakClosing = StartCoroutine(ClosePeakSoon());
		}
		else {
			ClosePeak();
		}
	}

	IEnumerator ClosePeakSoon() {
		yield return new WaitForSeconds(2.0f);
		ClosePeak();
	}

	void ClosePeak() {
		// Checked again because the row may have been selected, or started moving, during the
		// two-second wait.
		if(!isSelected && isPeaking && !isMoving) {
			isPeaking = false;
			Vector2 fromPos = mainRect.anchoredPosition;
			Vector2 toPosition = new Vector2(-130.0f, fromPos.y);

			TransformFunctions.instance.MoveInCanvas(mainRect, fromPos, toPosition, 0.2f);
		}
	}

    public bool ThrowDice(int amountOfDicesLeft)
    {
		bool willThrow = false;

		// A sum of exactly 10000 skips every branch, so willThrow stays false.
		if(totalPoints + sessionPoints != 10000) {
			// players total is 0
			if(totalPoints == 0 && sessionPoints < parent.PointsRequiredToEnter) {
				willThrow = true;
			} else if(totalPoints == 0 && sessionPoints > parent.PointsRequiredToEnter) {
				// The tests run in order. With a requirement of 500 and 2 dice, every test fails
				// and the player stops. With 750 and 4 dice, the 500 test passes and WillThrow
				// decides.
				if(parent.PointsRequiredToEnter < 250) {
					if(sessionPoints > 800 && amountOfDicesLeft < 5) {
						willThrow = false;
					}
					else {
						willThrow = ApplicationStatic.WillThrow(amountOfDicesLeft, personality);
					}
				} else if (parent.PointsRequiredToEnter < 750 && amountOfDicesLeft > 2) {
					willThrow = ApplicationStatic.WillThrow(amountOfDicesLeft, personality);
				} else if (parent.PointsRequiredToEnter > 500 && amountOfDicesLeft > 3) {
                    willThrow = ApplicationStatic.WillThrow(amountOfDicesLeft, personality);
				}
				else {
					willThrow = false;
				}
			}
			else {
				// total score is not 0
				Debug.Log(" Computer points; " + sessionPoints + ", dice left = " + amountOfDicesLeft);
				if(sessionPoints > 800 && amountOfDicesLeft < 5) {
					willThrow  = false;
				} else if(totalPoints > 9500) {
					willThrow = true;
				} else if(totalPoints > 9000) {
					// Above 9000 with 300 or more session points, willThrow stays false.
					if(sessionPoints < 300) {
						willThrow = true;
					}
				}
				else {
					willThrow = ApplicationStatic.WillThrow(amountOfDicesLeft, personality);
				}
			}
		}

		return willThrow;
    }

    public void Clear()
    {
        totalPoints = 0;
        sessionPoints = 0;
        SetScore(0);
    }

	public void ClearSessionScore() {
		sessionPoints = 0;
	}

	void SetScore (int score)
	{
        txtScore.text = score.ToString();
        txtScoreRemaining.text = (10000 - totalPoints).ToString();
	}

    /// <summary>
    /// The values are copied when TakePoints starts this. Example: total 1200 and session 350 count
    /// the score from 1200 to 1550, and the remaining points from 8800 to 8450, over one second.
    /// </summary>
    IEnumerator AnimatePoints(int totalPoints, int sessionPoints) {
        Vector3 startPos = new Vector3(1.0f, 1.0f, 1.0f);
        Vector3 endPos = new Vector3(1.6f, 1.6f, 1.0f);

        float timeToLerp = 1.0f;
        float timeLerped = 0.0f;

        float startCount = totalPoints;
        float endCount = totalPoints + sessionPoints;
        float remainingStart = 10000 - totalPoints;
        float remainingEnd = 10000 - (totalPoints + sessionPoints);

        int currentNum = 0;
        int currentNum2 = 0;

        while(timeLerped < timeToLerp) {
            timeLerped += Time.deltaTime;
            // The clamp makes the last frame land on perc 1, so the final text shows the end
            // values.
            if(timeLerped > timeToLerp) {
                timeLerped = timeToLerp;
            }
            var perc = timeLerped / timeToLerp;

            Vector3 currentPos = Vector3.Lerp(startPos, endPos, perc);
            currentNum = Convert.ToInt16(Mathf.Lerp(startCount, endCount, perc));
            currentNum2 = Convert.ToInt16(Mathf.Lerp(remainingStart, remainingEnd, perc));
            this.txtScore.rectTransform.localScale = currentPos;
            this.txtScore.text = currentNum.ToString();
            this.txtScoreRemaining.text = currentNum2.ToString();
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);
        this.txtScore.rectTransform.localScale = startPos;
        SoundManager.instance.PlayClip(16);
        yield return new WaitForSeconds(0.5f);
        // The points are banked only after the 0.8 seconds of waits, so until then totalPoints
        // still excludes the session.
        PointTaken();
    }

	void PointTaken () {
		totalPoints += sessionPoints;

		// SetScore reads the new total for the remaining text; the session is zeroed after it,
		// then Game is told.
		SetScore (totalPoints);
		sessionPoints = 0;

		parent.PointsTaken ();
	}

	public void TakePoints ()
	{
        StartCoroutine(AnimatePoints(totalPoints, sessionPoints));
	}
}
