using UnityEngine;

public class KeyManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(transform.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// GetKey stays true while held, so quitting happens on any frame with Escape down.
		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
