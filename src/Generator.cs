/*
 * Builds a level from an XML document in two calls. createLevelTileDatas reads the root's size,
 * water, weather and time into GameController and keeps its child elements. createLevel then turns
 * each player, wheel and tile element into objects, sorts them into the public lists and sets the
 * camera limits from the grid size. createPlayer places the player at the start or at a reached
 * checkpoint and puts it on the nearest wheel. The other methods spawn effect objects, several of
 * them destroyed after a fixed time. GameController is read from this same object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class Generator : MonoBehaviour {
	public List<GameObject> wheels		= new List<GameObject>();
	public List<GameObject> water		= new List<GameObject>();
	public List<GameObject> activeTiles	= new List<GameObject>();	// crumble tiles, checkpoint, exit
	public List<GameObject> extras		= new List<GameObject>();	// slide, openBox, bomb
	public List<GameObject> obsticals	= new List<GameObject>();	// tileMove

	// Layer depths before flattenLayers puts everything on z = 0.
	private const float WHEEL_Z	= 1f;
	private const float TILE_Z	= 0.5f;
	private const float WATER_Z	= -0.5f;

	private GameController _gc;
	private List<XmlElement> _elements = new List<XmlElement>();
	private Vector3 _startPos;
	private GameObject _exitAnim;

	private GameController gc {
		get {
			if (_gc == null) {
				_gc = GetComponent<GameController>();
			}
			return _gc;
		}
	}

	public void createLevelTileDatas (XmlDocument xml) {
		XmlElement root = xml.DocumentElement;

		// rows="8" cols="10" gives gridCount 80; a missing attribute reads as empty text and makes
		// int.Parse throw.
		gc.numRows = int.Parse(root.GetAttribute("rows"), CultureInfo.InvariantCulture);
		gc.numCols = int.Parse(root.GetAttribute("cols"), CultureInfo.InvariantCulture);
		gc.gridCount = gc.numRows * gc.numCols;

		// A water attribute turns water on and gives the waterline's world y. Weather other than
		// "rain" means dry, and a time other than "night" or "evening" leaves both flags false.
		gc.hasWater = root.HasAttribute("water");
		gc.waterline = gc.hasWater ? parseFloat(root.GetAttribute("water")) : 0f;
		gc.isRaining = root.GetAttribute("weather") == "rain";
		string time = root.GetAttribute("time");
		gc.nightime = time == "night";
		gc.evening = time == "evening";

		// Cleared so a second document does not add to the first; only element nodes are kept, so
		// text and comment nodes are dropped.
		_elements.Clear();
		foreach (XmlNode node in root.ChildNodes) {
			XmlElement el = node as XmlElement;
			if (el != null) {
				_elements.Add(el);
			}
		}
	}

	public void createLevel () {
		wheels.Clear();
		water.Clear();
		activeTiles.Clear();
		extras.Clear();
		obsticals.Clear();
		// Stays at the origin when the document has no player element; with several, the last one
		// wins.
		_startPos = Vector3.zero;

		for (int i = 0; i < _elements.Count; i++) {
			XmlElement el = _elements[i];
			// Every child element is parsed for x and y first, whatever its name, so one without
			// them throws even if its name would be ignored below.
			Vector3 pos = cellToWorld(parseFloat(el.GetAttribute("x")), parseFloat(el.GetAttribute("y")));

			if (el.Name == "player") {
				_startPos = pos;
			} else if (el.Name == "wheel") {
				pos.z = WHEEL_Z;
				GameObject w = makeObject("wheel", pos);
				w.AddComponent<WheelControl>();
				wheels.Add(w);
			} else if (el.Name == "tile") {
				addTile(el.GetAttribute("type"), pos);
			}
		}

		if (gc.hasWater) {
			GameObject wat = makeObject("water", new Vector3(0, gc.waterline, WATER_Z));
			wat.AddComponent<WaterControl>();
			water.Add(wat);
		}

		// The limits are half the grid each way from the origin, e.g. 10 columns give x from -5 to
		// 5 tiles.
		float halfW = gc.numCols / 2f * GameController.TILE_SIZE;
		float halfH = gc.numRows / 2f * GameController.TILE_SIZE;
		gc.setLimits(new Vector2(-halfW, -halfH), new Vector2(halfW, halfH));
	}

	private void addTile (string type, Vector3 pos) {
		pos.z = TILE_Z;
		GameObject t;
		// A type not listed here makes no object.
		switch (type) {
			case "tileCrumble":
				t = makeObject(type, pos);
				t.AddComponent<TileCrumble>();
				activeTiles.Add(t);
				break;
			case "checkpoint":
			case "exit":
				activeTiles.Add(makeObject(type, pos));
				break;
			case "slide":
			case "openBox":
				t = makeObject(type, pos);
				t.AddComponent<Tile>();
				extras.Add(t);
				break;
			case "bomb":
				t = makeObject(type, pos);
				t.AddComponent<Bomb>();
				extras.Add(t);
				break;
			case "tileMove":
				t = makeObject(type, pos);
				t.AddComponent<Tile>();
				obsticals.Add(t);
				break;
		}
	}

	public void addBoss () {
		// The boss and wheel generator sit on the grid's top edge, numRows / 2 tiles above the
		// origin, at x 0.
		Vector3 top = new Vector3(0, gc.numRows / 2f * GameController.TILE_SIZE, 0);
		makeObject("boss", top);

		GameObject wGen = new GameObject("wheelGenerator");
		wGen.tag = "WheelGenerator";
		wGen.transform.position = top;
		wGen.AddComponent<WheelGenerator>();
	}

	public void flattenLayers () {
		flatten(wheels);
		flatten(water);
		flatten(activeTiles);
		flatten(extras);
		flatten(obsticals);
	}

	private void flatten (List<GameObject> list) {
		for (int i = 0; i < list.Count; i++) {
			GameObject obj = list[i];
			// Destroyed objects compare equal to null in Unity, so entries destroyed since
			// createLevel are skipped.
			if (obj == null) {
				continue;
			}
			Vector3 pos = obj.transform.position;
			pos.z = 0;
			obj.transform.position = pos;
		}
	}

	public GameObject createPlayer () {
		Vector3 pos = _startPos;
		Transform checkpoint = gc.GetCheckpoint();
		// A checkpoint is used only if it has been reached and GameController returns one; z is
		// forced to 0 either way.
		if (gc.checkpointReached && checkpoint != null) {
			pos = checkpoint.position;
		}
		pos.z = 0;

		GameObject player = makeObject("player", pos);

		// The player stands on the nearest wheel.
		GameObject nearest = null;
		float best = float.MaxValue;
		// Every wheel's withPlayer is cleared before one is chosen, so at most one is set
		// afterwards. With equal distances the earlier wheel wins because the test is strict. With
		// no wheels the player is left unparented.
		for (int i = 0; i < wheels.Count; i++) {
			GameObject w = wheels[i];
			if (w == null) {
				continue;
			}
			w.GetComponent<WheelControl>().withPlayer = false;
			float d = Vector3.Distance(w.transform.position, pos);
			if (d < best) {
				best = d;
				nearest = w;
			}
		}
		if (nearest != null) {
			nearest.GetComponent<WheelControl>().withPlayer = true;
			// Parenting makes the player move with the wheel.
			player.transform.parent = nearest.transform;
		}
		return player;
	}

	public void addWaterBubbles (Vector3 pos, int n) {
		for (int i = 0; i < n; i++) {
			Destroy(makeObject("bubble", pos), 2f);
		}
	}

	public void addLightning () {
		Destroy(makeObject("lightning", cameraPos()), 0.2f);
	}

	public void addFlyingBird () {
		Vector3 pos = cameraPos();
		Camera cam = Camera.main;
		if (cam != null) {
			// With Host's orthographicSize of 2.84, the bird starts 2.272 above the camera centre.
			pos.y += cam.orthographicSize * 0.8f;
		}
		Destroy(makeObject("bird", pos), 4f);
	}

	public void createScreenFlash () {
		Destroy(makeObject("flash", cameraPos()), 0.1f);
	}

	public void addLetterBoxAnimIn () {
		makeObject("letterBoxIn", cameraPos());
	}

	public void addLetterBoxAnimOut () {
		Destroy(makeObject("letterBoxOut", cameraPos()), 1f);
	}

	public void createPlayerDeathAnim (Transform playerTransform, WheelControl wheel) {
		GameObject death = makeObject("playerDeath", playerTransform.position);
		death.AddComponent<GirlDeathControl>();
		if (wheel != null) {
			death.transform.parent = wheel.transform;
		}
	}

	public void addExitAnim (Transform exitTransform) {
		_exitAnim = makeObject("exitAnim", exitTransform.position);
		// Invoke finds exitAnimComplete by its name as text, so renaming that method breaks the
		// call without a compile error; after one second it removes the animation and shows the
		// level-complete menu.
		Invoke("exitAnimComplete", 1f);
	}

	private void exitAnimComplete () {
		if (_exitAnim != null) {
			Destroy(_exitAnim);
		}
		_exitAnim = null;
		gc.addLevelCompleteMenu();
	}

	private GameObject makeObject (string objName, Vector3 pos) {
		GameObject obj = new GameObject(objName);
		obj.transform.position = pos;
		obj.AddComponent<SpriteRenderer>();
		return obj;
	}

	// x is the column from the left, y the row from the top; the grid is centred on the origin.
	private Vector3 cellToWorld (float x, float y) {
		// With 10 columns and 8 rows, cell (0, 0) maps to (-5, 4) tiles, the top-left, and cell
		// (5, 4) maps to the origin.
		return new Vector3((x - gc.numCols / 2f) * GameController.TILE_SIZE, (gc.numRows / 2f - y) * GameController.TILE_SIZE, 0);
	}

	/// <summary>
	/// With no camera, effects appear at the origin; z is dropped so they sit on the flat layer.
	/// </summary>
	private Vector3 cameraPos () {
		Camera cam = Camera.main;
		if (cam == null) {
			return Vector3.zero;
		}
		Vector3 pos = cam.transform.position;
		pos.z = 0;
		return pos;
	}

	private static float parseFloat (string s) {
		// Invariant culture, so "1.5" parses the same under any system locale.
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
