/*
 * Drives the main camera through three phases in Update: a zoom from a high start pose down to the
 * play pose, a zoom to a win pose, and a continuous orbit. Reaching the play rotation calls
 * game.ResetGame once. WinGame starts the second phase; reaching the win rotation calls the
 * matching Game win method, and a coroutine begins the orbit 1.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class CameraMain : MonoBehaviour {

	private Vector3 cameraWinPos = new Vector3(2.45f,23.355f,-14.227f);
	private Quaternion cameraWinRot = Quaternion.Euler(46.4f , 0.0f , 0.0f);
	private Vector3 cameraPosGame = new Vector3(1.18f,16.62f,-0.52f);
	private Quaternion cameraRotGame = Quaternion.Euler(58.87807f , 0.0f , 0.0f);
	private float speed = 1.0f;
	private Vector3 rotateAround = new Vector3(1.17f,0.0f,10.5f);

	public Game game;
	public bool inGamePos;
	public bool zoomToWin;
	public bool rotateCam;
	bool zoomIn = true;
	private int pMode;

	void Start () {
        transform.position = new Vector3(2.45f, 80f, 1.6f);
        transform.rotation = Quaternion.Euler(78f, 0f, 0f);

        Camera cam = GetComponent<Camera>();
        // Leaves the bottom 51 pixels of the screen outside the camera's viewport.
        cam.pixelRect = new Rect(0f, 51, Screen.width, Screen.height-51);
	}

	public void WinGame(int mode)
    {
        // Mode 2 takes the computer-win path in both Game calls; any other value takes the player
        // path.
        if (mode != 2)
            game.PrepareWinGame();
        else
            game.PrepareComputerWin();
        pMode = mode;
        zoomToWin = true;
    }
    IEnumerator WaitForIt()
	{
        yield return new WaitForSeconds(1.1f);
        StartRotation();
	}

	void StartRotation()
	{
		rotateCam = true;
	}

	void Update () {

		if (zoomIn)
		{
			// Lerp by speed*deltaTime covers a fixed fraction of the remaining gap each frame
			// (about 1.7% at 60 fps), so the pose is approached but never reached exactly; Unity's
			// Quaternion == compares with a tolerance, which lets the test below succeed.
			transform.position = Vector3.Lerp(transform.position , cameraPosGame , speed * Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation , cameraRotGame , Time.deltaTime * speed);
			if (transform.rotation == cameraRotGame)
			{
				inGamePos = true;
				zoomIn = false;
                game.ResetGame();
			}
		}
		if (zoomToWin)
		{
			transform.position = Vector3.Lerp(transform.position , cameraWinPos , speed * Time.deltaTime);
			transform.rotation = Quaternion.Slerp(transform.rotation , cameraWinRot , Time.deltaTime * speed);
			if (transform.rotation == cameraWinRot)
			{
				inGamePos = false;
				zoomToWin = false;
                // Started by name, so renaming WaitForIt breaks this without a compile error.
                StartCoroutine("WaitForIt");
                if (pMode != 2)
                    game.WinGame();
                else
                    game.ComputerWin();
			}
		}
		if (rotateCam)
		{
			transform.RotateAround(rotateAround,Vector3.up,20 * Time.deltaTime);
		}
	}
}
