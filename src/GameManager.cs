/*
 * Runs the match. It owns the board edges and boxes that TableManager fills, each player's queue
 * of LINES direction cards, the current turn and both scores. A player first picks their front
 * card through setType, then clicks a free edge of that orientation. LineManager or EnemyManager
 * then calls checkChars to score any boxes the move closed, then changeLine or changeLineEnemy to
 * advance that player's queue, which ends in changeTurn. changeTurn keeps the turn after a scoring
 * move, skips a player with no free edge of their card's orientation, and starts the AI when it is
 * to move.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Vertical spacing between queued cards; each queue advance also moves a card up by this
	/// amount.
	/// </summary>
	private const float GAP = 3.8f;

	public ArrayList lines;
	private ArrayList selectlines;
	private ArrayList selectlinesEnemy;
	public ArrayList chars;
	public Transform lineHolder;
	public Transform lineHolderEnemy;
	public Transform selectLinePrefab;
	public GameObject particleLRed;
	public GameObject particleRRed;
	public GameObject particleLMor;
	public GameObject particleRMor;
	public GameObject stateP1;
	public GameObject stateP2;

	public GameObject soundP1;
	public GameObject soundP2;
	public GameObject soundDie;
	
	public int actualType;
	private LineManager selectedLine;

	public EnemyManager enemy;

	private EndManager end;

	public int turn;

	public bool canSelect;

	/// <summary>
	/// DEFTYPE means no card has been picked; it never equals an edge type (0 or 1), so board
	/// clicks are rejected until a card is chosen. Only the front card carries id LINES, and SCORE
	/// is added per closed box.
	/// </summary>
	public static int DEFTYPE = 1000;
	public static int LINES = 2;
	public static int SCORE = 10;

	/// <summary>
	/// Set by checkChars when a move closes a box; changeTurn reads it and clears it.
	/// </summary>
	private bool scored;

	private int score1;
	private int score2;

	/// <summary>
	/// perc1 and perc2 are each player's roll threshold for dealing a new card, starting even at
	/// 50.
	/// </summary>
	private int perc1;
	private int perc2;
	
	// Use this for initialization
	void Awake () {
		// The lists are created in Awake because TableManager.Start fills lines and chars, and
		// Unity runs every Awake in a scene before any Start.
		lines = new ArrayList();
		selectlines = new ArrayList();
		selectlinesEnemy = new ArrayList();
		chars = new ArrayList();

		actualType = DEFTYPE;
		turn = 0;

		score1 = 0;
		score2 = 0;

		perc1 = 50;
		perc2 = 50;
		
		canSelect = true;
		scored = false;

		// The EndManager comes from an earlier scene and survives through DontDestroyOnLoad.
		end = GameObject.Find("EndManager").GetComponent<EndManager>();
	}

	void Start() {
		// Spawnar as linhas de selecao randomicamente

		if (end.typeGame == 1) {
			// In typeGame 1, both players are human.
			enemy = null;
		}

		for (int i = 0; i < LINES; i++) {
			Transform line = Instantiate(selectLinePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
			line.parent = lineHolder.transform;
			// Card i sits i × GAP below the first one: 0, then -3.8. The front card is drawn one
			// unit larger.
			line.localPosition = new Vector3(0f, -i * GAP, 0f);

			// Aumentar o tamanho da linha de selecao atual
			if (i == 0) {
				line.localScale = new Vector3(line.localScale.x + 1, line.localScale.y + 1, 1f);
			}

			SelectLineManager selLine = line.gameObject.GetComponent<SelectLineManager>();
			// The integer overload of Random.Range excludes its upper bound, so the type is 0 or
			// 1. Vertical cards (type 1) are rotated 90 degrees.
			int type = Random.Range(0, 2);
			
			selLine.type = type;
			
			if (type == 1) {
				line.Rotate(0f, 0f, 90f);
			}

			// The first card gets id LINES (2), which makes it the clickable front card; the one
			// behind it gets id 1.
			selLine.id = (LINES - i);
			selLine.player = 0;
			selLine.select(false);

			selectlines.Add(line);

			Transform enemyLine = Instantiate(selectLinePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
			enemyLine.parent = lineHolderEnemy.transform;
			enemyLine.localPosition = new Vector3(0f, -i * GAP, 0f);
			
			// Aumentar o tamanho da linha de selecao atual
			if (i == 0) {
				enemyLine.localScale = new Vector3(enemyLine.localScale.x + 1, enemyLine.localScale.y + 1, 1f);
			}
			
			SelectLineManager enemySelLine = enemyLine.gameObject.GetComponent<SelectLineManager>();
			int enemyType = Random.Range(0, 2);
			
			enemySelLine.type = enemyType;
			
			if (enemyType == 1) {
				enemyLine.Rotate(0f, 0f, 90f);
			}
			
			enemySelLine.id = (LINES - i);
			// The second player's cards are marked as AI cards only in a game against the
			// computer, so clicks on them are ignored.
			if (enemy != null) {
				enemySelLine.enemy = true;
			}

			enemySelLine.player = 1;
			enemySelLine.select(false);

			selectlinesEnemy.Add(enemyLine);
		}

		// The second player's turn marker starts dimmed because turn 0 moves first.
		stateP2.renderer.material.color = new Color(stateP2.renderer.material.color.r, stateP2.renderer.material.color.g, stateP2.renderer.material.color.b, 0.2f);
	}

	/// <summary>
	/// Called by an edge on hover, with its own data. Hover is ignored while the computer is
	/// moving.
	/// </summary>
	public void mouseOver(int id, int x, int y, int _type) {
		if (enemy != null && turn == 1) {
			return;
		}

		Transform ln = lines[id] as Transform;
		LineManager actual = ln.gameObject.GetComponent<LineManager>();

		// Highlights the edge only when the reported data matches lines[id] and its orientation
		// equals the chosen card's. Nothing lights up while actualType is DEFTYPE.
		if (actual.posx == x && actual.posy == y && actual.type == _type && actual.type == actualType) {
			// The previous hover highlight is cleared only if it belongs to another edge that was
			// never clicked.
			if (selectedLine && selectedLine.id != actual.id && !selectedLine.selected()) {
				selectedLine.selectVisual(false);
			}
			actual.selectVisual(true);
			selectedLine = actual;
		}
	}

	public void changeLine() {
		soundP1.audio.Play();
		// Resets actualType so the next move needs a fresh card pick.
		actualType = DEFTYPE;
		// Mudar as linhas de selecao, fazendo uma ir embora e outra entrar
		for (int i = 0; i < selectlines.Count; i++) {
			// With LINES = 2, the front card at index 0 is destroyed. The card at index 1 slides
			// up by GAP, grows by 1, and its id goes from 1 to 2, making it the clickable front
			// card; it is then copied into slot 0.
			if (i == 0) {
				Destroy((selectlines[i] as Transform).gameObject);
			} else {
				iTween.MoveTo((selectlines[i] as Transform).gameObject, new Vector3((selectlines[i] as Transform).position.x, (selectlines[i] as Transform).position.y + GAP, (selectlines[i] as Transform).position.z), 1f);
				iTween.ScaleTo((selectlines[i] as Transform).gameObject, new Vector3((selectlines[i] as Transform).localScale.x + 1, (selectlines[i] as Transform).localScale.y + 1, 1f), 1f);

				SelectLineManager selLine = (selectlines[i] as Transform).gameObject.GetComponent<SelectLineManager>();
				selLine.id++;

				selectlines[i - 1] = selectlines[i];
			}
		}

		Transform line = Instantiate(selectLinePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
		line.parent = lineHolder.transform;
		line.localPosition = new Vector3(0f, -(LINES - 1) * GAP, 0f);

		SelectLineManager nSelLine = line.gameObject.GetComponent<SelectLineManager>();
		
		// The roll is 0 to 99 against the threshold perc1; a roll above it deals a vertical card.
		// After a vertical card the threshold becomes at least 60 (50 → 60), and after a
		// horizontal card at most 40. This makes a repeat of the same orientation less likely, and
		// a change of orientation puts the threshold back to 50.
		int type = Random.Range(0, 100);

		if (type > perc1) {
			type = 1;
			perc1 += 10;
			if (perc1 < 50) perc1 = 50;
		} else {
			type = 0;
			perc1 -= 10;
			if (perc1 > 50) perc1 = 50;
		}

		nSelLine.type = type;

		if (type == 1) {
			line.Rotate(0f, 0f, 90f);
		}

		// The new card enters at the back with id 1 and becomes the front card after the next
		// advance.
		nSelLine.id = 1;
		nSelLine.player = 0;
		nSelLine.select(false);

		// Overwrites the last slot, which still held the card that was just moved forward.
		selectlines[LINES - 1] = line;

		// The new card fades in from fully transparent over one second.
		iTween.FadeFrom(line.gameObject, 0f, 1f);

		// Hands the move to player 1 unless changeTurn finds the move scored.
		changeTurn(1);
	}

	public void changeLineEnemy() {
		soundP2.audio.Play();
		actualType = DEFTYPE;
		// Mudar as linhas de selecao, fazendo uma ir embora e outra entrar
		for (int i = 0; i < selectlinesEnemy.Count; i++) {
			if (i == 0) {
				Destroy((selectlinesEnemy[i] as Transform).gameObject);
			} else {
				iTween.MoveTo((selectlinesEnemy[i] as Transform).gameObject, new Vector3((selectlinesEnemy[i] as Transform).position.x, (selectlinesEnemy[i] as Transform).position.y + GAP, (selectlinesEnemy[i] as Transform).position.z), 1f);
				iTween.ScaleTo((selectlinesEnemy[i] as Transform).gameObject, new Vector3((selectlinesEnemy[i] as Transform).localScale.x + 1, (selectlinesEnemy[i] as Transform).localScale.y + 1, 1f), 1f);
				
				SelectLineManager selLine = (selectlinesEnemy[i] as Transform).gameObject.GetComponent<SelectLineManager>();
				selLine.id++;
				
				selectlinesEnemy[i - 1] = selectlinesEnemy[i];
			}
		}
		
		Transform line = Instantiate(selectLinePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
		line.parent = lineHolderEnemy.transform;
		line.localPosition = new Vector3(0f, -(LINES - 1) * GAP, 0f);
		
		SelectLineManager nSelLine = line.gameObject.GetComponent<SelectLineManager>();
		
		int type = Random.Range(0, 100);

		// Uses the same streak-damping roll as changeLine, with perc2 tracking the second player's
		// cards.
		if (type > perc2) {
			type = 1;
			perc2 += 10;
			if (perc2 < 50) perc2 = 50;
		} else {
			type = 0;
			perc2 -= 10;
			if (perc2 > 50) perc2 = 50;
		}

		nSelLine.type = type;
		
		if (type == 1) {
			line.Rotate(0f, 0f, 90f);
		}
		
		nSelLine.id = 1;
		if (enemy != null) {
			nSelLine.enemy = true;
		}
		nSelLine.player = 1;
		nSelLine.select(false);
		
		selectlinesEnemy[LINES - 1] = line;
		
		iTween.FadeFrom(line.gameObject, 0f, 1f);

		// Hands the move back to player 0 unless the move scored.
		changeTurn(0);
	}

	/// <summary>
	/// _turn is the player meant to move next. It is ignored when the move just made closed a box,
	/// so the same player moves again with their next card.
	/// </summary>
	private void changeTurn(int _turn) {
		if (scored) {
			scored = false;
			// If the player to move has no free edge of their front card's orientation,
			// waitForChange advances that player's queue after a second. That advance hands the
			// turn on through changeTurn again.
			if (checkActualLine()) {
				StartCoroutine(waitForChange());
			} else {
				// On the computer's turn, its front card is picked on its behalf and actualType
				// set from it before EnemyManager chooses an edge.
				if (turn == 1 && enemy != null) {
					actualType = (selectlinesEnemy[0] as Transform).gameObject.GetComponent<SelectLineManager>().type;
					(selectlinesEnemy[0] as Transform).gameObject.GetComponent<SelectLineManager>().select(true);
					enemy.chooseLine();
				}
			}
		} else {
			// The player to move has their marker drawn opaque; the other marker drops to alpha
			// 0.2.
			turn = _turn;
			if (turn == 0) {
				stateP1.renderer.material.color = new Color(stateP1.renderer.material.color.r, stateP1.renderer.material.color.g, stateP1.renderer.material.color.b, 1f);
				stateP2.renderer.material.color = new Color(stateP2.renderer.material.color.r, stateP2.renderer.material.color.g, stateP2.renderer.material.color.b, 0.2f);
			} else {
				stateP1.renderer.material.color = new Color(stateP1.renderer.material.color.r, stateP1.renderer.material.color.g, stateP1.renderer.material.color.b, 0.2f);
				stateP2.renderer.material.color = new Color(stateP2.renderer.material.color.r, stateP2.renderer.material.color.g, stateP2.renderer.material.color.b, 1f);
			}
			if (checkActualLine()) {
				StartCoroutine(waitForChange());
			} else {
				// This is the same AI hand-off as in the scored branch.
				if (turn == 1 && enemy != null) {
					actualType = (selectlinesEnemy[0] as Transform).gameObject.GetComponent<SelectLineManager>().type;
					(selectlinesEnemy[0] as Transform).gameObject.GetComponent<SelectLineManager>().select(true);
					enemy.chooseLine();
				}
			}
		}
	}

	/// <summary>
	/// While canSelect is false, SelectLineManager ignores card clicks for the one-second pause.
	/// </summary>
	IEnumerator waitForChange() {
		canSelect = false;
		yield return new WaitForSeconds(1f);
		// Unlocked before the change, so that a skip it starts in turn keeps the markers locked.
		canSelect = true;
		if (turn == 1) {
			changeLineEnemy();
		} else {
			changeLine();
		}
	}

	/// <summary>
	/// Returns true when the player to move is stuck, meaning every edge matching their front
	/// card's orientation is already taken. Returns false when a matching free edge exists. It also
	/// returns false when every edge is taken, after recording the winner and loading the End
	/// scene.
	/// </summary>
	private bool checkActualLine() {
		int count = 0;
		int type = 0;

		if (turn == 0) {
			type = (selectlines[0] as Transform).gameObject.GetComponent<SelectLineManager>().type;
		} else {
			type = (selectlinesEnemy[0] as Transform).gameObject.GetComponent<SelectLineManager>().type;
		}

		// Because of the early return, count covers every edge only when no matching edge is free.
		for (int j = 0; j < lines.Count; j++) {
			LineManager line = (lines[j] as Transform).gameObject.GetComponent<LineManager>();
			if (line.type == type && !line.selected()) {
				return false;
			}
			if (line.selected()) {
				count++;
			}
		}

		if (count == lines.Count) {
			// On equal scores winPLayer is left as it was, normally the 0 that EndManager starts
			// with, which EndView shows as a tie.
			if (score1 > score2) {
				end.winPLayer = 1;
			} else if (score2 > score1) {
				end.winPLayer = 2;
			}
			Application.LoadLevel("End");
			return false;
		}

		return true;
	}

	public void setType(int value) {
		actualType = value;
	}

	/// <summary>
	/// Searches linearly over all edges and returns null when no edge has these grid coordinates
	/// and orientation.
	/// </summary>
	public LineManager getLine(int _x, int _y, int _type) {
		foreach (Transform line in lines) {
			LineManager actual = line.gameObject.GetComponent<LineManager>();
			if (actual.posx == _x && actual.posy == _y && actual.type == _type) {
				return actual;
			}
		}
		return null;
	}

	/// <summary>
	/// Scores every box the last move closed. One edge can close two boxes at once, and each adds
	/// SCORE for the player whose turn it is.
	/// </summary>
	public void checkChars() {
		foreach (Transform chr in chars) {
			CharManager actual = chr.gameObject.GetComponent<CharManager>();
			if (actual.isDone) {
				continue;
			} else {
				if (actual.checkLines()) {
					soundDie.audio.Play();
					scored = true;
					actual.owner = turn;
					if (turn == 0) {
						score1 += SCORE;
						// Particle size and speed grow with the score; for example, 30 points
						// gives 30 × 0.005 = 0.15.
						particleLRed.particleSystem.startSize = score1 * 0.005f;
						particleRRed.particleSystem.startSize = score1 * 0.005f;
						particleLRed.particleSystem.startSpeed = score1 * 0.005f;
						particleRRed.particleSystem.startSpeed = score1 * 0.005f;
					} else {
						score2 += SCORE;
						particleLMor.particleSystem.startSize = score2 * 0.005f;
						particleRMor.particleSystem.startSize = score2 * 0.005f;
						particleLMor.particleSystem.startSpeed = score2 * 0.005f;
						particleRMor.particleSystem.startSpeed = score2 * 0.005f;
					}
				}
			}
		}
	}
}
