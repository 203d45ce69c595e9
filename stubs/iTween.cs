// Stand-in for the iTween animation plug-in: MoveTo, ScaleTo and FadeFrom, each a component on the
// target that steps every frame over the given seconds, ends exactly at its target and removes itself.
using UnityEngine;

public class iTween : MonoBehaviour {
	private const int MOVE = 0;
	private const int SCALE = 1;
	private const int FADE = 2;

	private int m_kind;
	private Vector3 m_from;
	private Vector3 m_to;
	private float m_time;
	private float m_elapsed;

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		Add(target, MOVE, target.transform.position, position, time);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		Add(target, SCALE, target.transform.localScale, scale, time);
	}

	// Starts the material's alpha at the given value and brings it back to what it was.
	public static void FadeFrom(GameObject target, float alpha, float time) {
		Add(target, FADE, new Vector3(alpha, 0f), new Vector3(target.renderer.material.color.a, 0f), time);
	}

	private static void Add(GameObject target, int kind, Vector3 from, Vector3 to, float time) {
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_from = from;
		tween.m_to = to;
		tween.m_time = time;
		tween.Apply(from);
	}

	void Update() {
		m_elapsed += Time.deltaTime;
		if (m_elapsed >= m_time) {
			Apply(m_to);
			Destroy(this);
		} else {
			Apply(m_from + (m_to - m_from) * (m_elapsed / m_time));
		}
	}

	private void Apply(Vector3 value) {
		if (m_kind == MOVE) {
			transform.position = value;
		} else if (m_kind == SCALE) {
			transform.localScale = value;
		} else {
			Color color = renderer.material.color;
			renderer.material.color = new Color(color.r, color.g, color.b, value.x);
		}
	}
}
