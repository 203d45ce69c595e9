/*
 * Plays the second player's moves in a game against the computer. After a one-second wait it
 * claims a free board edge whose orientation matches GameManager.actualType. It then scores boxes
 * and advances its card queue, as a human click on an edge would.
 */
using UnityEngine;
using System.Collections;

public class EnemyManager : MonoBehaviour {

	private GameManager m_gameManager;

	// Use this for initialization
	void Start () {
		m_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	public void chooseLine() {
		StartCoroutine(waitForChoose());
	}

	IEnumerator waitForChoose() {
		yield return new WaitForSeconds(1f);
		foreach (Transform chs in m_gameManager.chars) {
			CharManager chr = chs.gameObject.GetComponent<CharManager>();
			ArrayList arr = chr.checkAvailableLines();
			if (arr != null) {
				// The first pass looks for a box with exactly one free edge, where that edge
				// matches the chosen orientation; taking it completes the box.
				if (arr.Count == 1 && (arr[0] as LineManager).type == m_gameManager.actualType && !(arr[0] as LineManager).selected()) {
					(arr[0] as LineManager).select(true);
					m_gameManager.checkChars();
					m_gameManager.changeLineEnemy();
					yield break;
				}
			}
		}

		// Otherwise the first free matching edge found in box order is taken. If there is none,
		// the coroutine ends without a move.
		foreach (Transform chs in m_gameManager.chars) {
			CharManager chr = chs.gameObject.GetComponent<CharManager>();
			ArrayList arr = chr.checkAvailableLines();
			if (arr != null) {
				foreach (LineManager line in arr) {
					if (line.type == m_gameManager.actualType && !line.selected()) {
						line.select(true);
						m_gameManager.checkChars();
						m_gameManager.changeLineEnemy();
						yield break;
					}
				}
			}
		}
	}
}
