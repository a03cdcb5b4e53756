/*
 * Turns a sprite into a clickable button. Start derives a button kind from the GameObject's name,
 * sets the first sprite, and removes share or ad buttons that should not appear yet. Each frame,
 * Update tests the cursor against the sprite bounds to drive the hover graphic. It also tracks a
 * press, which must start and end inside the button before clickHandler runs. clickHandler
 * branches on the kind string to play sounds and call GameController, SoundManager, GameServices
 * and Achievements, while updateGraphic picks the sprite from the _isOver and _alt flags.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class BasicButton : MonoBehaviour {
	/// <summary>
	/// Kind strings are compared with == against _type, so the name mapping in Start and the
	/// branches in clickHandler must use the same values.
	/// </summary>
	public static string PLAY = "play";
	public static string RETRY = "retry";
	public static string CONTINUE = "cont";
	public static string BACK = "back";
	public static string HOME = "home";
	public static string FACEBOOK = "facebook";
	public static string TWITTER = "twitter";
	public static string SHARE = "share";
	public static string SFX = "sfx";
	public static string MUSIC = "music";
	public static string CONTINUE_NO = "cont_no";
	public static string CONTINUE_YES = "cont_yes";
	public static string CONTINUE_YES_AD = "cont_yes_ad";
	public static string SCORES = "scores";
	public static string ACHIEVE = "achievements";
	public static string GOOGLE_PLUS = "google_plus";
	public static string RALNOZO = "ralnozo";
	public static string STORE_APPLE = "apple_store";
	public static string STORE_GOOGLE = "google_store";
	public static string REMOVE_ADS = "remove_ads";
	public static string RESTORE_PURCHASE = "restore_purchase";
	public static string SUBMIT_SCORE = "submit_score";
	public static string SCORE_NEXT = "next_score";
	public static string SCORE_PREV = "prev_score";
	public static string NEXT_LEVEL = "next_level";
	public static string GOTO_LEVEL_SELECT = "goto_level_select";
	public static string LEVEL_SELECT = "lvl_select";
	public static string SKIP = "skip";
	public static string VIDEO = "BtnVideo";
	public static string WATCH_AD = "watchAd";
	public static string NO_AD = "noAd";
	public static string DEBUG_MODE = "debug_mode";
	public static string DUMMY = "dummy";

	/// <summary>
	/// Looked up through the GameController tag in Start; the share, ad and state-dependent buttons
	/// read or call it, so they need that object to exist.
	/// </summary>
	protected GameController _gc;
	protected GameObject _master;
	protected string _type;
	
	public Sprite up_sprite;
	public Sprite over_sprite;
	public Sprite alt_up_sprite;
	public Sprite alt_over_sprite;

	/// <summary>
	/// _isOver is the hover state. _alt switches to the alternate sprite pair, used for muted sound
	/// and enabled cheats. _clickAvail is true only while a press that began inside the bounds is
	/// still held.
	/// </summary>
	public bool _isOver;
	protected bool _alt;
	protected bool _clickAvail;
	protected SpriteRenderer _sr;
	/// <summary>
	/// Set only on the web platform; elsewhere, a frame without InputHandler.touchDown also counts
	/// as a release.
	/// </summary>
	private bool _mouseEnabled;
	/// <summary>
	/// When set, the up state is drawn in tintColour and the over state restores the colour
	/// captured in Start; the alt sprites leave the colour alone.
	/// </summary>
	public bool tint;
	public Color tintColour;
	private Color _orgColor;

	/// <summary>
	/// dormant blocks clickHandler after one-shot clicks such as continue or watching an ad;
	/// unavailable makes Update return at once, so there is no hover and no click.
	/// </summary>
	public bool isTinting;
	public bool dormant;
	public bool unavailable;

	private void Start(){
		_master = GameObject.FindWithTag ("GameController");
		if (_master != null) {
			_gc = _master.GetComponent<GameController>();
		}

		_sr = GetComponent<SpriteRenderer>();
		_sr.sprite = up_sprite;
		_isOver = false;
		// Captured before any tint is applied, so updateGraphic can restore the untinted colour on
		// hover.
		_orgColor = _sr.color;
		isTinting = false;

		// Rules are tried in order and prefix tests come first, so a name such as "lvl_3" becomes
		// LEVEL_SELECT whatever follows.
		if (gameObject.name.StartsWith("lvl")) {
			_type = LEVEL_SELECT;
		} else if (gameObject.name.StartsWith("BtnPlay")) {
			_type = PLAY;
		} else if (gameObject.name.StartsWith("BtnBack") || gameObject.name == "BtnReturn") {
			_type = BACK;
		} else if (gameObject.name == "BtnReplay") {
			_type = RETRY;
		} else if (gameObject.name == "BtnInApp") {
			_type = REMOVE_ADS;
		} else if (gameObject.name == "BtnNext") {
			_type = NEXT_LEVEL;
		} else if (gameObject.name == "ButtonScores") {
			_type = SCORES;
		} else if (gameObject.name == "ButtonAchievements" || gameObject.name == "BtnAchievements") {
			_type = ACHIEVE;
		} else if (gameObject.name == "ButtonGooglePlus") {
			_type = GOOGLE_PLUS;
		} else if (gameObject.name == "BtnAndroidShare") {
			_type = SHARE;
			// Share buttons are removed once the level has been shared, or before a checkpoint is
			// reached. Disabling the renderer hides the button right away, since Destroy only
			// completes at the end of the frame.
			if (GameController.levelShared || !_gc.checkpointReached) {
				_sr.enabled = false;
				Destroy(this.gameObject);
			}
		} else if (gameObject.name == "BtnFacebook") {
			_type = FACEBOOK;
			if (GameController.levelShared || !_gc.checkpointReached) {
				_sr.enabled = false;
				Destroy(this.gameObject);
			}
		} else if (gameObject.name == "BtnTwitter") {
			_type = TWITTER;
			if (GameController.levelShared || !_gc.checkpointReached) {
				_sr.enabled = false;
				Destroy(this.gameObject);
			}
		} else if (gameObject.name == "BtnShare") {
			// DUMMY matches no branch in clickHandler, so this button only changes its graphic on
			// hover.
			_type = DUMMY;
			if (GameController.levelShared || !_gc.checkpointReached) {
				_sr.enabled = false;
				Destroy(this.gameObject);
			}
		} else if (gameObject.name == "buttonRalnozo" || gameObject.name == "BtnMoreRalnozo") {
			_type = RALNOZO;
		} else if (gameObject.name == SFX) {
			_type = SFX;
			// The button starts on the alt sprites when SoundManager already reports the sound as
			// muted.
			if (SoundManager.getSFXMute ()) {
				_alt = true;
			}
			updateGraphic();
		} else if (gameObject.name == MUSIC) {
			_type = MUSIC;
			if (SoundManager.getMusicMute()) {
				_alt = true;
			}
			updateGraphic();
		} else if (gameObject.name.StartsWith("BtnVideo")) {
			_type = VIDEO;
		} else if (gameObject.name == "BtnWatchVideo") {
			_type = WATCH_AD;
			// Removed when no video ad can be shown or no checkpoint has been reached.
			if (!GameServices.IsVideoAdAvailable() || !_gc.checkpointReached) {
				Destroy(this.gameObject);
			}
		} else if (gameObject.name == "BtnNo") {
			_type = NO_AD;
		} else if (gameObject.name == "BtnYes") {
			_type = WATCH_AD;
		} else if (gameObject.name == "DebugButton") {
			_type = DEBUG_MODE;
		} else {
			// Fallback: the object name itself becomes the kind, so an object named after a
			// constant's value, for example "cont" or "home", reaches that branch.
			_type = gameObject.name;
		}

		// Sets the first sprite for every kind; the sound buttons already did this, and the repeat
		// gives the same result.
		updateGraphic();

		// On web, only a mouse release ends a press.
		if (GameSettings.getPlatform () == GameSettings.PlatformTypes.web) {
			_mouseEnabled = true;
		}
	}

	// Called once per frame
	private void Update()
	{
		if (unavailable) { return; }

		// The space bar triggers the play button without the mouse.
		if (_type == PLAY  && Input.GetKeyDown ("space")) {
			clickHandler ();
		}

		// The old hover state is kept so the sprite is redrawn only when hover changes.
		bool old_isOver = _isOver;
		var mousePos2D = Camera.main.ScreenToWorldPoint (Input.mousePosition);
	
		// vectorIntersect checks only x and y, so the z of the converted point does not matter.
		if (vectorIntersect (mousePos2D)) {
			_isOver = true;
		} else {
			_isOver = false;
		}

		// A click is armed only when the press lands inside the bounds.
		if (Input.GetMouseButtonDown (0)) {
			if (vectorIntersect (InputHandler.touchPos)) {
				_clickAvail = true;
			} else {
				_clickAvail = false;
			}
		} else if ( Input.GetMouseButtonUp (0) || (!_mouseEnabled && !InputHandler.touchDown)) {
			if (_clickAvail) {
				if (vectorIntersect (InputHandler.touchPos)) {
					clickHandler();
				} 
				_clickAvail = false;
			}
			_isOver = false;
			updateGraphic();
		}

		// Redraws every frame while a press is armed, as well as on hover changes.
		if (_clickAvail || old_isOver != _isOver) {
			updateGraphic();
		}
	}

	/// <summary>
	/// The bounds are shrunk by 0.01 world units on each side. For example, with x bounds from 1.0
	/// to 2.0, x = 1.005 is outside and x = 1.5 is inside. The method is virtual so subclasses can
	/// use another hit shape.
	/// </summary>
	protected virtual bool vectorIntersect(Vector3 v3) {
		if (v3.x < (_sr.bounds.min.x + 0.01f)) {
			return false;
		}
		if (v3.x > (_sr.bounds.max.x - 0.01f) ) {
			return false;
		}

		if (v3.y < (_sr.bounds.min.y + 0.01f)) {
			return false;
		}
		if (v3.y > (_sr.bounds.max.y - 0.01f)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Four cases, over or up crossed with normal or alt; the tint is applied or restored only on
	/// the normal sprites.
	/// </summary>
	protected void updateGraphic() {
		if (_isOver) {
			if (_alt) {
				_sr.sprite = alt_over_sprite;
			} else {
				_sr.sprite = over_sprite;
				if (tint) {
					_sr.color = _orgColor;
					isTinting = false;
				}
			}
		} else {
			if (_alt) {
				_sr.sprite = alt_up_sprite;
			} else {
				_sr.sprite = up_sprite;
				if (tint) {
					_sr.color = tintColour;
					isTinting = true;
				}
			}
		}
	}

	/// <summary>
	/// Guards run in order: the cross-promotion overlay, a hidden or dormant button, then a scene
	/// transition in progress. Any one of them swallows the click.
	/// </summary>
	protected virtual void clickHandler() {
		if (CrossPromotion.instance.crossPromotionCurrentlyDisplayed) {
			// ignore completely
			return;
		}

		if (!this.GetComponent<SpriteRenderer>().enabled || dormant) {
			return;
		}
		Transition t = Transition.GetInstance ();
		if (t != null && t.IsInTransition()) { return; }

		// SELECT LEVEL BUTTON
		if (_type == LEVEL_SELECT) {
			SoundManager.PlaySFX(SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// The level number comes from the text after the first underscore: "lvl_12" splits
			// into "lvl" and "12", so gameLevel becomes 12. A name without a number after an
			// underscore makes Parse or the index throw.
			string[] id_string = {"_"};
			string[] split = gameObject.name.Split(id_string, System.StringSplitOptions.None);
			GameController.gameLevel = Int32.Parse(split[1]);
			_gc.addTransition("Game", true, false);

		// STORY VIDEO BUTTON
		} else if (_type == VIDEO) {
			SoundManager.PlaySFX(SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// "BtnVideo_0" plays the opening story and then goes on to LevelSelect through
			// sceneOverride. Other video buttons play the closing story and unlock the achievement
			// if it is not yet held.
			if (gameObject.name == "BtnVideo_0") {
				SoundManager.fadeMusic (0f, 0.01f);
				GAFVideo.sceneOverride = "LevelSelect";
				_gc.addTransition ("StoryOpen", true, false);
			} else {
				if (!Achievements.getAchievement(Achievements.id_batheinglory)) {
					Achievements.unlockAchievement (Achievements.id_batheinglory);
				}
				SoundManager.fadeMusic (0f, 0.01f);
				_gc.addTransition ("StoryClose", true, false);
			}

		// NEXT LEVEL
		} else if (_type == NEXT_LEVEL) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// The static level is increased before the Game scene is loaded, so the new scene
			// reads the next level.
			GameController.gameLevel += 1;
			_gc.addTransition("Game", true, false);

		// GOTO LEVEL SELECT
		} else if (_type == GOTO_LEVEL_SELECT) {
			_gc.addTransition("LevelSelect", true, false);

		// PLAY BUTTON
		} else if (_type == PLAY) {
			// Ignored in the credits and scores states; otherwise it unpauses if paused, or goes
			// to level select.
			if (_gc.state != _gc.CREDITS && _gc.state != _gc.SCORES) {
				SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
				if (GameController.isPaused) {
					_gc.pauseToggle ();
				} else {
					_gc.gotoLevelSelect ();
				}
			}

		// BACK BUTTON
		} else if (_type == BACK) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_back, 1f, 1f, false, false);
			// From level select, back goes to Title. From play, level complete or game over, it
			// unpauses and goes to LevelSelect. In other states only the sound plays.
			if (_gc.state == _gc.LEVEL_SELECT) {
				_gc.addTransition("Title", true, false);
			} else if(_gc.state == _gc.IN_GAME ||
				_gc.state == _gc.LEVEL_COMPLETE ||
				_gc.state == _gc.GAME_OVER) {
				if (GameController.isPaused) {
					_gc.pauseToggle();
				}
				_gc.addTransition("LevelSelect", true, false);
			}
					

		// RETRY BUTTON
		} else if (_type == RETRY) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			_gc.addTransition ("Game", true, false);

			// CONTINUE  
		} else if (_type == CONTINUE) {
			// Marked dormant so extra taps cannot toggle the pause back.
			dormant = true;
			SoundManager.PlaySFX(SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			_gc.pauseToggle ();


			// HOME 
		} else if (_type == HOME) {
			// When paused, sounds are stopped and the time scale is reset before quitting.
			if (GameController.isPaused) {
				SoundManager.stopAllSFX ();
				_gc.resetTimeScale ();
			}
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_back, 1f, 1f, false, false);
			_gc.quitGame ();


			// SFX BUTTON 
		} else if (_type == SFX) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			SoundManager.toggleSFX();
			// _alt is read back from SoundManager after the toggle, not flipped locally, so the
			// graphic matches the real mute state.
			_alt = SoundManager.getSFXMute();
			updateGraphic();
			
			// MUSIC
		} else if (_type == MUSIC) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			SoundManager.toggleMusic ();
			_alt = SoundManager.getMusicMute();
			updateGraphic();

		} else if (_type == CONTINUE_NO) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_back, 1f, 1f, false, false);
			_gc.gameOver();

		} else if (_type == CONTINUE_YES) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			
		} else if (_type == CONTINUE_YES_AD) {
			SoundManager.stopAllSFX ();
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			
		} else if (_type == WATCH_AD) {
			SoundManager.stopAllSFX ();
			// Marked dormant so each button requests the ad only once.
			dormant = true;
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			GameServices.ShowVideoAd ();
			
		} else if (_type == NO_AD) {
			if (!Achievements.getAchievement(Achievements.id_thehardway)) {
				Achievements.unlockAchievement (Achievements.id_thehardway);
			}
			_gc.removeSkipMenu();

			// FACEBOOK
		} else if (_type == FACEBOOK) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// levelShared makes Start remove share buttons created later; only this branch also
			// records the hour.
			GameController.levelShared = true;
			GameController.hourShared = System.DateTime.Now.Hour;
			string shareString = "I'm playing Ralnozo's Beneath The Lighthouse and it is pretty tricky! I'm currently on level " + GameController.gameLevel + " #BeneathTheLighthouse #Ralnozo www.studio.example/mobile/get-app/?ref=beneaththelighthouse";
			GameServices.SocialShareWithScreenshot("facebook", shareString);

			// TWITTER
		} else if (_type == TWITTER) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			GameController.levelShared = true;
			string shareString = "Beneath The Lighthouse is tricky! I'm on level " + GameController.gameLevel + " #BeneathTheLighthouse www.studio.example/mobile/get-app/?ref=beneaththelighthouse";
			GameServices.SocialShareWithScreenshot("twitter", shareString);

			// SHARE
		} else if (_type == SHARE) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			GameController.levelShared = true;
			string shareString = "Loving Beneath The Lighthouse on level " + GameController.gameLevel + " #BeneathTheLighthouse www.studio.example/mobile/get-app/?ref=beneaththelighthouse";
			GameServices.SocialShareWithScreenshot("generic", shareString);
			// The generic share also restores lives.
			_gc.restoreLives();

			// SCORES
		} else if (_type == SCORES) {
			if (_gc.state == _gc.SCORES) {
				return;
			}

		} else if (_type == GOOGLE_PLUS) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// Acts as a toggle: it signs out when signed in, and otherwise starts the Android
			// sign-in.
			if (GameServices.IsPlayerSignedIn()) {
				GameServices.ForceSignOut();
			} else {
				GooglePlaySignInListener.androidSignIn ();
			}

		} else if (_type == ACHIEVE) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			// On Android, sign-in is required before achievements are shown; other platforms show
			// them directly.
			if (GameSettings.getPlatform() == GameSettings.PlatformTypes.android) {
				if (GameServices.IsPlayerSignedIn()) {
					GameServices.ShowAchievements();
				} else {
					GooglePlaySignInListener.androidSignIn ();
				}
			} else {
				GameServices.ShowAchievements();
			}


			// RALNOZO
		} else if (_type == RALNOZO) {
			// Ignored in the scores state. Web opens a browser page and other platforms open the
			// cross-promotion screen; both track the event with a platform label.
			if (_gc.state != _gc.SCORES) {
				SoundManager.PlaySFX(SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
				if (GameSettings.getPlatform() == GameSettings.PlatformTypes.web) {
					Application.OpenURL("https://www.studio.example/mobile/?ref=beneaththeLighthouse");
					GameServices.TrackEvent("Cross Promo", "more Ralnozo clicked", "web");
				} else {
					CrossPromotion.instance.OpenMoreRalnozo();
					GameServices.TrackEvent("Cross Promo", "more Ralnozo clicked", "mobile");
				}
			}
			
		} else if (_type == REMOVE_ADS) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			GameServices.RemoveAdsInApp();
			GameServices.TrackEvent("In App Purchase", "Remove Ads", "mobile");

		} else if (_type == RESTORE_PURCHASE) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			GameServices.RestoreInApp();

		} else if (_type == SUBMIT_SCORE) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);

		} else if (_type == SCORE_NEXT) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);

		} else if (_type == SCORE_PREV) {
			SoundManager.PlaySFX (SoundManager.SFXTypes.btn_click, 1f, 1f, false, false);
			
		} else if (_type == SKIP) {
			Debug.Log ("Alex move on to the tilie scene");
		} else if (_type == DEBUG_MODE) {
			// Toggles cheats and uses the alt sprite to show that they are on.
			_gc.cheatsEnabled = !_gc.cheatsEnabled;
			_alt = _gc.cheatsEnabled;
			updateGraphic();
		}
	}
}
