using UnityEngine;

public class FootstepTriggerHandlers : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Comparing roots ignores colliders from this player's own hierarchy.
	/// </summary>
	private void OnFootstepTriggerEnter (Collider other)
	{
		// make sure the person entering the trigger is a different instance from this player:
		if (other.transform.root != transform.root) {
			print ("Collision"); 
		}
	}

	/// <summary>
	/// Unparents this object, with its children, on any trigger exit, whichever collider left.
	/// </summary>
	private void OnFootstepTriggerExit (Collider other)
	{
		// detach this object from whatever it was parented to:
		transform.parent = null;
	}
	
	//this occurs when the player jumps onto something or falls onto something!
	void OnCollisionEnter(Collision collision){
		foreach (ContactPoint contact in collision.contacts) {
			//draw the contact normal from the contact point for debugging
			
			Vector3 footRayVector = contact.normal; 
			// Lengthens the unit normal to 100 units so the debug ray stands out in the Scene
			// view.
			footRayVector *= 100f; //exaggerate the ray for visibility
			Debug.DrawRay(contact.point, footRayVector, Color.white);
			
		}
	}
}
