/*
 * A click resets the persistent EndManager to its defaults, which unlocks the menu buttons again,
 * and then loads the Menu scene.
 */
using UnityEngine;

public class EndMenuBehaviour : MonoBehaviour {

	void OnMouseDown() {
		EndManager end = GameObject.Find("EndManager").GetComponent<EndManager>();
		end.winPLayer = 0;
		end.typeGame = 1;
		end.canClick = true;
		Application.LoadLevel("Menu");
	}
}
