/*
 * Shows a die's selection sprite when engaged and hides it when disengaged; the sprite starts
 * hidden, and Engage also resets the selector's rotation.
 */
using UnityEngine;

public class NSelector : MonoBehaviour
{

	public SpriteRenderer selSprite;
	// Use this for initialization

	void Awake ()
	{
		selSprite.enabled = false;
	}

	public void Disengage ()
	{
		selSprite.enabled = false;
	}

	public void Engage (Vector3 position)
	{
		selSprite.enabled = true;
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
	}

	public void DoNotEngage ()
	{
	}

}
