using UnityEngine;

public class SplashScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
        float screen_height = Screen.height;
		// Requires a GUITexture on this object.
		float image_height = ((GUITexture)guiElement).texture.height;
		float difference = image_height / screen_height;
		guiElement.transform.localScale = new Vector3(difference, 1.0f, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
        // Loads the next scene in build order on the first Update.
        Application.LoadLevel(Application.loadedLevel + 1);	
	}
}
