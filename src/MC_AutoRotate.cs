using UnityEngine;

public class MC_AutoRotate : MonoBehaviour
{

	public Vector3 rotation;

	// Update is called once per frame
	void Update () {
		
		// rotation is in degrees per second on each axis. Scaling by frame time keeps the speed
		// independent of frame rate.
		transform.Rotate(rotation * Time.deltaTime);
		
	}
}
