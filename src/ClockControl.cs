/*
 * Shows a time as one minute digit and two second digits built from NumberFrame prefabs, tinted by
 * the award earned. setUp should run before Start: it rounds the time, creates and fills the
 * digits, and records the award state that Start turns into a colour. With beWhite set and no
 * award, the sprites keep their own colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClockControl : MonoBehaviour {
	private SpriteRenderer _sr;
	public GameObject DigitPF;
	private List<GameObject> _digits = new List<GameObject>();
	
	private float _curTime;
	private float _timeTaken;
	
	private int _mins;
	private int _secs;
	
	public bool beWhite;
	
	/// <summary>
	/// One colour per award state; Start applies it to the clock sprite and every digit.
	/// </summary>
	private Color32 _norm = new Color32(164, 000, 067, 255);
	private Color32 _bronze = new Color32(240, 141, 000, 255);
	private Color32 _silver = new Color32(207, 180, 194, 255);
	private Color32 _gold = new Color32(242, 192, 020, 255);
	
	public enum State {
		GOLD, SILVER, BRONZE, NORM
	}
	
	private State _state;
	
	
	
	void Start () {
		_sr = gameObject.GetComponent<SpriteRenderer>();
		
		if (_state == State.NORM && !beWhite) {
			setColour(_norm);
		} else if (_state == State.GOLD) {
			setColour (_gold);
		} else if (_state == State.SILVER) {
			setColour (_silver);
		} else if (_state == State.BRONZE) {
			setColour (_bronze);
		}
	}
	
	/// <summary>
	/// Until setUp runs, _state holds GOLD, the enum's first value.
	/// </summary>
	public void setUp(float timeTaken, GameController.Award cup) {
		
		_timeTaken = Mathf.Round(timeTaken);
		setDigits();
		displayTime();
		
		if (cup == GameController.Award.NONE) {
			_state = State.NORM;
		} else if (cup == GameController.Award.GOLD) {
			_state = State.GOLD;
		} else if (cup == GameController.Award.SILVER) {
			_state = State.SILVER;
		} else if (cup == GameController.Award.BRONZE) {
			_state = State.BRONZE;
		}
	}
	
	private void setColour(Color32 c) {
		_sr.color = c;
		for (int i = 0; i < _digits.Count; i++) {
			_digits[i].GetComponent<SpriteRenderer>().color = c;
		}
	}
	
	private void setDigits() {
		_curTime = _timeTaken;
		_mins = 0;
		_secs = 0;
		float offset = 0.20f;
		// Positions are x = -0.07, 0.13 and 0.26, because offset shrinks from 0.20 to 0.165 after
		// the second digit. This leaves a wider gap after the minute digit.
		for (int i = 0; i < 3; i++) {
			GameObject digit = Instantiate(DigitPF);
			NumberFrame nf = digit.GetComponent<NumberFrame>();
			nf.show(0);
			digit.transform.position = transform.position;
			digit.transform.parent = this.gameObject.transform;
			Vector3 lp = digit.transform.localPosition;
			lp.x = -0.07f;
			lp.x += offset * i;
			digit.transform.localPosition = lp;
			_digits.Add(digit);
			
			offset -= 0.035f * i;
			
		}
	}
	
	private void displayTime() {
		int mins = 0;
		int secs = 0;
		
		float tempNum = _curTime;
		// Minutes are capped at 9. From 600 seconds on, the clock shows 9:59.
		while (tempNum >= 60) {
			tempNum -= 60;
			mins += 1;
			if (mins > 9) {
				mins = 9;
				tempNum = 59;
				break;	
			}
		}
		secs = Mathf.FloorToInt(tempNum);
		
		// _mins and _secs start at 0 and the digits already show 0, so zero values skip the
		// update. For example, 125 s gives 2 minutes and 5 seconds, shown as 2, 0, 5.
		if (mins != _mins) {
			_mins = mins;
			NumberFrame nf = _digits[0].GetComponent<NumberFrame>();
			nf.show(_mins);
		}
		if (secs != _secs) {
			_secs = secs;
			int tens = 0;
			int ones = 0;
			// Seconds are always 0 to 59, so a one-character string means the tens digit stays 0.
			string s = secs.ToString();
			if (s.Length < 2) {
				ones = secs;
			} else {
				char c = s[0];
				tens = int.Parse(c.ToString());
				c = s[1];
				ones = int.Parse(c.ToString());
			}
			
			NumberFrame nf1 = _digits[1].GetComponent<NumberFrame>();
			NumberFrame nf2 = _digits[2].GetComponent<NumberFrame>();
			nf1.show(tens);
			nf2.show(ones);
		}
	}
}
