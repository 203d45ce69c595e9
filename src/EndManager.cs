/*
 * Holds state that survives scene loads. The static flag keeps the first instance alive across
 * loads and destroys any later copy.
 */
using UnityEngine;

public class EndManager : MonoBehaviour {

	public int winPLayer;
	public int typeGame;
	public bool canClick;

	private static bool created = false;
	// Use this for initialization
	void Start () {
		if (!created) {
			DontDestroyOnLoad(this.gameObject);
			created = true;
		} else {
			Destroy(this.gameObject);
		}
		winPLayer = 0;
		typeGame = 1;
		canClick = true;
	}
}
