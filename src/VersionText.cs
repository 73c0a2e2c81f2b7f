using UnityEngine;
using System.Reflection;

public class Versioning {
	public static string GetVersionNumber() {
		// Reads the version of the assembly this code is compiled into.
		return Assembly.GetExecutingAssembly ().GetName ().Version.ToString ();
	}
}

public class VersionText : MonoBehaviour {

	public TextMesh text;

	// Use this for initialization
	void Start () {
		string prefix = "Version ";
		// Set once in Start, so the text never updates afterwards.
		text.text = prefix + Versioning.GetVersionNumber ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
