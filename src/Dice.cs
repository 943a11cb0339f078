/*
 * A physics die that reports its upward face, plays collision sounds chosen by surface tag, and
 * shows a highlight object and spark effects when selected. A Game hands itself over through
 * SetDiceType, which also picks one of two renderers and a material from the stored dice index.
 * SetSideUp snaps the die to a face-up rotation and turns on sounds, and SideUp reads the face
 * from whichever side marker sits lowest. Highlight stores a spark level that a later Spark call
 * plays and then clears.
 */
using System;
using UnityEngine;

public class Dice : MonoBehaviour
{
	public int currentSideUp = 1;
	public Transform[] sides;
	public GameObject highlight;
	public bool isSelected;
	private bool makeSound;
	public ParticleSystem[] sparks;
	public AudioClip[] soundfx;
	public int currentIndexUp;
	public bool isActive;
	public bool saved;
	public bool moved;
	public int diceId;
	public Rigidbody rbody;
	public Transform trans;
	public MeshRenderer[] renderers;
	public Material[] diceMats;
	/// <summary>
	/// Index into renderers of the mesh in use; the shadow switches act only on this one.
	/// </summary>
	private int activeRenderer = 1;
	private Game game;
	public bool keep = true;
	public bool isKeepable;
	public bool wasKeepable;
	private int sparkType;

	void Start ()
	{
		DeHighlight();
		GetComponent<Rigidbody>().Sleep();
		SetSideUp(6);
	}

	public void SetDiceType(Game parent)
	{
		game = parent;
		int diceindex = ApplicationStatic.GetDiceIndex();
		// Index 5 shows renderers[0] and every other index shows renderers[1]; diceMats must have
		// an entry at the stored index.
		if (diceindex == 5)
		{
			renderers[0].enabled = true;
			renderers[1].enabled = false;
			activeRenderer = 0;
		}
		else
		{
			renderers[0].enabled = false;
			renderers[1].enabled = true;
			activeRenderer = 1;
		}
		// The material and the shadow switches go to the renderer shown.
		renderers[activeRenderer].sharedMaterial = diceMats[diceindex];
	}

	public void DeActivate()
	{
		saved = false;
		moved = false;
		highlight.GetComponent<Renderer>().enabled = false;
		// Sleeping and going kinematic together stop the physics engine from moving the die until
		// TurnOffKinematic is called.
		GetComponent<Rigidbody>().Sleep();
		GetComponent<Rigidbody>().isKinematic = true;
	}

	public void TurnShadowsOff()
	{
		renderers[activeRenderer].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
	}

	public void TurnShadowsOn()
	{
		renderers[activeRenderer].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
	}

	void OnCollisionEnter(Collision col)
	{
		// makeSound stays false until SetSideUp has run, which Start does, so collisions before
		// that are silent.
		if (makeSound)
		{
			if (col.gameObject.tag == "Felt")
			{
				// The integer Random.Range excludes its upper bound, so felt picks clips 3–4, wood
				// 5–7 and dice 0–2.
				SoundManager.instance.PlayClip(UnityEngine.Random.Range(3, 5));
			}
			if (col.gameObject.tag == "Wood")
			{
				SoundManager.instance.PlayClip(UnityEngine.Random.Range(5, 8));
			}
			if (col.gameObject.tag == "Dice")
			{
				SoundManager.instance.PlayClip(UnityEngine.Random.Range(0, 3));
			}
		}
	}

	public void Release() {
		saved = false;
		moved = false;
	}

	public void SetSideUp()
	{
		SetSideUp(this.currentSideUp);
	}

	public void SetSideUp(int wichSide)
	{
		// Each rotation puts the matching face up; a value outside 1–6 leaves the rotation
		// unchanged and SideUp still reads the current face.
		if (wichSide == 1) transform.eulerAngles = new Vector3(0, 0, -180);
		if (wichSide == 2) transform.eulerAngles = new Vector3(90, 0, 0);
		if (wichSide == 3) transform.eulerAngles = new Vector3(0, 0, 90);
		if (wichSide == 4) transform.eulerAngles = new Vector3(0, 0, -90);
		if (wichSide == 5) transform.eulerAngles = new Vector3(-90, 0, 0);
		if (wichSide == 6) transform.eulerAngles = new Vector3(0, 0, 0);
		SideUp ();
		makeSound = true;
	}

	public bool Rolling()
	{
		// Any velocity at all, or a height above 4, counts as still rolling.
		if (GetComponent<Rigidbody>().velocity.magnitude != 0) return true; 
		if (transform.position.y > 4) return true;
		return false;
	}

	public int SideUp()
	{
		int i;
		//find lowest side of dice
		int lowestIndex = 0;
		// The lowest of the first six side markers lies on the table, so the face opposite it is
		// up.
		float lowestDistance = sides [0].position.y;
		for (i = 1; i < 6; i++) {
			if(sides[i].position.y < lowestDistance) {
				lowestDistance = sides[i].position.y;
				lowestIndex = i;
			}
		}
		// Opposite faces sum to 7: lowestIndex 0 gives face 6 up and index 5; lowestIndex 5 gives
		// face 1 and index 0.
		currentSideUp = 7 - (lowestIndex + 1);
		currentIndexUp = 5 - lowestIndex;
		return 5 - lowestIndex;
	}

	public void UpdateHighlight()
	{
		if (isSelected)
		{
			highlight.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
			// While selected, the highlight follows the die 0.38 below its centre.
			highlight.transform.position = new Vector3(transform.position.x, transform.position.y - .38F, transform.position.z);
		}
	}

	public void ResetSpark()
	{
		sparkType = 0;
	}

	public void Spark()
	{
		// Levels 1–4 play that many of the first four systems, e.g. 3 plays sparks 0, 1 and 2.
		if (sparkType > 0)
		{
			if (sparkType < 5) 
			{
				if (sparkType > 0)
				{
					sparks [0].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
					sparks [0].Play ();
				}
				if (sparkType > 1)
				{
					sparks [1].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
					sparks [1].Play ();
				}
				if (sparkType > 2)
				{
					sparks [2].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
					sparks [2].Play ();
				}
				if (sparkType > 3)
				{
					sparks [3].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
					sparks [3].Play ();
				}
			}
			else
			{
				// Level 5 or more plays systems 4, 5 and 6 instead, all at height 0.5 under the
				// die.
				sparks [4].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
				sparks [4].Play ();
				sparks [5].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
				sparks [5].Play ();
				sparks [6].transform.position = new Vector3 (transform.position.x, .5F, transform.position.z);
				sparks [6].Play ();
			}
		}
		// Clearing the level makes each Highlight produce at most one burst.
		sparkType = 0;
	}

	public void Highlight(int st)
	{
		sparkType = st;
		isSelected = true;
		highlight.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
		// Highlight places the object at a fixed height of 0.2, unlike UpdateHighlight, which uses
		// an offset from the die.
		highlight.transform.position = new Vector3(transform.position.x, .2F, transform.position.z);
		highlight.GetComponent<Renderer>().enabled = true;
	}

	public void WakeUp()
	{
		GetComponent<Rigidbody>().WakeUp();
	}

	public void DeHighlight()
	{
		isSelected = false;
		highlight.GetComponent<Renderer>().enabled = false;
	}

	public void SetPosition(Vector3 pos) {
		transform.position = pos;
	}

	public void TurnOffKinematic()
	{
		GetComponent<Rigidbody> ().isKinematic = false;
	}

	public void TurnOnKinematic()
	{
		GetComponent<Rigidbody> ().isKinematic = true;
	}

	public float GetZ()
	{
		return transform.position.z;
	}

	public float GetY()
	{
		return transform.position.y;
	}

	public float GetX()
	{
		return transform.position.x;
	}
}
