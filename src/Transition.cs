using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades in over the screen, loads the next scene, tells the GameController where it is, then
/// fades out and removes itself.
/// </summary>
public class Transition : MonoBehaviour {
	private const float FADE_TIME = 0.5f;
	private const float Z_FRONT = -5f;
	private const float Z_BACK = 5f;

	private static Transition _instance;

	private SpriteRenderer _sr;
	private string _toScene;
	private float _z;
	private float _alpha;
	private bool _inTransition;
	private bool _loaded;

	public static Transition GetInstance () {
		return _instance;
	}

	public bool IsInTransition () {
		return _inTransition;
	}

	public void setUp (string toScene, bool shouldFadeOut, bool setToBack) {
		_instance = this;
		DontDestroyOnLoad(gameObject);
		_sr = GetComponent<SpriteRenderer>();
		_toScene = toScene;
		_z = setToBack ? Z_BACK : Z_FRONT;
		placeAtCamera();

		// Without a fade the screen is covered at once and the scene loads on the next update.
		_alpha = shouldFadeOut ? 0f : 1f;
		setAlpha(_alpha);
		_loaded = false;
		_inTransition = true;
	}

	private void Update () {
		if (!_inTransition) {
			return;
		}
		placeAtCamera();

		if (!_loaded) {
			_alpha += Time.deltaTime / FADE_TIME;
			if (_alpha >= 1f) {
				_alpha = 1f;
				setAlpha(_alpha);
				loadScene();
			} else {
				setAlpha(_alpha);
			}
		} else {
			_alpha -= Time.deltaTime / FADE_TIME;
			if (_alpha <= 0f) {
				_alpha = 0f;
				setAlpha(_alpha);
				_inTransition = false;
				Destroy(gameObject);
			} else {
				setAlpha(_alpha);
			}
		}
	}

	private void loadScene () {
		_loaded = true;
		SceneManager.LoadScene(_toScene);

		GameObject master = GameObject.FindWithTag("GameController");
		if (master == null) {
			return;
		}
		GameController gc = master.GetComponent<GameController>();
		if (_toScene == "Game") {
			gc.loadLevel();
		} else if (_toScene == "LevelSelect") {
			gc.state = gc.LEVEL_SELECT;
		} else if (_toScene == "Title") {
			gc.state = gc.TITLE_MENU;
		}
		placeAtCamera();
	}

	// Keeps the fade over the view, also after the load brings a new camera.
	private void placeAtCamera () {
		if (Camera.main == null) {
			return;
		}
		Vector3 camPos = Camera.main.transform.position;
		transform.position = new Vector3(camPos.x, camPos.y, _z);
	}

	private void setAlpha (float a) {
		if (_sr == null) {
			return;
		}
		Color c = _sr.color;
		c.a = a;
		_sr.color = c;
	}

	private void OnDestroy () {
		if (_instance == this) {
			_instance = null;
		}
	}
}
