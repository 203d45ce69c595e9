/*
 * Represents one board edge. It stores its grid position, its orientation (type 0 or 1) and its
 * index in GameManager.lines, turns hover and clicks into GameManager calls, and shows one of five
 * sprites. Selection is permanent: after select(true), both select and selectVisual ignore further
 * calls. Only selectVisualForce can repaint the edge, which CharManager does when a box closes.
 */
using UnityEngine;

public class LineManager : MonoBehaviour {

	public Sprite[] lineSprites;
	public int posx;
	public int posy;
	public int type;
	public int id;
	
	private GameManager m_gameManager;
	private bool m_selected;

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
		selectVisual(value);
		m_selected = value;
	}
	
	public void selectVisual(bool value) {
		if (m_selected) {
			return;
		}

		int num = 0;
		int turn = 0;
		if (m_gameManager) {
			turn = m_gameManager.turn;
		}

		// Sprite 0 means unselected. Turn 0 uses sprite 1 for horizontal or 2 for vertical, and
		// turn 1 uses 3 or 4. Before Start has found the GameManager, the turn counts as 0.
		if (turn == 0) {
			num = 1;
		} else if (turn == 1) {
			num = 3;
		}

		if (value) {
			if (type == 0) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num];
			} else if (type == 1) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num + 1];
			}
		} else {
			gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[0];
		}
	}

	public void selectVisualForce(bool value) {
		int num = 0;
		int turn = 0;
		if (m_gameManager) {
			turn = m_gameManager.turn;
		}
		
		if (turn == 0) {
			num = 1;
		} else if (turn == 1) {
			num = 3;
		}
		
		if (value) {
			if (type == 0) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num];
			} else if (type == 1) {
				gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num + 1];
			}
		} else {
			gameObject.GetComponent<SpriteRenderer>().sprite = lineSprites[num];
		}
	}

	void OnMouseOver() {
		if (selected()) {
			return;
		}

		// Hands the edge's own data to GameManager, which decides whether to highlight it.
		m_gameManager.mouseOver(id, posx, posy, type);
	}

	void OnMouseDown() {
		if (m_gameManager.enemy != null && m_gameManager.turn == 1) {
			return;
		}
		// A click needs a direction picked first, matching edge orientation and a free edge.
		if (m_gameManager.actualType != GameManager.DEFTYPE && m_gameManager.actualType == type && !selected()) {
			select(true);
			m_gameManager.checkChars();
			// Against the computer the human is always turn 0, so their own queue advances. In
			// two-player mode, the mover's own queue advances.
			if (m_gameManager.enemy != null) {
				m_gameManager.changeLine();
			} else if (m_gameManager.turn == 0) {
				m_gameManager.changeLine();
			} else {
				m_gameManager.changeLineEnemy();
			}
		}
	}

	public bool selected() {
		return m_selected;
	}
}
