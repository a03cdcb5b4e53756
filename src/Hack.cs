/*
 * Shows the level time as one minute digit and two second digits, and steps their colour through
 * stages as time passes. Start places the object at the camera's top-left corner, then spawns
 * three digits under it. Each Update, unless the game is paused or not in play, takes the
 * GameController time at a new checkpoint, redraws the digits and advances the colour stage. The
 * colour stage is static, so all instances share it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hack : BasicUI {
	public enum State { //We can loop through an enum
		GOLD,
		SILVER,
		BRONZE,
		NORM
	}

	private GameController _gc; // Gamecontroller reference
	public GameObject DigitPF; // Digit prefab

	private float _curTime; // Current displayed time
	private int _mins; // Split current time into integers
	private int _secs;

	private List<GameObject> _digits = new List<GameObject>(3); // Container for digit gameobjects

	private Vector3 lastCheckpointPosition = Vector3.zero; //Position of last checkpoint known by the timer.

	// Styling stuff
	private Vector2 _margin = new Vector2(0.34f, 0.5f); // Label margins from the top left corner
	private Color32 _bronze = new Color32(240, 141, 0, 255); // Colours
	private Color32 _silver = new Color32(207, 180, 194, 255);
	private Color32 _gold = new Color32(242, 192, 20, 255);

	private static State _state;  // Current state of the timer
	
	private void Start() {
		// setPosition must run first, because each digit is spawned at transform.position and then
		// offset from it.
		setPosition(); // Position label accordingly
		setDigits(); // Instantiate digits
		_state = State.GOLD; // Set colour defaults
		setColour(_gold);
		_gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}

	public void resetTimer(){
		_curTime = 0;
		_mins = 0; 
		_secs = 0;
	}
	
	private void setPosition() {
		Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 1)); // Get world position of top left corner
		transform.position = new Vector3(topLeft.x + _margin.x, topLeft.y - _margin.y, 0); // Set position of label
	}
	
	private void setDigits() {
		_curTime = 0;
		_mins = 0; // Reset min and secs
		_secs = 0;
		float xPos = 0.2f; // Set position of digit

		for(int i = 0; i < 3; i++) { // 0 = mins, 1, 2 = secs
			GameObject digit = Instantiate(DigitPF);
			NumberFrame frame = digit.GetComponent<NumberFrame>();
			frame.show(0);
			digit.transform.position = transform.position;
			digit.transform.parent = gameObject.transform;
			Vector3 locPos = digit.transform.localPosition;

			// The step shrinks after each digit. i=0 gives x -0.16, i=1 gives 0.04 (xPos then
			// 0.165) and i=2 gives 0.17, so the two second digits sit closer together.
			locPos.x = -0.16f;
			locPos.x += xPos * i;
			digit.transform.localPosition = locPos;

			_digits.Add(digit);
			xPos -= (0.035f * i);
		}
	}

	private void displayTime() { // Displays in MM:SS format
		int mins = 0;
		int secs = 0;
		float tempTime = _curTime; // 0 Index time

		// Minutes are removed 60 s at a time. Once a tenth minute is counted (600 s or more), the
		// display stops at 9:59.
		while(tempTime >= 60.0f) { // Get minutes, set cap at 9
			tempTime -= 60.0f;
			mins++;

			if(mins > 9) {
				mins = 9;
				tempTime = 59;
				break;
			}
		}

		secs = Mathf.FloorToInt(tempTime); // Remainder is seconds

		// Only values that differ from the stored _mins and _secs are redrawn. For example, 125.7
		// s gives 2 minutes, 5.7 left over, and secs 5.
		if(mins != _mins) {
			_mins = mins;
			NumberFrame mins1 = _digits[0].GetComponent<NumberFrame>();
			mins1.show(_mins);
		}

		if(secs != _secs) {
			_secs = secs;
			int secs1 = 0;
			int secs2 = 0;
			string secCheck = secs.ToString();

			// Below 10 the tens frame gets 0 and the units frame gets the value; 47 becomes "47"
			// and shows 4 and 7.
			if(secCheck.Length < 2) { // Single digit num
				secs2 = secs;
			}

			else {
				char num = secCheck[0]; // Double digits, single out
				secs1 = Int32.Parse(num.ToString());
				num = secCheck[1];
				secs2 = Int32.Parse(num.ToString());
			}

			NumberFrame frame1 = _digits[1].GetComponent<NumberFrame>();
			NumberFrame frame2 = _digits[2].GetComponent<NumberFrame>();
			frame1.show(secs1);
			frame2.show(secs2);
		}
	}

	private void Update() {
		if (GameController.isPaused || _gc.state != _gc.IN_GAME)
		{
			return;
		}

		// A checkpoint counts as new only when it is more than 0.01 units from the last one seen,
		// so this runs once per checkpoint while checkpointReached stays true.
		if (_gc.checkpointReached && Vector3.Distance (_gc.GetCheckpoint().position, lastCheckpointPosition) > 0.01f)
		{
			_curTime = _gc.getCurrentTime();
			lastCheckpointPosition = _gc.GetCheckpoint().position;
			_gc.resetClock = true; 
		}
		if (_gc.getTimer() != null && _gc.resetClock)
		{
			_gc.getTimer().resetTimer();
			_gc.resetClock = false;
		}

		displayTime();
		colourManager();
	}

	private void colourManager() { // Time based change
		// The checks run in sequence, so a time past 90 s seen while still GOLD jumps straight to
		// NORM in one call. The limits are strict, so exactly 30 s stays GOLD.
		if(_state == State.GOLD && _curTime > 30) {
			_state = State.SILVER;
			setColour(_silver);
		}

		if(_state == State.SILVER && _curTime > 60) {
			_state = State.BRONZE;
			setColour(_bronze);
		}

		if(_state == State.BRONZE && _curTime > 90) {
			_state = State.NORM;
			setColour(new Color32(255, 255, 255, 255));
		}
	}

	private void setColour(Color32 c) {
		_sr.color = c;

		for(int i = 0; i < _digits.Count; i++) {
			_digits[i].GetComponent<SpriteRenderer>().color = c;
		}
	}
}
