/*
 * Represents a direction card in a player's queue. Its type gives the orientation that player may
 * claim next, and id equals GameManager.LINES only on the front card.
 */
using UnityEngine;

public class SelectLineManager : MonoBehaviour {

	public Sprite[] lineSprites;

	public int type;
	public int id;

	public GameManager m_gameManager;
	private bool m_selected;
	public bool enemy;

	public int player;

	// Use this for initialization
	void Start () {
		m_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void select(bool value) {
		if (m_selected) {
			return;
		}

		int num = 0;
		// Player 0 uses sprites 0 (idle) and 1 (picked), and player 1 uses 4 and 5. Both
		// orientations share these indices; the vertical look comes from the rotation GameManager
		// applies.
		if (player == 1) {
			num = 4;
		}

		if (type == 0) {
			if (value) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num+1];
			} else {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num];
			}
		} else if (type == 1) {
			if (value) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num+1];
			} else {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num];
			}
		}
	}

	void OnMouseDown() {
		if (enemy) {
			return;
		}

		// Clicks count only on the owner's front card during their turn and outside the
		// waitForChange pause. Picking the card sets actualType so that board edges of its
		// orientation accept clicks.
		if (player != m_gameManager.turn) {
			return;
		}

		if (!m_gameManager.canSelect) {
			return;
		}

		if (id == GameManager.LINES) {
			m_gameManager.setType(type);
			select(true);
		}
	}

	public bool selected() {
		return m_selected;
	}
}
