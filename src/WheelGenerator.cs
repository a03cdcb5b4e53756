using UnityEngine;

public class WheelGenerator : MonoBehaviour {
	public void activateGenerator () {
		SoundManager.PlaySFX(SoundManager.SFXTypes.generator_loop, 1f, 1f, true, true);
	}
}
