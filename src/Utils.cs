using UnityEngine;

public static class Utils {
	private static System.Random _rnd = new System.Random();

	public static float distance (Vector3 a, Vector3 b) {
		return Vector3.Distance(a, b);
	}

	// A random multiple of step from min to max, both ends included.
	public static float randomDistribution (float min, float max, float step) {
		int count = (int)System.Math.Floor((max - min) / step + 0.0001f);
		return min + (_rnd.Next(count + 1) * step);
	}

	public static int randomPosOrNeg () {
		return (_rnd.Next(2) == 0) ? 1 : -1;
	}

	public static float varyPitch () {
		return 0.9f + (float)(_rnd.NextDouble() * 0.2);
	}
}
