using UnityEngine;


// ====================================================================
/*** 
 * 2D helper on the main (orthographic) camera: world units are the pixels
 * of the virtual screen, Size is the part of the world the camera shows.
 ***/
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Nemo 2D/Camera 2D")]
public class Camera2D : MonoBehaviour {

    public bool Landscape = true;

    public Vector2 Size {
        get { return new Vector2(camera.orthographicSize * 2 * camera.aspect, camera.orthographicSize * 2); }
    }

    // zooms so that the given height (and the width that goes with the screen's aspect) is shown
    public void SetSize (float w, float h) {
        camera.orthographicSize = h / 2;
    }
}
