using UnityEngine;

public class MovingPlatform : MonoBehaviour {

    float offset;
    float startingX;

    float frequency = 4f;
    float amplitude = 1f;

	// Use this for initialization
	void Start () {
        startingX = transform.position.x;
    }

	// Update is called once per frame
	void Update () {
        //TAKES CARE OF DIRECTION CHANGES: -AMPLITUDE/2 + SPEED*TIME
        offset = Mathf.PingPong(Time.time, amplitude) - amplitude / 2;

        // PingPong(t, 1) - 0.5 stays within ±0.5, so the platform stays within ±0.125 units
        // (0.5 / 4) of where it started, whatever the frame rate.
        transform.position = new Vector3(startingX + offset / frequency, transform.position.y, transform.position.z);
    }
}
