/*
 * Plays a cup sprite animation at 15 frames per second, keeps it hidden until frame 10, and stops
 * after the last sprite. Awake sets the timing, so SetFirstFrame can move the start frame before
 * Start plays the sound.
 */
using UnityEngine;

public class CupControl : MonoBehaviour {
	public Sprite[] sprites;
	private int _index;
	private float _fGap;
	private int fps = 15;
	private float _t;
	private SpriteRenderer _sr;

	public bool animComplete;
	
	void Awake() {
		_sr = GetComponent<SpriteRenderer>();
		
		_index = 0;
		_fGap = 1f / fps;
		_t = _fGap;
		animComplete = false;
	}
	void Start() {
		SoundManager.PlaySFX(SoundManager.SFXTypes.cupTing, 1f, 1f, false, false);
		_sr.enabled = false;
	}

	public void SetFirstFrame(int fn) {
		_index = fn;
	}

	// Update is called once per frame
	void Update () {
		if (animComplete) { return ; }
		bool update = false;
		_t -= Time.deltaTime;
		
		// Catches up by one frame for every full 1/15 s elapsed, so a slow frame can advance
		// several sprites.
		while (_t < 0) {
			_t += _fGap;
			_index += 1;
			update = true;
			
			if (_index == 10) {
				_sr.enabled = true;
			}
		}
		
		if (_index >= sprites.Length) {
			animComplete = true;
			update = false;
		}
		
		if (update) {
			_sr.sprite = sprites[_index];
		}
	}
}
