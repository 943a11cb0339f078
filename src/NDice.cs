/*
 * A physics die that can be carried kinematically, thrown, read once it settles, and selected by
 * clicking. Wake turns physics on and starts watching motion in FixedUpdate. After more than 20
 * consecutive still physics steps, the die reads its value from the lowest of six sensor points.
 * MoveToPos and SetPos share wantedPos, so a die still gliding toward a holder is retargeted
 * instead of jumping. SetGame must be called before the die is clicked, because selection reports
 * to that NGame.
 */
using UnityEngine;
using System.Collections;

public class NDice : MonoBehaviour
{

	public Transform[] sensors;
	public NSelector selector;
	public Rigidbody rbody;

	private NGame game;
	private bool checkRolling;
	private bool isRolling;
	private int faceValue;
	private int framesStopped;

	private bool isSelected;

	private Vector3 wantedPos;
	private bool movingToPos;
	private Vector3[] faceRots = new Vector3[6];

	public bool selected {
		get{ return isSelected;}
	}

	public bool rolling {
		get{ return isRolling;}
	}

	public int value {
		get{ return faceValue;}
	}


	void Awake(){
		// faceRots[k] is the Euler rotation used by ClearRotation(k + 1), so valid faceUp values
		// are 1 to 6.
		faceRots [0] = new Vector3 (90, 0, 0);
		faceRots [1] = new Vector3 (0, 0, 0);
		faceRots [2] = new Vector3 (0, 0, 90);
		faceRots [3] = new Vector3 (0, 0, -90);
		faceRots [4] = new Vector3 (180, 0, 0);
		faceRots [5] = new Vector3 (-90, 0, 0);
	}

	void Start(){
		Sleep ();
	}

	public void SetGame (NGame gm)
	{
		game = gm;
	}

	public void ClearRotation(){
		ClearRotation (1);
	}

	public void ClearRotation (int faceUp)
	{
		transform.rotation = Quaternion.Euler (faceRots [faceUp-1]);
	}

	public void MoveToPos(Vector3 pos){
		wantedPos = pos;
		// Only one glide coroutine runs at a time; later calls just change its target.
		if (movingToPos == false) {
			StartCoroutine (LerpToPos ());
		}
	}

	IEnumerator LerpToPos(){
		movingToPos = true;
		while (movingToPos == true) {
			// The step per frame is 0.01 divided by deltaTime, so at 60 fps the die moves up to
			// 0.6 units per frame.
			Vector3 newPos = Vector3.MoveTowards (transform.position, wantedPos, 0.01f / Time.deltaTime);
			transform.position = newPos;
			// Exact equality ends the loop because MoveTowards returns the target itself once it
			// is within one step.
			if (newPos == wantedPos) {
				movingToPos = false;
			}
			Debug.Log ("moooving..." + transform.position + " Towards: " + wantedPos);
			yield return null;
		}
	}

	public void SetPos(Vector3 coords){ 
		if (movingToPos == false) {
			transform.position = coords;
		} else {
			wantedPos = coords;
		}
	}

	public void Sleep ()
	{
		rbody.isKinematic = true;
	}

	public void Wake ()
	{
		rbody.WakeUp ();
		rbody.isKinematic = false;
		checkRolling = true;
	}

	void OnMouseDown ()
	{
		if (isSelected == true) {
			Unselect ();
		} else {
			Select ();
		}
	}

	void Select ()
	{
		isSelected = true;
		game.DiceSelected (this);
		selector.Engage (transform.position);
	}

	void Unselect ()
	{
		isSelected = false;
		game.DiceUnselected (this);
		selector.Disengage ();
	}

	public void Kick(float vel){
		// The speed is tripled (2 becomes 6) and applied as an impulse along -z. A random x torque
		// of up to 25 either way makes the die tumble.
		vel += vel * 2;
		rbody.AddForce (new Vector3 (0, 0, vel * -1), ForceMode.Impulse);
		rbody.AddTorque (new Vector3 (Random.Range (-25f, 25f), 0, 0), ForceMode.Impulse);
	}

	void FixedUpdate ()
	{
		if (checkRolling == true) {
			// Any nonzero speed counts as rolling and restarts the still-step count.
			if (rbody.velocity.magnitude != 0) {
				isRolling = true;
				framesStopped = 0;

			} else {
				isRolling = false;
				framesStopped ++;
				// It takes 21 consecutive still physics steps before the value is read and
				// checking stops until the next Wake.
				if (framesStopped > 20) {
					framesStopped = 0;
					checkRolling = false;
					CheckValue ();
				}

			}
		}
	}

	void CheckValue ()
	{
		int index = 0;
		float posY = sensors [0].position.y;
		for (int i = 1; i < 6; i++) {
			if (sensors [i].position.y < posY) {
				posY = sensors [i].position.y;
				index = i;
			}
		}
		// The lowest sensor is taken as the face lying on the table. The value is 6 minus its
		// index, so sensor 0 lowest gives 6 and sensor 5 lowest gives 1.
		faceValue = 7 - (index + 1);

	}

}
