// Stand-in for the Unity engine (not Unity itself): saved preferences, resources and downloads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	// Kept in a text file, PlayerPrefs.txt in the working folder unless pointed elsewhere; a later
	// start reads the file back.
	public static class PlayerPrefs {
		private static string _path = "PlayerPrefs.txt";
		private static Dictionary<string, object> _values;

		public static string path {
			get { return _path; }
			set { _path = value; _values = null; }
		}

		private static Dictionary<string, object> values {
			get {
				if (_values == null) {
					_values = new Dictionary<string, object>();
					if (File.Exists(_path)) {
						foreach (string line in File.ReadAllLines(_path)) {
							string[] parts = line.Split('\t');
							if (parts.Length == 3) {
								_values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
									: float.Parse(parts[2], CultureInfo.InvariantCulture);
							}
						}
					}
				}
				return _values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f) {
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			values[key] = value;
		}

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : "float") + "\t"
					+ Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(_path, lines);
		}
	}

	public static class Resources {
		// Text assets are read from Resources/<path>.xml beside the assembly.
		public static T Load<T>(string path) where T : Object {
			string folder = Path.GetDirectoryName(typeof(Resources).Assembly.Location);
			string file = Path.Combine(folder, "Resources", path + ".xml");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) {
				return null;
			}
			return new TextAsset(File.ReadAllText(file)) as T;
		}

		public static void UnloadUnusedAssets() { }
	}

	// Fetched in the background with HttpClient, so the usual http_proxy setting applies.
	public class WWW {
		private volatile bool _done;
		private byte[] _bytes;
		public string error { get; private set; }
		public bool isDone { get { return _done; } }
		public string text { get { return _done && _bytes != null ? System.Text.Encoding.UTF8.GetString(_bytes) : null; } }

		public WWW(string url) {
			Task.Run(() => fetch(url));
		}

		private async Task fetch(string url) {
			try {
				using (HttpClient client = new HttpClient()) {
					HttpResponseMessage response = await client.GetAsync(url);
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) {
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				error = e.Message;
			}
			_done = true;
		}

		// A PNG gives its own size; other data, as in Unity, an 8 x 8 placeholder.
		public Texture2D texture {
			get {
				if (!_done || _bytes == null) {
					return null;
				}
				if (_bytes.Length >= 24 && _bytes[1] == 'P' && _bytes[2] == 'N' && _bytes[3] == 'G') {
					return new Texture2D(bigEndian(16), bigEndian(20));
				}
				return new Texture2D(8, 8);
			}
		}

		private int bigEndian(int at) {
			return _bytes[at] << 24 | _bytes[at + 1] << 16 | _bytes[at + 2] << 8 | _bytes[at + 3];
		}
	}
}
