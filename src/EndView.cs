/*
 * Shows the match result by hiding two of three objects. A winPLayer of 1 leaves win1 visible and
 * 2 leaves win2; any other value, including the 0 left after equal scores, leaves tie.
 */
using UnityEngine;

public class EndView : MonoBehaviour {

	private EndManager end;
	public GameObject win1;
	public GameObject win2;
	public GameObject tie;

	// Use this for initialization
	void Start () {
		end = GameObject.Find("EndManager").GetComponent<EndManager>();
		if (end.winPLayer == 1) {
			win2.transform.renderer.enabled = false;
			tie.transform.renderer.enabled = false;
		} else if (end.winPLayer == 2) {
			win1.transform.renderer.enabled = false;
			tie.transform.renderer.enabled = false;
		} else {
			win1.transform.renderer.enabled = false;
			win2.transform.renderer.enabled = false;
		}
	}
}
