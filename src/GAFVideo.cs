using UnityEngine;

// The story scenes are art; only the scene to go to afterwards is kept.
public class GAFVideo : MonoBehaviour {
	public static string sceneOverride;
}
