/*
 * Implements a main-menu button. Hovering shows its particle effects and plays a sound, and a
 * click starts a game after three seconds. EndManager.canClick is shared by every button, so the
 * first click locks all hover and click reactions. EndMenuBehaviour unlocks them when returning to
 * the menu.
 */
using UnityEngine;
using System.Collections;

public class MenuItemBehaviour : MonoBehaviour {

	public int behaviour;
	private EndManager end;

	public ParticleSystem p1;
	public ParticleSystem p2;

	public GameObject soundover;
	public GameObject soundclick;

	// Use this for initialization
	void Start () {
		end = GameObject.Find("EndManager").GetComponent<EndManager>();
		// Esconder o efeito de hover ao iniciar
		p1.renderer.enabled = false;
		p2.renderer.enabled = false;
	}

	void OnMouseEnter() {
		if (!end.canClick) {
			return;
		}
		soundover.audio.Play();
	}

	void OnMouseDown() {
		if (!end.canClick) {
			return;
		}
		end.canClick = false;
		soundclick.audio.Play();
		p1.renderer.enabled = true;
		p2.renderer.enabled = true;
		StartCoroutine(waitForChoose());
	}

	IEnumerator waitForChoose() {
		yield return new WaitForSeconds(3f);
		// Behaviour 0 sets typeGame 0, which keeps GameManager's computer opponent, and 1 starts
		// two-player mode. Any other value loads nothing.
		if (behaviour == 0) {
			end.typeGame = 0;
			Application.LoadLevel("Game");
		} else if (behaviour == 1) {
			end.typeGame = 1;
			Application.LoadLevel("Game");
		}
	}

	void OnMouseOver() {
		if (!end.canClick) {
			return;
		}
		p1.renderer.enabled = true;
		p2.renderer.enabled = true;
	}

	void OnMouseExit() {
		if (!end.canClick) {
			return;
		}
		p1.renderer.enabled = false;
		p2.renderer.enabled = false;
	}
}
