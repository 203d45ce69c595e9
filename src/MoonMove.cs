/*
 * Moves the moon and its shine right by MOV each frame. They rise 0.001 while the moon is left of
 * x = 0 and sink after it, tracing an arc. Past x = 6, both jump back 12 units.
 */
using UnityEngine;

public class MoonMove : MonoBehaviour {
	private const float MOV = 0.005f;

	public Transform moon;
	public Transform shine;
	private float m_yMov;

	// Use this for initialization
	void Start () {
		m_yMov = 0.001f;
	}
	
	// Update is called once per frame
	void Update () {
		if (moon.localPosition.x < 0) {
			m_yMov = 0.001f;
		} else {
			m_yMov = -0.001f;
		}

		moon.Translate(new Vector3(MOV, m_yMov));
		shine.Translate(new Vector3(MOV, m_yMov));
		if (moon.localPosition.x > 6) {
			moon.localPosition = new Vector3(moon.localPosition.x - 12, moon.localPosition.y, moon.localPosition.z);
			shine.localPosition = new Vector3(shine.localPosition.x - 12, shine.localPosition.y, shine.localPosition.z);
		}
	}
}
