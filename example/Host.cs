// Unity's part, and no more: builds the first scene and the prefabs (blank sprites), gives every
// loaded scene a fresh camera (and the story scenes their GAFVideo), runs frames and carries out
// the typed commands.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Host {
	/// <summary>
	/// dump looks up a state's name using its value as an index, e.g. 1 prints IN_GAME; any value
	/// outside 0 to 6 prints as its number.
	/// </summary>
	private static readonly string[] _states = { "TITLE_MENU", "IN_GAME", "GAME_OVER", "LEVEL_COMPLETE", "LEVEL_SELECT", "CREDITS", "SCORES" };

	/// <summary>
	/// Read only by frames: when true, frames sleep to keep pace with Application.targetFrameRate.
	/// </summary>
	private readonly bool _realTime;

	// In real time, frames keep to Application.targetFrameRate, as in Unity, so downloads have time to finish.
	public Host(RuntimePlatform platform, bool realTime = false) {
		_realTime = realTime;
		Engine.Reset("Main");
		Application.platform = platform;
		SceneManager.sceneLoaded += (scene, mode) => {
			addCamera();
			if (scene.name == "StoryOpen" || scene.name == "StoryClose") {
				new GameObject("story").AddComponent<GAFVideo>();
			}
		};
		// The starting scene's camera; the handler above covers scenes loaded later.
		addCamera();

		GameObject digit = prefab("digit", null, 0, 0, 0.1f, 0.14f);
		// Ten frames named "0" to "9" (an empty prefix plus the index), so NumberFrame.show takes
		// the digits 0 to 9 as indexes.
		digit.AddComponent<NumberFrame>().frames = sprites("", 10, 0.1f, 0.14f);

		GameObject timer = prefab("timer", null, 0, 0, 0.5f, 0.2f);
		timer.AddComponent<TimerInGame>();
		timer.AddComponent<Hack>().DigitPF = digit;

		GameObject transition = prefab("transition", null, 0, 0, 3.2f, 5.68f);
		transition.AddComponent<Transition>();

		GameObject pause = prefab("pause", null, 0, 0, 2, 2);
		// Each button is a 0.3 by 0.2 child at the given local offset, with a BasicButton and four
		// sprites named after it.
		button(pause, "cont", 0, 0.6f);
		button(pause, "home", 0, 0.2f);
		button(pause, "sfx", -0.4f, -0.3f);
		button(pause, "music", 0.4f, -0.3f);

		GameObject skip = prefab("skip", null, 0, 0, 2, 1);
		button(skip, "BtnYes", -0.4f, 0);
		button(skip, "BtnNo", 0.4f, 0);

		GameObject levelComplete = prefab("levelComplete", null, 0, 0, 2, 2);
		levelComplete.AddComponent<LevelComplete>();
		// Clock and cup are children of the menu, so LevelComplete.setUp finds them with
		// GetComponentsInChildren; the cup gets 16 frames, "cup_0" to "cup_15".
		prefab("clock", levelComplete, 0, 0.5f, 0.6f, 0.2f).AddComponent<ClockControl>().DigitPF = digit;
		prefab("cup", levelComplete, 0, -0.1f, 0.4f, 0.4f).AddComponent<CupControl>().sprites = sprites("cup_", 16, 0.4f, 0.4f);
		button(levelComplete, "BtnNext", 0.6f, -0.6f);
		button(levelComplete, "BtnReplay", 0, -0.6f);
		button(levelComplete, "BtnBack", -0.6f, -0.6f);

		GameObject gameOver = prefab("gameOver", null, 0, 0, 2, 2);
		gameOver.AddComponent<GameOver>();
		button(gameOver, "BtnReplay", 0.4f, -0.4f);
		button(gameOver, "BtnBack", -0.4f, -0.4f);

		// The tag lets CameraControl, GAFVideo, TimerInGame, GirlDeathControl and dump find this
		// object. Generator reads GameController from this same object, and InputHandler is added
		// ahead of the rest.
		GameObject master = new GameObject("GameController");
		master.tag = "GameController";
		master.AddComponent<InputHandler>();
		GameController gc = master.AddComponent<GameController>();
		master.AddComponent<Generator>();
		master.AddComponent<SoundAmbiance>();
		gc.tutorialPF = prefab("tutorial", null, 0, 0, 1, 0.5f);
		gc.transitionPF = transition;
		gc.levelCompleteMenuPF = levelComplete;
		gc.gameOverMenuPF = gameOver;
		gc.pausePF = pause;
		gc.skipMenuPF = skip;
		gc.TimerPF = timer;

		new GameObject("AdsManager").AddComponent<AdsManager>();
		new GameObject("CrossPromotion").AddComponent<CrossPromotion>();
	}

	private static void addCamera() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographicSize = 2.84f;
		cam.AddComponent<CameraControl>();
		cam.AddComponent<LerpMovement>();
	}

	private static Sprite[] sprites(string prefix, int count, float width, float height) {
		Sprite[] frames = new Sprite[count];
		for (int i = 0; i < count; i++) {
			frames[i] = new Sprite(prefix + i, width, height);
		}
		return frames;
	}

	/// <summary>
	/// The position is local when a parent is given, else world; every prefab gets a sprite named
	/// after it at the given size.
	/// </summary>
	private static GameObject prefab(string name, GameObject parent, float x, float y, float width, float height) {
		GameObject go = Engine.CreatePrefab(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(name, width, height);
		return go;
	}

	private static void button(GameObject parent, string name, float x, float y) {
		giveSprites(prefab(name, parent, x, y, 0.3f, 0.2f).AddComponent<BasicButton>(), name);
	}

	private static void giveSprites(BasicButton b, string name) {
		b.up_sprite = new Sprite(name + "_up", 0.3f, 0.2f);
		b.over_sprite = new Sprite(name + "_over", 0.3f, 0.2f);
		b.alt_up_sprite = new Sprite(name + "_alt_up", 0.3f, 0.2f);
		b.alt_over_sprite = new Sprite(name + "_alt_over", 0.3f, 0.2f);
	}

	/// <summary>
	/// Sleeps against a schedule counted from the start of the batch, not frame by frame, so a slow
	/// frame is made up by shorter sleeps later; the loop stops early once Engine.quitRequested is
	/// set.
	/// </summary>
	private void frames(int n) {
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < n && !Engine.quitRequested; i++) {
			Engine.Frame();
			if (_realTime && Application.targetFrameRate > 0) {
				// At targetFrameRate 60 and i = 2, the target is 3 * 1000 / 60 = 50 ms; with 40 ms
				// elapsed it sleeps 10 ms.
				int wait = (i + 1) * 1000 / Application.targetFrameRate - (int)clock.ElapsedMilliseconds;
				if (wait > 0) {
					Thread.Sleep(wait);
				}
			}
		}
	}

	/// <summary>
	/// Words are split on spaces with empty ones dropped, so a blank line does nothing. A missing
	/// word or a bad number prints one error line instead of ending the program. For reflected
	/// calls, the inner exception's message is shown.
	/// </summary>
	public void Run(string line) {
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		try {
			switch (w[0]) {
			case "frames": frames(int.Parse(w[1])); break;
			case "add": add(w); break;
			case "click": click(w[1]); break;
			// The key name is matched without regard to case, and one frame runs so the press is
			// seen.
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); frames(1); break;
			case "pause": Engine.ApplicationPause(true); break;
			case "resume": Engine.ApplicationPause(false); break;
			case "send": send(w); break;
			case "dump": dump(); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		} catch (Exception e) {
			Console.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
	}

	private static GameObject find(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			throw new ArgumentException("no object named " + name);
		}
		return go;
	}

	/// <summary>
	/// Form: add name x y [type ...]. Builds an object at (x, y, 0) with a 0.3 by 0.2 sprite and
	/// adds each named component type from the game's assembly, or a BasicButton when none are
	/// given. An unknown type stops with an error, keeping the object and any components already
	/// added.
	/// </summary>
	private static void add(string[] w) {
		GameObject go = new GameObject(w[1]);
		go.transform.position = new Vector3(number(w[2]), number(w[3]), 0);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(w[1], 0.3f, 0.2f);
		Assembly game = typeof(GameController).Assembly;
		string[] types = w.Length > 4 ? w[4..] : new[] { "BasicButton" };
		foreach (string type in types) {
			Type t = game.GetType(type) ?? throw new ArgumentException("no type " + type);
			// AddComponent<T> needs its type at compile time, so it is called through reflection
			// with the type found by name.
			object c = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
			if (c is BasicButton) {
				giveSprites((BasicButton)c, w[1]);
			}
		}
	}

	/// <summary>
	/// Moves the pointer to the object's screen position, holds the button for one frame and
	/// releases it in the next, so the press and the release each fall in their own frame.
	/// </summary>
	private void click(string name) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(find(name).transform.position);
		Input.mouseHeld = true;
		frames(1);
		Input.mouseHeld = false;
		frames(1);
	}

	// A method of that name taking one argument for each word after it; else a public field.
	private static void send(string[] w) {
		GameObject go = find(w[1]);
		// Only components on the object itself count; those on its children are filtered out.
		Component[] own = Array.FindAll(go.GetComponentsInChildren<Component>(), c => c.gameObject == go);
		foreach (Component c in own) {
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
				ParameterInfo[] ps = m.GetParameters();
				// The first public method with this name and as many parameters as there are words
				// after it is called, and its result is printed unless it returns void.
				if (m.Name != w[2] || ps.Length != w.Length - 3) {
					continue;
				}
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++) {
					args[i] = argument(w[i + 3], ps[i].ParameterType);
				}
				object result = m.Invoke(c, args);
				if (m.ReturnType != typeof(void)) {
					show(w, result);
				}
				return;
			}
		}
		foreach (Component c in own) {
			FieldInfo f = c.GetType().GetField(w[2], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			// A field is only read, never set, and only when no words follow its name; a static
			// field is read without an instance.
			if (f != null && w.Length == 3) {
				show(w, f.GetValue(f.IsStatic ? null : c));
				return;
			}
		}
		Console.WriteLine("no method " + w[2] + " on " + w[1]);
	}

	private static void show(string[] w, object value) {
		// Invariant culture, so 1.5 prints as 1.5 whatever the system locale.
		Console.WriteLine(w[1] + "." + w[2] + " = " + (value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture)));
	}

	// A number, x,y or x,y,z for a vector, the name of an object (its transform, or the object), else text.
	private static object argument(string arg, Type type) {
		float n;
		// Numbers are tried first, e.g. "1.50" for a string parameter becomes "1.5" through
		// ChangeType. For an enum the float is cast to int, so 2.7 gives value 2.
		if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out n)) {
			return type.IsEnum ? Enum.ToObject(type, (int)n) : Convert.ChangeType(n, type, CultureInfo.InvariantCulture);
		}
		if (type == typeof(Vector2) || type == typeof(Vector3)) {
			string[] p = arg.Split(',');
			// "1,2" gives (1, 2, 0); "1,2,3" passed to a Vector2 keeps only x and y.
			Vector3 v = new Vector3(number(p[0]), number(p[1]), p.Length > 2 ? number(p[2]) : 0);
			return type == typeof(Vector2) ? (object)(Vector2)v : v;
		}
		if (type == typeof(string)) {
			return arg;
		}
		GameObject go = find(arg);
		// Any parameter type other than GameObject receives the named object's transform.
		return type == typeof(GameObject) ? (object)go : go.transform;
	}

	private static float number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static void dump() {
		GameController gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		string state = gc.state >= 0 && gc.state < _states.Length ? _states[gc.state] : gc.state.ToString();
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " | state " + state + " | level "
			+ GameController.gameLevel + " | paused " + GameController.isPaused);
		// One line per object: its name and world position, the parent's name if any, and for a
		// SpriteRenderer its sprite name or -, its colour and whether it is shown.
		foreach (GameObject go in Engine.sceneObjects) {
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			string look = sr == null ? "" : " sprite " + (sr.sprite == null ? "-" : sr.sprite.name) + " " + sr.color + (sr.enabled ? " shown" : " hidden");
			string parent = go.transform.parent == null ? "" : " in " + go.transform.parent.name;
			Console.WriteLine("  " + go.name + " " + go.transform.position + parent + look);
		}
	}
}
