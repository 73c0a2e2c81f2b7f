using UnityEngine;

public class ScaleHolder : AGABehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Scale follows the aspect ratio each frame; 1920x1080 gives about 1.78.
		float screenRatio = (float)Screen.width / Screen.height;
		GetTransform ().localScale = Vector3.one * screenRatio;
	}
}
