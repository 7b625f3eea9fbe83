using UnityEngine;
using System.Runtime.InteropServices;		// Needed for the DllImport attribute


public class PPNetworkPlugin : MonoBehaviour {

	// Now we just need a function defined to import from the DLL. For this function we'll need the DllImport attribute from the System.Runtime.InteropServices namespace. 
	[DllImport("PPNetwork")]
	private static extern int Initialize();

	[DllImport("PPNetwork")]
	private static extern int Shutdown();

	[DllImport("PPNetwork")]
	private static extern int Connect( string ipAddress, int port );

	// Use this for initialization
	void Awake () {
		
	}
	
	void Start () {
		// The result code is only logged. Loading fails here with DllNotFoundException if the
		// PPNetwork library is absent.
		int result = Initialize();
		Debug.Log(result);
	}

	// Update is called once per frame
	void Update () {
		
	}

	// Releases the native library when this object is destroyed, as on quitting.
	void OnDestroy () {
		Stop();
	}

	/// <summary>
	/// Stop is not a Unity message; OnDestroy calls it.
	/// </summary>
	void Stop()
	{
		int result = Shutdown();
		Debug.Log(result);
	}
}
