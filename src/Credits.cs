/*
 * Scrolls its children vertically with touch drag and inertia. While touching, the velocity is the
 * per-frame change in touch y; after release it decays by _friction each frame. Once it falls
 * below _minVelY, the list eases toward a button aligned with a reference line. Start puts
 * GameController into the CREDITS state and leaves scrolling disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Credits : MonoBehaviour {
	private GameController _gc;
	public GameObject LevelButtonPF;
	private List<GameObject> _btns;
	
	private GameObject _bg;
	public Sprite bgSprite;
	
	private float _targetYAdjust;
	private bool _moveToTarget;
	
	private SpriteRenderer _sr;
	
	private bool _isTouching;
	private float _targetY = 100;
	private float _lastTouchPosY;
	private float _velY;
	private float _totalBtnDistance;
	private float _startPosY;
	private float _spacerY;
	
	private float _maxY;
	private float _minY;
	
	private float _friction = 0.92f;
	private float _minVelY = 0.03f;
	
	private bool _scrollDisabled;
	private bool _scrollingIntoStart;
	
	void Start () {
		
		GameObject master = GameObject.FindWithTag("GameController");
		if (master != null) {
			_gc = master.GetComponent<GameController>();
			_gc.state = _gc.CREDITS;
			_gc.playGUISFX ();
		}
		_sr = gameObject.GetComponent<SpriteRenderer>();
		
		_scrollDisabled = true;
		_isTouching = false;
		_scrollingIntoStart = false;
		
		_startPosY = 0.52f;
		
		// The reference line is the world y of the viewport's bottom edge plus 1.3 units.
		_targetYAdjust = Camera.main.ViewportToWorldPoint(new Vector3(1,0,0)).y + 1.3f;
		_totalBtnDistance = 0;
	}
	
	private void CreateLevelButton(int i) {
		GameObject levelButton = Instantiate(LevelButtonPF);
		levelButton.name = "lvl_" + i;
		levelButton.GetComponent<LevelSelectButtonDisplay>().setUp(i);
		
		// Buttons are spaced three gaps apart. With a sprite height of 1, the gap is 0.492, so
		// button 3 sits at 0.52 - 2.952 = -2.432.
		float btnGap = levelButton.GetComponent<SpriteRenderer>().sprite.bounds.size.y * 0.492f;
		
		Vector3 lp = transform.position;
		lp.y = _startPosY;
		lp.y -= btnGap * 3 * (i-1);
		levelButton.transform.position = lp;
		levelButton.transform.parent = this.gameObject.transform;
		_btns.Add(levelButton);
		
		// Each new button becomes the snap target, so after a loop the last button created is the
		// target.
		_targetY = -levelButton.transform.localPosition.y + _targetYAdjust;
		_totalBtnDistance += (btnGap * 3) * (i-1);
	}
	
	// Called once per frame
	private void Update()
	{
		if (_scrollDisabled) {
			return;
		}
		
		if (InputHandler.touchDown)
		{
			if(!_isTouching)
			{
				_isTouching = true;
				_lastTouchPosY = InputHandler.touchPos.y;
			}
			else
			{
				_velY = (InputHandler.touchPos.y - _lastTouchPosY);
				_lastTouchPosY = InputHandler.touchPos.y;
			}
		}
		else
		{
			_isTouching = false;
		}
		
		Vector3 lp = transform.position;

		
		if (_isTouching) {
			_moveToTarget = false;
		}
		else {
			if (Mathf.Abs (_velY) < _minVelY && !_moveToTarget) {
				SetTargetY();
				_moveToTarget = true;
			}
			if (_moveToTarget) {
				// The approach speed grows with the distance, the frame time and the button count.
				// It is clamped to ±_minVelY unless _scrollingIntoStart is set, so normal snapping
				// moves slowly and steadily.
				_velY = (_targetY - lp.y) * Time.deltaTime * _btns.Count;
				if (!_scrollingIntoStart && Mathf.Abs (_velY) > _minVelY) {
					if (_velY > 0) {
						_velY = _minVelY;
					} else {
						_velY = -_minVelY;
					}
				}
			}
		}
		
		// Very small velocities are zeroed and the position jumps exactly to the target.
		if (Mathf.Abs (_velY) < 0.001f) {
			_velY = 0f;
			if (_moveToTarget) {
				lp.y = _targetY;
			}
			if (_scrollingIntoStart) {
				_scrollingIntoStart = false;
			}
		}
		lp.y += _velY;
		if (lp.y < _minY) { lp.y = _minY; }
		if (lp.y > _maxY) {	lp.y = _maxY;	}
		
		transform.position = lp;
		
		// While this object's own sprite is hidden, the background shifts by one sprite height
		// whenever it drifts more than half a height from the origin, so it tiles endlessly.
		if (!_sr.enabled) {
			//move background image up and down
			Vector3 bgPos = _bg.transform.position;
			Vector3 bgLocalPos = _bg.transform.localPosition;
			
			float dy = bgSprite.bounds.size.y;
			
			if (bgPos.y > dy * 0.5f) {
				bgLocalPos.y -= dy;
				_bg.transform.localPosition = bgLocalPos;
			} else if (bgPos.y < -dy * 0.5f) {
				bgLocalPos.y += dy;
				_bg.transform.localPosition = bgLocalPos;
			}
		}
		
		
		// At 0.92 per frame, a velocity of 0.1 falls below the 0.03 threshold after 15 frames.
		_velY *= _friction;
		
		
	}
	
	/// <summary>
	/// Sets _targetY to the position that would place the chosen button on the reference line.
	/// </summary>
	private void SetTargetY() {
		float targetDistanceToMid = 100;
		for (int i = 0; i < _btns.Count; i++) {
			GameObject btn = _btns[i];
			float dy = _targetYAdjust - btn.transform.position.y;
			if (dy < Mathf.Abs(targetDistanceToMid)) {
				targetDistanceToMid = dy;
				_targetY = -btn.transform.localPosition.y + _targetYAdjust;
			}
			
		}

	}
}
