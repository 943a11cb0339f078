/*
 * On start, narrows the attached camera's viewport to leave a 51-pixel strip along the screen's
 * bottom edge.
 */
using UnityEngine;

public class UiCam : MonoBehaviour {

    void Start() {
        Camera c = GetComponent<Camera>();
        c.pixelRect = new Rect(0, 51, Screen.width, Screen.height - 51);
    }

}
