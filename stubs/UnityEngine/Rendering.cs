// Stand-in for the Unity engine (not Unity itself): renderers, sprites and the camera. Nothing is
// drawn; a sprite is only a name and a size, which gives a renderer its bounds.
namespace UnityEngine {
	/// <summary>
	/// Enabled is not checked, unlike Unity, which takes the first enabled camera tagged
	/// MainCamera.
	/// </summary>
	public class Renderer : Component {
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal override void CopyTo(Component clone) {
			((Renderer)clone).enabled = enabled;
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public override Bounds bounds {
			// The size ignores the transform's scale and rotation, unlike Unity, whose renderer
			// bounds are in world space.
			get { return new Bounds(transform.position, sprite == null ? Vector3.zero : sprite.bounds.size); }
		}

		internal override void CopyTo(Component clone) {
			base.CopyTo(clone);
			((SpriteRenderer)clone).sprite = sprite;
			((SpriteRenderer)clone).color = color;
		}
	}

	public class Sprite : Object {
		public Bounds bounds { get; private set; }

		// The host makes blank sprites of a size, in world units.
		public Sprite(string name, float width, float height) {
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
	}

	public class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public override string ToString() {
			return "Texture2D " + width + " x " + height;
		}
	}

	public class TextAsset : Object {
		public string text { get; private set; }

		public TextAsset(string text) {
			this.text = text;
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;

		public static Camera main {
			get {
				GameObject go = Engine.objects.Find(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// Always orthographic and unrotated, unlike Unity, which uses the camera's projection and
		/// rotation.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float halfHeight = orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x * 2 - 1) * halfWidth, p.y + (v.y * 2 - 1) * halfHeight, p.z + v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) {
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 w) {
			float halfHeight = orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(((w.x - p.x) / halfWidth + 1) * 0.5f * Screen.width,
				((w.y - p.y) / halfHeight + 1) * 0.5f * Screen.height, w.z - p.z);
		}

		internal override void CopyTo(Component clone) {
			base.CopyTo(clone);
			((Camera)clone).orthographicSize = orthographicSize;
		}
	}
}
