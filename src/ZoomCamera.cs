using UnityEngine;

public class ZoomCamera : MonoBehaviour {
    float oldValue;
	// Use this for initialization
	void Start () {
        oldValue = Input.GetAxis("Mouse ScrollWheel");
	}
	
	// Update is called once per frame
	void Update () {
        float wheelValue = Input.GetAxis("Mouse ScrollWheel");
        // The wheel axis is this frame's movement, so the reading taken in Start, on the first
        // frame, is taken off that frame alone; later frames move along local z by the wheel.
        float diff = wheelValue - oldValue;
        oldValue = 0;
        camera.transform.Translate(0, 0, diff);
	}
}
