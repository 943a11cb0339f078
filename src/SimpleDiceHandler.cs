/*
 * Shows a die through one of two mesh renderers, chosen by material id and recorded in
 * activeRenderer.
 */
using UnityEngine;

public class SimpleDiceHandler : MonoBehaviour {
    public Transform trans;
    public Rigidbody rbody;
    public MeshRenderer[] renderers;
    public int activeRenderer = 1;

    void Start () {
        // Both renderers start hidden, so nothing shows until SetMaterial enables one.
        renderers[0].enabled = false;
        renderers[1].enabled = false;
    }

    public void SetMaterial(Material mat, int matId) {
        // Ids above 4 use renderer 0, the others renderer 1; the material goes to the one shown.
        if (matId > 4) {
            renderers[0].enabled = true;
            renderers[1].enabled = false;
            activeRenderer = 0;
        } else {
            renderers[0].enabled = false;
            renderers[1].enabled = true;
            activeRenderer = 1;
        }

        renderers[activeRenderer].material = mat;
    }
}
