/*
 * Builds the 5 × 5-box board at Start. It spawns every edge and box under midBg, registers them in
 * GameManager.lines and chars, and links each box to its four edges. Objects sit on a grid FACTOR
 * units apart, with GAPC offsets centring edges between corners. Each edge's id is its index in
 * lines, which GameManager.mouseOver relies on.
 */
using UnityEngine;
using System.Collections;

public class TableManager : MonoBehaviour {

	private static int SIZE = 5;
	private static int FACTOR = 2;
	private static float GAPC = 1f;

	public Transform linePrefab;
	public Transform charPrefab;
	public Transform midBg;
	public GameObject gameManager;
	
	// Use this for initialization
	void Start () {
		// Spawnar o tabuleiro

		GameManager manager = gameManager.GetComponent<GameManager>();

		// Builds 30 horizontal edges (type 0). Here i is the column 0–4 and j the corner row 0–5;
		// for example, edge (0,0) sits at (1, 0).
		for (int i = 0; i < SIZE; i++) {
			for (int j = 0; j < SIZE + 1; j++) {
				Transform line = Instantiate(linePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
				line.parent = midBg.transform;
				line.localScale = new Vector3(FACTOR, FACTOR, 1f);
				line.localPosition = new Vector3(FACTOR * i + GAPC, FACTOR * -j, 0f);
				// Handle de map data
				LineManager nLine = line.gameObject.GetComponent<LineManager>();
				nLine.posx = i;
				nLine.posy = j;
				nLine.type = 0;
				nLine.id = manager.lines.Count;

				manager.lines.Add(line);
			}
		}

		// Builds 30 vertical edges (type 1). Here i is the corner column 0–5 and j the row 0–4;
		// for example, edge (0,0) sits at (0, -1).
		for (int i = 0; i < (SIZE + 1); i++) {
			for (int j = 0; j < SIZE; j++) {
				Transform line = Instantiate(linePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
				line.parent = midBg.transform;
				line.localScale = new Vector3(FACTOR, FACTOR, 1f);
				line.Rotate(0f, 0f, 90f);
				line.localPosition = new Vector3(FACTOR * i, FACTOR * -j - GAPC, 0f);
				// Handle de map data
				LineManager nLine = line.gameObject.GetComponent<LineManager>();
				nLine.posx = i;
				nLine.posy = j;
				nLine.type = 1;
				nLine.id = manager.lines.Count;

				manager.lines.Add(line);
			}
		}



		for (int i = 0; i < SIZE; i++) {
			for (int j = 0; j < SIZE; j++) {
				Transform chr = Instantiate(charPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity) as Transform;
				chr.parent = midBg.transform;
				chr.localScale = new Vector3(FACTOR, FACTOR, 1f);
				chr.localPosition = new Vector3(FACTOR * i + GAPC, FACTOR * -j - GAPC, 0f);
				CharManager nchr = chr.gameObject.GetComponent<CharManager>();
				nchr.posx = i;
				nchr.posy = j;
				nchr.isDone = false;
				nchr.score = GameManager.SCORE;
				nchr.lines = new ArrayList();
				// Box (i,j) sits at (2i+1, -2j-1) and takes its top, left, bottom and right edges.
				// Box (4,4) uses horizontal (4,5) and vertical (5,4), the largest indices built
				// above, so getLine finds all four edges.
				nchr.lines.Add(manager.getLine(i, j, 0));
				nchr.lines.Add(manager.getLine(i, j, 1));
				nchr.lines.Add(manager.getLine(i, j + 1, 0));
				nchr.lines.Add(manager.getLine(i + 1, j, 1));
					
				manager.chars.Add(chr);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
