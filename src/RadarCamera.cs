/*
 * Places this camera's viewport as a width-by-height pixel box in the top-right screen corner; on
 * a 1000-pixel-wide screen, width 100 starts it at 0.9.
 */
using UnityEngine;

public class RadarCamera : MonoBehaviour {

    public float width = 100;
    public float height = 100;

	// Use this for initialization
	void Start () {
        float fWidth = Screen.width;
        float fHeight = Screen.height;

        float widthFraction = width / fWidth;
        float heightFraction = height / fHeight;

        camera.rect = new Rect(1 - widthFraction, 1 - heightFraction, widthFraction, heightFraction);	
	}
}
