using UnityEngine;

public class StartMenuCamera : MonoBehaviour {
    public float smooth = 4.0f;
    // Use this for initialization
    void Start () {
        // Gravity points along +z for the whole scene, not down y.
        Physics.gravity = new Vector3(0.0f, 0.0f, 5.0f);
    }
	
	// Update is called once per frame
	void Update () {
        // Tilt is scaled by 10 degrees per unit and used as pitch and yaw, so the camera follows
        // the device smoothly.
        float accelX = Input.acceleration.x * 10.0f;
        float accelY = Input.acceleration.y * 10.0f;

        Quaternion quat = Quaternion.Euler(accelY, accelX, 0.0f);
        transform.rotation = Quaternion.Slerp(transform.rotation, quat, Time.deltaTime * smooth);
	}
}
