using UnityEngine;

public class IntroMessage : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Requires a GUIText on this object; the colour is set through its material.
        guiText.material.color = Color.black;
	}
}
