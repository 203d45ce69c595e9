// The example host: it does the Unity engine's part for the game scripts in src/. It builds the Menu,
// Game and End scenes as their scene files would hold them (the art is missing, so each sprite is a
// short text), runs fixed frames and passes typed mouse and key input on. stubs/ stands in for Unity.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host {
	public const float FRAME = 1f / 30f;
	private static readonly string[] HANDLERS = { "OnMouseEnter", "OnMouseOver", "OnMouseDown", "OnMouseExit" };
	private const string USAGE = "commands: click X Y, hover X Y, wait S, key NAME";

	private static Vector3? s_mouse;
	private static GameObject s_hovered;

	public static void Main() {
		Start();
		Console.WriteLine(Screen());
		string command;
		while ((command = Console.ReadLine()) != null) {
			Do(command);
			if (Engine.quit) {
				return;
			}
			Console.WriteLine(Screen());
		}
	}

	public static void Start() {
		Engine.Reset();
		s_mouse = null;
		s_hovered = null;
		Engine.build = Build;
		Application.LoadLevel("Menu");
		Frame(false);
	}

	// click X Y, hover X Y, wait S or key NAME; click, hover and key each end with one frame.
	public static void Do(string command) {
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		float x, y, seconds;
		KeyCode key;
		if ((verb == "click" || verb == "hover") && words.Length == 3 && Number(words[1], out x) && Number(words[2], out y)) {
			s_mouse = new Vector3(x, y);
			Frame(verb == "click");
		} else if (verb == "wait" && words.Length == 2 && Number(words[1], out seconds)) {
			for (int i = (int)Math.Round(seconds / FRAME); i > 0; i--) {
				Frame(false);
			}
		} else if (verb == "key" && words.Length == 2 && Enum.TryParse(words[1], out key)) {
			Engine.key = key;
			Frame(false);
			Engine.key = null;
		} else {
			Console.WriteLine(USAGE);
		}
	}

	private static bool Number(string word, out float value) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// The object under the mouse gets OnMouseExit, OnMouseEnter, OnMouseOver and OnMouseDown, as Unity sends them.
	private static void Frame(bool press) {
		GameObject under = s_mouse == null ? null : Under(s_mouse.Value);
		if (under != s_hovered) {
			if (s_hovered) {
				s_hovered.SendMessage("OnMouseExit");
			}
			if (under) {
				under.SendMessage("OnMouseEnter");
			}
			s_hovered = under;
		}
		if (under) {
			under.SendMessage("OnMouseOver");
			if (press) {
				under.SendMessage("OnMouseDown");
			}
		}
		Engine.Frame(FRAME);
	}

	// The nearest live object within half a unit that has a mouse handler.
	private static GameObject Under(Vector3 point) {
		return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(b => HANDLERS.Any(b.Handles))
			.Select(b => b.gameObject)
			.Select(o => (o, distance: Math.Sqrt(Math.Pow(o.transform.position.x - point.x, 2) + Math.Pow(o.transform.position.y - point.y, 2))))
			.Where(hit => hit.distance <= 0.5)
			.OrderBy(hit => hit.distance)
			.Select(hit => hit.o)
			.FirstOrDefault();
	}

	// Each shown sprite's name at its world position: a column is half a unit, a row a unit, x from
	// -12 to 12 and y from 6 to -6. A name is centred, and written downwards where its object is turned.
	public static string Screen() {
		char[][] rows = Enumerable.Range(0, 13).Select(i => new string(' ', 49).ToCharArray()).ToArray();
		foreach (SpriteRenderer shown in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()) {
			if (!shown.enabled || shown.sprite == null || shown.material.color.a < 0.5f) {
				continue;
			}
			string name = shown.sprite.name;
			bool down = shown.transform.eulerAngles.z % 180f == 90f;
			int column = (int)Math.Round((shown.transform.position.x + 12f) * 2f) - (down ? 0 : name.Length / 2);
			int row = (int)Math.Round(6f - shown.transform.position.y) - (down ? name.Length / 2 : 0);
			for (int i = 0; i < name.Length; i++) {
				int c = down ? column : column + i;
				int r = down ? row + i : row;
				if (r >= 0 && r < 13 && c >= 0 && c < 49) {
					rows[r][c] = name[i];
				}
			}
		}
		StringBuilder screen = new StringBuilder("  y " + string.Concat(Enumerable.Range(-6, 13).Select(x => (2 * x).ToString().PadRight(4))).TrimEnd() + " = x\n");
		for (int r = 0; r < 13; r++) {
			screen.Append((6 - r).ToString().PadLeft(3) + "|" + new string(rows[r]).TrimEnd() + "\n");
		}
		return screen.ToString();
	}

	private static void Build(string scene) {
		if (scene == "Menu") {
			Place("EndManager", 0f, 0f, null).AddComponent<EndManager>();
			Place("KeyManager", 0f, 0f, null).AddComponent<KeyManager>();
			MoonMove moon = Place("MoonMove", 0f, 0f, null).AddComponent<MoonMove>();
			moon.moon = Place("Moon", -6f, 5f, "(C)").transform;
			moon.shine = Place("Shine", -6f, 4f, ".:.").transform;
			Item(0, "VS-COMPUTER", -5f);
			Item(1, "TWO-PLAYERS", 5f);
		} else if (scene == "Game") {
			GameObject managerObject = Place("GameManager", 0f, 0f, null);
			GameManager manager = managerObject.AddComponent<GameManager>();
			manager.lineHolder = Place("Queue1", -9f, 4f, null).transform;
			manager.lineHolderEnemy = Place("Queue2", 9f, 4f, null).transform;
			GameObject marker = Prefab("SelectLine", "");
			marker.AddComponent<SelectLineManager>().lineSprites = Sprites("aaa", "AAA", "", "", "bbb", "BBB");
			manager.selectLinePrefab = marker.transform;
			manager.particleLRed = With<ParticleSystem>("ParticleLRed");
			manager.particleRRed = With<ParticleSystem>("ParticleRRed");
			manager.particleLMor = With<ParticleSystem>("ParticleLMor");
			manager.particleRMor = With<ParticleSystem>("ParticleRMor");
			manager.stateP1 = Place("StateP1", -9f, -3f, "P1");
			manager.stateP2 = Place("StateP2", 9f, -3f, "P2");
			manager.soundP1 = With<AudioSource>("move-p1");
			manager.soundP2 = With<AudioSource>("move-p2");
			manager.soundDie = With<AudioSource>("die");
			manager.enemy = managerObject.AddComponent<EnemyManager>();

			TableManager table = Place("TableManager", 0f, 0f, null).AddComponent<TableManager>();
			GameObject line = Prefab("Line", ".");
			line.AddComponent<LineManager>().lineSprites = Sprites(".", "1", "1", "2", "2");
			table.linePrefab = line.transform;
			GameObject cell = Prefab("Char", "");
			CharManager chr = cell.AddComponent<CharManager>();
			chr.charSprites = Sprites("*", "+");
			chr.endSprites = Sprites("a", "A");
			chr.endSprites1 = Sprites("b", "B");
			table.charPrefab = cell.transform;
			table.midBg = Place("MidBg", -5f, 5f, null).transform;
			table.gameManager = managerObject;
		} else if (scene == "End") {
			EndView view = Place("EndView", 0f, 0f, null).AddComponent<EndView>();
			view.win1 = Place("Win1", 0f, 3f, "PLAYER-1-WINS");
			view.win2 = Place("Win2", 0f, 2f, "PLAYER-2-WINS");
			view.tie = Place("Tie", 0f, 1f, "TIE");
			Place("Button", 0f, -2f, "MENU").AddComponent<EndMenuBehaviour>();
		}
	}

	private static void Item(int behaviour, string label, float x) {
		MenuItemBehaviour item = Place(label, x, 0f, label).AddComponent<MenuItemBehaviour>();
		item.behaviour = behaviour;
		item.p1 = Place("Particle1", x, 1f, "*****").AddComponent<ParticleSystem>();
		item.p2 = Place("Particle2", x, -1f, "*****").AddComponent<ParticleSystem>();
		item.soundover = With<AudioSource>("hover");
		item.soundclick = With<AudioSource>("click");
	}

	// An object at a world point, with a sprite renderer when it has a sprite.
	private static GameObject Place(string name, float x, float y, string sprite) {
		GameObject placed = new GameObject(name);
		placed.transform.position = new Vector3(x, y, 0f);
		if (sprite != null) {
			placed.AddComponent<SpriteRenderer>().sprite = Sprites(sprite)[0];
		}
		return placed;
	}

	private static GameObject Prefab(string name, string sprite) {
		GameObject prefab = Place(name, 0f, 0f, sprite);
		Engine.Prefab(prefab);
		return prefab;
	}

	private static GameObject With<T>(string name) where T : Component, new() {
		return Place(name, 0f, 0f, null).AddComponent<T>().gameObject;
	}

	private static Sprite[] Sprites(params string[] names) {
		return names.Select(name => new Sprite { name = name }).ToArray();
	}
}
