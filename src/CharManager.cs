/*
 * Models one box of the board. It keeps the four edge LineManagers that surround it, reports which
 * of them are still free, and marks itself done once all four are selected. After that, Update
 * plays a one-shot sprite sequence and then loops an end animation in the colours of the player
 * who closed the box. GameManager.checkChars calls checkLines after each move and then sets owner.
 * The computer opponent reads checkAvailableLines.
 */
using UnityEngine;
using System.Collections;

public class CharManager : MonoBehaviour {
	public Sprite[] charSprites;
	public Sprite[] endSprites;
	public Sprite[] endSprites1;
	public int posx;
	public int posy;
	public bool isDone;
	public int score;
	public ArrayList lines;
	private SpriteRenderer sprRender;
	private int sprIndex;
	private int sprEndIndex;
	public int owner;

	private float animationTime = 0f;

	// Use this for initialization
	void Start () {
		sprRender = gameObject.GetComponent<SpriteRenderer>();
		sprIndex = 0;
		sprEndIndex = 0;
		owner = 0;
		animationTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (isDone) {
			// The intro frames advance one per rendered frame rather than by time, so their speed
			// depends on frame rate; only the looping part is paced at 0.1 s.
			if (sprIndex < charSprites.Length) {
				sprRender.sprite = charSprites[sprIndex];
				sprIndex++;
			} else {
				animationTime += Time.deltaTime;

				if (animationTime < 0.1f) {
					return;
				}

				animationTime = 0f;

				// The index wraps against endSprites.Length for both arrays.
				if (sprEndIndex >= endSprites.Length) {
					sprEndIndex = 0;
				}

				if (owner == 0) {
					sprRender.sprite = endSprites[sprEndIndex];
				} else {
					sprRender.sprite = endSprites1[sprEndIndex];
				}
				sprEndIndex++;
			}
		}
	}

	/// <summary>
	/// Returns true only on the call that completes the box. Once isDone is set, later calls return
	/// false, so checkChars scores each box at most once.
	/// </summary>
	public bool checkLines() {
		if (isDone) {
			return false;
		}

		bool actDone = true;

		foreach (LineManager line in lines) {
			if (!line.selected()) {
				actDone = false;
				break;
			}
		}

		makeDone(actDone);
		return actDone;
	}

	private void makeDone(bool value) {
		if (value) {
			isDone = value;
			foreach (LineManager line in lines) {
				// selectVisualForce ignores the selection lock, so all four edges are repainted in
				// the colour of the player whose turn it is, including edges the other player
				// placed.
				line.selectVisualForce(true);
			}
		}
	}

	public ArrayList checkAvailableLines() {
		if (isDone) {
			return null;
		}

		ArrayList availableLines = new ArrayList();

		foreach (LineManager line in lines) {
			if (!line.selected()) {
				availableLines.Add(line);
			}
		}

		return availableLines;
	}
}
