/*
 * Scrolls a RawImage texture sideways by shifting uvRect x each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageUVAnim : MonoBehaviour {

    public float scrollSpeed;
    public RawImage image;

    private void Update()
    {
        if (this.gameObject.activeSelf == false)
            return;

        // Repeat wraps the value into [0,1): speed 0.25 at time 5 gives 1.25, which wraps to 0.25.
        float offset = Mathf.Repeat(Time.time * scrollSpeed, 1f);
        Rect newRect = new Rect(offset, 0, 1, 1);
        image.uvRect = newRect;

    }
}
