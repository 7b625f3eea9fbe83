using UnityEngine;

public class StickySurface : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
		}
		
		// Forwards every trigger, tagged Player or not. SendMessageUpwards logs an error when no
		// ancestor has the handler.
		SendMessageUpwards ("OnFootstepTriggerEnter", other);
	}
	
	private void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("Player")) {
		}
		
		SendMessageUpwards ("OnFootstepTriggerExit", other);
	}
}
