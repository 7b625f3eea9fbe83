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
        // oldValue is read only in Start, so each frame moves along local z by the difference from
        // that first reading.
        float diff = wheelValue - oldValue;
        camera.transform.Translate(0, 0, diff);
	}
}
