/*
 * Runs the game's session as a single persistent controller: it loads levels, tracks the game
 * state and per-level records, and handles pausing, deaths, menus and achievements. Start reads
 * each level's saved cup and best time into the static awards and lvlTimes lists. Later calls
 * update both the lists and SaveData together. loadLevel builds a level through the Generator
 * component in a fixed order, and Update then spawns ambient effects while the state is IN_GAME.
 * Static fields such as gameLevel, deathCount and isPaused outlive scene loads, and other code
 * reads them. Finishing, skipping, dying and quitting all move the game on by changing state and
 * adding a Transition prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Xml;

public class GameController : MonoBehaviour {
	/// <summary>
	/// World-space size of one grid tile. Grid height in world units is numRows * TILE_SIZE, which
	/// waterSwitchActivated and clampCameraToScreen both use.
	/// </summary>
	public const float TILE_SIZE 		= 0.08f;
	public const int PIXELS_PER_UNIT 	= 100;
	public enum Award { GOLD, SILVER, BRONZE, NONE };
	/// <summary>
	/// Indexed by level minus one, filled in Start for levels 1 to totalNumLevels.
	/// </summary>
	public static List<float> lvlTimes;
	public static List<Award> awards;

	/// <summary>
	/// The state codes are instance fields hidden from the Inspector and are compared against state
	/// throughout.
	/// </summary>
	[HideInInspector]
	public int IN_GAME 			= 1;
	[HideInInspector]
	public int GAME_OVER 		= 2;
	[HideInInspector]
	public int LEVEL_COMPLETE	= 3;
	[HideInInspector]
	public int LEVEL_SELECT		= 4;
	[HideInInspector]
	public int CREDITS			= 5;
	[HideInInspector]
	public int SCORES			= 6;

	public bool cheatsEnabled = false;

	public static string premiumPrice = string.Empty;
	public static int totalNumLevels = 40;
	public static int levelUnlocked = 1;
	public static int numDeathsForSkipMenu = 10;
	
	public bool _removeTutorial				= false;


	public GameObject tutorialPF;
	public GameObject transitionPF;
	public GameObject levelCompleteMenuPF;
	private GameObject _levelCompleteMenu;
	public GameObject gameOverMenuPF;
	public GameObject gameOverPremiumMenuPF;
	private GameObject _gameOverMenu;
	public GameObject pausePF;
	private GameObject _pauseMenu;
	public GameObject skipMenuPF;
	private GameObject _skipMenu;
	public bool resetClock = false;
	public GameObject popUpAd;	//for my Android version
	public bool adDisplayed		= false;
	
	public bool startGameFlag	= false;
	public static bool isPaused  = false;
	
	private Generator _gen;
	private int _prevState;
	public int state;
	/// <summary>
	/// Has no initializer, so it is 0 unless set in the Inspector, which matches the default of
	/// state.
	/// </summary>
	public int TITLE_MENU;
	public static bool gameComplete 	= false;
	public static bool bossComplete 	= false;
	public static bool bossLevel		= false;
	//--------------------------//
	public static int gameLevel 		= 0;
	public static int score				= 0;
	public static int scoreHigh			= 0;
	public bool newHighScore			= false;
	public static bool levelShared		= false;
	public static int hourShared		= 0;
	public static int deathCount		= 0;
	//--------------------------//
	public float edgeRight;
	public float edgeLeft;
	public float edgeTop;
	public float edgeBtm;
	public float screenWidth;
	public float screenHeight;
	//--------------------------//
	public int numCols;
	public int numRows;
	public int gridCount;
	//--------------------------//
	private XmlDocument _levelXML;
	//--------------------------//
	private GameObject _player;
	//--------------------------//
	private GameObject _curWheel;
	public bool checkpointReached;
	private Transform _checkpoint;
	//--------------------------//
	public Vector2 tileMinLimits;
	public Vector2 tileMaxLimits;
	//--------------------------//
	public float waterline						= 0f;
	public bool hasWater						= false;
	public bool hasSponge						= false;
	public bool isRaining						= false;
	public bool nightime						= false;
	public bool evening							= false;
	private float _lastTimeScale				= 1;
	public float genGap;
	private float _sfxWait;
	//--------------------------//
	private GameObject _timerUI;
	public GameObject TimerPF;
	//--------------------------//
	
	private static GameController _instance;

    /// <summary>
    /// Screen edges are measured here from the main camera, before the singleton check. The first
    /// instance survives scene loads, and any later copy destroys its own GameObject.
    /// </summary>
    private void Awake () {
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			Screen.SetResolution(640, 1136, false);
		} 
		Application.targetFrameRate = 30; 
		getScreenEdges();

        if (_instance != null) {
	 	 	Destroy(gameObject);
  		} else {
	 	 	_instance = this;
		  	DontDestroyOnLoad(gameObject);
		} 
	}
	
	// Use this for initialization
	private void Start () {
		// Expects a Generator on the same GameObject, because every level-building call goes
		// through _gen.
		_gen = gameObject.GetComponent<Generator>();
		

		awards = new List<Award>();
		lvlTimes = new List<float>();
		// Entry i holds level i+1. A saved cup of 3, 2 or 1 maps to gold, silver or bronze, and
		// any other value means no award.
		for (int i=0; i < totalNumLevels; i++){
			int supposedVal = SaveData.getLevelCup(i + 1);
			if (supposedVal == 3) {
				awards.Add(Award.GOLD);
			} else if (supposedVal == 2) {
				awards.Add(Award.SILVER);
			} else if (supposedVal == 1) {
				awards.Add(Award.BRONZE);
			} else {
				awards.Add(Award.NONE);
			}

			lvlTimes.Add(SaveData.getLevelTime(i + 1));
		}


		// A gameLevel of 0 sends play to the intro scene instead of building a level.
		if(gameLevel == 0) {
			SceneManager.LoadScene("RalnozoIntro");
		} else {
			loadLevel();
		}

		init();
	}

	private void init () {
		Application.targetFrameRate = 30;
		gameComplete = SaveData.getGameComplete();

		// Level 1 is recorded in SaveData before the scan below, which starts at level 1.
		SaveData.setLevelUnlocked(1);
		updateCurrentLevelUnlocked();
	}

	public float getCurrentTime () {
		return _timerUI.GetComponent<TimerInGame>().getTime();
	}

	public TimerInGame getTimer () {
		return _timerUI.GetComponent<TimerInGame>();
	}

	public void loadLevel () {
		// Clears any pause left over from before, so a new level always starts at normal time
		// scale.
		if (isPaused) {
			isPaused = false;
			Time.timeScale = 1;
		}
		if(gameLevel > totalNumLevels) {
			gameLevel = totalNumLevels;
		}
		state = IN_GAME;

		_levelXML = XMLManager.getLevelXML(gameLevel);
		_gen.createLevelTileDatas(_levelXML);
		_gen.createLevel();
		if (gameLevel == 40) {
			bossLevel = true;
			_gen.addBoss();
		} else {
			bossLevel = false;
		}

		_gen.flattenLayers();
		addPlayer();
		resetVars();
		
		addInGameUI();
		SoundManager.fadeMusic(0, 0.01f);	//turn off intro music quickly

		SoundAmbiance.setAmbianceLoops(this);
		SoundAmbiance.playInGameBg();

		if (bossLevel) {
			SoundManager.PlaySFX(SoundManager.SFXTypes.bossAtmos, 1f, 1f, true, true);
		}

		GarbageCollect();

		AdsManager.instance.LoadAd();
	}
	public void GarbageCollect () {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Walks up from level 1 while each level reports unlocked, and keeps the last one that did.
	/// Example: levels 1 to 3 unlocked and 4 not gives levelTry 1, 2, 3, 4 and levelUnlocked = 3.
	/// </summary>
	public void updateCurrentLevelUnlocked () {
		int levelTry=1;
		bool loopFlag = false;
		while (loopFlag == false)
		{
			if(SaveData.getLevelUnlocked(levelTry))
			{
				levelTry++;
			}else{
				levelUnlocked = levelTry - 1;
				loopFlag = true;
			}
		}
	}

	private void Update () {
		// A pause set through isPaused alone, as by the skip menu, still stops all spawning here
		// even when the time scale is unchanged.
		if (isPaused) {
			return;
		}

		if(state == IN_GAME) {
			// Bubbles start 0.55 screen heights below the camera centre, just under the bottom
			// edge, and shift sideways in steps of 5% of the screen width. They are added only
			// when that point is under the waterline.
			if (hasWater && Utils.randomDistribution(0,20,1) > 19) {
				Vector3 pos = Camera.main.transform.position;
				pos.z = 0;
				pos.y -= (screenHeight * 0.55f);
				pos.x += (Utils.randomDistribution(-10,10,1) * screenWidth * 0.05f);
				if (pos.y < waterline) {
					_gen.addWaterBubbles(pos, 1);
				}
			}

			if (isRaining && SoundAmbiance.lightningFlash) {
				_gen.addLightning();
				SoundAmbiance.lightningFlash = false;
			}

			// Birds appear only in dry daytime weather while a player exists. Every 8 seconds a
			// coin flip decides whether one spawns.
			if (_player != null && nightime == false && isRaining == false && evening == false) {
				if(genGap > 0){
					genGap -= Time.deltaTime;
				} else {
					if (Utils.randomPosOrNeg() > 0) {
						_gen.addFlyingBird();
					}
					genGap = 8;
				}
			}

		} else if(state == TITLE_MENU || state == CREDITS || state == LEVEL_SELECT) {
			// On menu screens, bird ambience repeats after a wait that addBirdsSFX sets.
			if (_sfxWait > 0) {
				_sfxWait -= Time.deltaTime;
			} else {
				addBirdsSFX();
			}
		}
	}

	private void LateUpdate () {
		// The Escape key goes back one screen, shows the exit prompt on the title menu, or toggles
		// pause during play.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if (state == TITLE_MENU) {
				GameServices.ShowExitConfirm();
			}else if (state == CREDITS || state == LEVEL_SELECT || state == GAME_OVER) {
				addTransition("Title");
			} else if (state == LEVEL_COMPLETE) {
				addTransition("LevelSelect");
			} else if (state == IN_GAME) {
				pauseToggle();
			}
		}
	}

	/// <summary>
	/// Returns the first wheel whose WheelControl says it carries the player, or else _curWheel,
	/// which resetVars clears to null.
	/// </summary>
	public GameObject getCurrentWheel() {
		GameObject wheel = _curWheel;
		for (int i = 0; i < _gen.wheels.Count; i++) {
			GameObject w = _gen.wheels[i];
			if (w.GetComponent<WheelControl>().withPlayer) {
				wheel = w;
				break;
			}
		}
		return wheel;
	}

	/// <summary>
	/// Drains water down to the highest wheel that sits more than one tile below the waterline,
	/// with the grid bottom as the floor. Example: waterline 1.0 gives a cutoff of 0.92, so wheels
	/// at 0.5, 0.95 and -0.3 make low 0.5. If no wheel qualifies and numRows is 50, low stays at
	/// -4.0.
	/// </summary>
	public void waterSwitchActivated () {
		int i = 0;
		GameObject w;
		float low = -(numRows * TILE_SIZE);
		for (i = 0; i < _gen.wheels.Count; i++) {
			w = _gen.wheels[i];
			float newy = w.transform.position.y;
			if (newy < ((waterline) - (TILE_SIZE)) && newy > low) {
				low = newy;
			}
		}

		for (i = 0; i < _gen.water.Count; i++) {
			w = _gen.water[i];

			w.GetComponent<WaterControl>().setNewWaterLevel(low);
		}

		SoundManager.PlaySFX(SoundManager.SFXTypes.water_drain, 1f, 1f, false, false);	
	}

	public void SetCheckpoint (Transform checkpoint) {
		_checkpoint = checkpoint;
		checkpointReached = true;
	}

	public Transform GetCheckpoint () {
		return _checkpoint;
	}

	public void gotoLevelSelect () {
		// With only level 1 unlocked there is nothing to choose, so play starts level 1 straight
		// away.
		if (levelUnlocked < 2) {
			gameLevel = 1;
			addTransition("Game");
		} else {
			addTransition("LevelSelect");		
		}
		
	}

	public void addTransition (string toScene, bool shouldFadeOut = true, bool setToBack = false) {
		GameObject trans = Instantiate(transitionPF);
		trans.GetComponent<Transition>().setUp(toScene, shouldFadeOut, setToBack);
	}

	private void addInGameUI () {
		
		_timerUI = Instantiate(TimerPF);
		

		// The tutorial is placed from the first wheel's position, so level 1 needs at least one
		// wheel in _gen.wheels.
		if(gameLevel == 1) {
			GameObject tut = Instantiate(tutorialPF);
			Vector3 tutPos = transform.position;

			Transform wheel = _gen.wheels[0].transform;
			tutPos.x = wheel.position.x + 0.11f;
			tutPos.y = wheel.position.y - 1.58f;
			tut.transform.position = tutPos;

			Camera.main.GetComponent<CameraControl>().followPlayer(_player);

			_gen.addLetterBoxAnimOut();
		}
	}

	/// <summary>
	/// Continues after a game over. It removes the game-over menu, resets the rotation of any wheel
	/// still marked as carrying the player, and returns to IN_GAME with the start flag raised.
	/// </summary>
	public void restoreLives () {
		Debug.Log("restoreLives");
		removeGameOverMenu();
		for(int i=0; i < _gen.wheels.Count; i++) {
			GameObject w = _gen.wheels[i];
			if (w != null) {
				WheelControl wCon = w.GetComponent<WheelControl>();
				if (wCon != null && wCon.withPlayer) {
					wCon.resetRotation();
				}			
				
			}
		}
		startGameFlag = true;
		state = IN_GAME;
	}

	public void addPlayer () {
		// Does nothing while a player already exists or the game is over. addDeathAnim nulls
		// _player so that a later call can respawn.
		if(_player != null || state == GAME_OVER) {
			return;
		}
		_player = _gen.createPlayer();
		startGameFlag = false;
	}

	public GameObject GetPlayer () {
		return _player;
	}

	/// <summary>
	/// Narrows the horizontal range by half a screen width on each side, so the camera centre keeps
	/// the view inside the tiles. Example: min.x 0, max.x 5 and screenWidth 1.8 give limits of 0.9
	/// and 4.1.
	/// </summary>
	public void setLimits (Vector2 min, Vector2 max) {
		min.x += (screenWidth * 0.5f);
		max.x -= (screenWidth * 0.5f);

		tileMinLimits = min;
		tileMaxLimits = max;

		Camera.main.GetComponent<LerpMovement>().setLimits(min, max);
	}

	private void resetVars () { 
		deathCount = 0;
		// canAddSkipMenu offers the skip menu only when deathCount equals this threshold exactly.
		numDeathsForSkipMenu = 10;
		_sfxWait = 3;
		score = 0;
		newHighScore = false;
		_curWheel = null;
		GirlDeathControl.exists = false;

		resetClock = true;
	}

	public void cleanUpGameObjects () {
		removeMenu();
		removeGameOverMenu();
		removeLevelCompleteMenu();
	}

	private void getScreenEdges () {
		// Viewport corners (1,1) and (0,0) map to the world-space top-right and bottom-left of the
		// view, and all screen clamping and sizing uses these.
		Vector3 upperCorner	 = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0));
		edgeRight	 = upperCorner.x;
		edgeTop		 = upperCorner.y;

		Vector3 botLeftCorner  = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0));
		edgeLeft	 = botLeftCorner.x;
		edgeBtm		 = botLeftCorner.y;

		screenHeight = edgeTop - edgeBtm;

		screenWidth	 = edgeRight - edgeLeft;
	}

	public void startNewGame () {
		resetVars();		

		state = IN_GAME;
	}

	
	private void muteWhileAdDisplayed() {
		SoundManager.stopMusic();
	}
	private void unmuteWhileAdDisplayed() {
		SoundManager.restartMusic();
	}

	
	/// <summary>
	/// Unity calls this both when the app goes to the background and when it comes back. The guard
	/// pauses only a running, unpaused game, so coming back never unpauses it.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
	    if (state == IN_GAME && !isPaused) {
			pauseToggle();
		}
	}

	public void addToScore (int val) {
		if (state != IN_GAME) {
			return;
		}

		score += val;
		// Once set, the flag stays true until resetVars, even if the score later drops.
		if (newHighScore == false && score > 0 && score > scoreHigh) {
			newHighScore = true;
		}
	}

	/// <summary>
	/// Cups only move upward. Gold is final and returns before any achievement. None takes any
	/// award. Silver changes only to gold, which also grants the goldentouch achievement. Bronze
	/// takes the new award, but only silver or gold is saved.
	/// </summary>
	private void updateAwards (Award awd) {
		int lvlIndex = gameLevel - 1;
		Award prevAwd = awards[lvlIndex];

		if (prevAwd == Award.GOLD) {
			return;
		}

		if (prevAwd == Award.NONE) {
			awards[lvlIndex] = awd;
			if (awd == Award.BRONZE) {
				SaveData.setLevelCup(gameLevel, 1);
			}  else if (awd == Award.SILVER) {
				SaveData.setLevelCup(gameLevel, 2);
			} else if (awd == Award.GOLD) {
				SaveData.setLevelCup(gameLevel, 3);
			}

		} else if (prevAwd == Award.SILVER) {
			if (awd == Award.GOLD) {
				awards[lvlIndex] = awd;
				SaveData.setLevelCup(gameLevel, 3);
				if (!Achievements.getAchievement(Achievements.id_goldentouch)) {
					Achievements.unlockAchievement(Achievements.id_goldentouch);
				}
			}

		} else if (prevAwd == Award.BRONZE) {
			awards[lvlIndex] = awd;
			if (awd == Award.SILVER){
				SaveData.setLevelCup(gameLevel, 2);
			} else if (awd == Award.GOLD) {
				SaveData.setLevelCup(gameLevel, 3);
			}
		}

		if (!Achievements.getAchievement(Achievements.id_startofthecollection)) {
			Achievements.unlockAchievement(Achievements.id_startofthecollection);
		}

		checkPossibleCupAchievements();
	}

	private void checkPossibleCupAchievements () {
		// Returns at the first level with no cup. Otherwise every level has a cup, and midas also
		// needs every one to be gold.
		bool goldMidasCheck = true;
		for(int i=0; i < awards.Count; i++){
			if(awards[i]==Award.NONE){return;}
			else if(awards[i] != Award.GOLD){goldMidasCheck=false;}
		}

		if(!Achievements.getAchievement(Achievements.id_alltrophies)){Achievements.unlockAchievement(Achievements.id_alltrophies);} 
		if(goldMidasCheck == true && !Achievements.getAchievement(Achievements.id_midastouch)){Achievements.unlockAchievement(Achievements.id_midastouch);} 
	}

	/// <summary>
	/// lvl is 1-based, and only 1 to totalNumLevels are valid indexes.
	/// </summary>
	public static Award GetLevelAward (int lvl) {
		int lvlIndex = lvl - 1;
		return awards[lvlIndex];
	}

	public void updateLevelTime (float t) {
		int lvlIndex = gameLevel - 1;
		float prevTime = lvlTimes[lvlIndex];
		// A stored 0 means no time yet. Otherwise only a faster time replaces it: stored 45 and
		// new 38 saves 38, while new 50 keeps 45.
		if (prevTime == 0 || t < prevTime) {
			lvlTimes[lvlIndex] = t;
			SaveData.setLevelTime(gameLevel, t);
		}
	}

	public static float GetLevelTime (int lvl) {
		int lvlIndex = lvl - 1;
		return lvlTimes[lvlIndex];
	}

	public void playGUISFX () {
		SoundManager.PlayMusic(SoundManager.SoundMusicTypes.main, 0.8f, 0f, true);
        SoundManager.PlaySFX(SoundManager.SFXTypes.waves_loop, 1f, 1f, true, true);
	}

	private void addBirdsSFX () {
		// Sets the next wait to three times a random draw, and Update counts it down before
		// calling again.
		_sfxWait = 3 * Utils.randomDistribution(2,10,1);
		SoundManager.PlaySFX(SoundManager.SFXTypes.ambiance_birds, 1f, Utils.varyPitch(), false, false);
	}

	public void levelComplete (Transform exitTransform) {
		// The state check makes repeat calls, such as from a second exit trigger, do nothing.
		if (state == LEVEL_COMPLETE) {
			return;
		}
		state = LEVEL_COMPLETE;

		// levelUnlocked becomes the level after the current one, unless a later one is unlocked.
		levelUnlocked = Mathf.Max(levelUnlocked, gameLevel+1);
		SaveData.setLevelUnlocked(levelUnlocked);

		if (gameLevel == 20 && !Achievements.getAchievement(Achievements.id_noturningback)) {
			Achievements.unlockAchievement(Achievements.id_noturningback);
		}

		// Perfect run needs no deaths on a level above 3 other than level 7. The never-give-up
		// check applies only when that first test fails.
		if (deathCount == 0 && gameLevel > 3 && gameLevel != 7) {
			if (!Achievements.getAchievement(Achievements.id_perfectrun)) {
				Achievements.unlockAchievement(Achievements.id_perfectrun);
			}
		} else if (deathCount > 20 && !Achievements.getAchievement(Achievements.id_nevergiveup)) {
			Achievements.unlockAchievement(Achievements.id_nevergiveup);
		}

		checkpointReached = false;

		_gen.addExitAnim(exitTransform);

		// The player is destroyed after the exit animation is started from exitTransform.
		Destroy(_player);

		SoundManager.PlayMusic(SoundManager.SoundMusicTypes.level_complete, 0.7f, 0f, false);
	}

	public void addLevelCompleteMenu () {
		// The time taken is rounded to a whole number before it is compared and saved, so the best
		// time and the menu show the same value.
		float timeTaken = Mathf.Round(_timerUI.GetComponent<TimerInGame>().getTimeTaken());
		updateLevelTime(timeTaken);
		GameController.Award award = _timerUI.GetComponent<TimerInGame>().GetAward();
		if (award != Award.NONE) {
			updateAwards(award);
		}

		_levelCompleteMenu = Instantiate(levelCompleteMenuPF);
		_levelCompleteMenu.GetComponent<LevelComplete>().setUp(award, timeTaken);

		// Destroys the timer, so getTimer and getCurrentTime have nothing to read until the next
		// addInGameUI.
		Destroy(_timerUI);
	}

	private void removeLevelCompleteMenu () {
		if(_levelCompleteMenu != null){
			Destroy(_levelCompleteMenu);
		}
	}

	public void resetAvail () {
		startGameFlag = true;
	}

	/// <summary>
	/// After a screen flash, puts level pieces back by GameObject name: crumble tiles and slides by
	/// name prefix, open boxes, bombs and moving tiles by exact name. Null entries are skipped.
	/// </summary>
	public void resetTiles () {
		_gen.createScreenFlash();
		int i = 0;
		GameObject t;

		for(i=0; i < _gen.activeTiles.Count; i++) {
			t = _gen.activeTiles[i];

			if (t == null) {
				continue;
			}

			if (t.name.StartsWith("tileCrumble")) {
				t.GetComponent<TileCrumble>().resetTile();
			}
		}
		for(i=0; i < _gen.extras.Count; i++) {
			t = _gen.extras[i];

			if (t == null) {
				continue;
			}

			if (t.name.StartsWith("slide")) {
				t.GetComponent<Tile>().resetPos();
			}else if (t.name == "openBox") {
				t.GetComponent<Tile>().resetPos();
			}else if (t.name == "bomb") {
				t.GetComponent<Bomb>().reset();
			}
		}
		for(i=0; i < _gen.obsticals.Count; i++) {
			t = _gen.obsticals[i];

			if (t == null) {
				continue;
			}

			if (t.name == "tileMove") {
				t.GetComponent<Tile>().resetPos();
			}
		}
	}

	
	public void addSkipMenu () {
		if (_skipMenu != null) {
			return;
		}

		// Pauses through isPaused only, without touching Time.timeScale.
		isPaused = true;
		_skipMenu = Instantiate(skipMenuPF);

	}

	public void removeSkipMenu () {
		if (_skipMenu != null) {
			Destroy(_skipMenu);
			_skipMenu = null;
			// With the threshold at 0, deathCount, which only rises until resetVars, cannot match
			// again. So the menu is not offered twice in one level run.
			numDeathsForSkipMenu = 0;
			isPaused = false;
		}
	}

	public void skipToNextLevel () {
		if (state == LEVEL_COMPLETE) {
			return;
		}
		state = LEVEL_COMPLETE;

		// The next level is unlocked directly, and gameLevel is advanced before the Game scene
		// transition.
		levelUnlocked = gameLevel+1;
		SaveData.setLevelUnlocked(levelUnlocked);

		if (gameLevel == 20 && !Achievements.getAchievement(Achievements.id_noturningback)) {
			Achievements.unlockAchievement(Achievements.id_noturningback);
		}

		checkpointReached = false;

		gameLevel++;
		addTransition("Game");
	}

	public bool canAddSkipMenu () {
		// The skip is offered only at the exact death count, before the game is complete, never on
		// level 40, and only if the next level is still locked.
		if (deathCount != numDeathsForSkipMenu) {
			return false;
		}

		if(gameComplete) {
			return false;
		}

		if (gameLevel == 40) {
			return false;
		}

		if (SaveData.getLevelUnlocked(gameLevel+1)) {
			return false;
		}

		return true;
	}

	public void playerDied () {
		// Deaths are ignored while a death sequence is already running. With cheats on, deaths are
		// still counted but the player is not removed.
		if (GirlDeathControl.exists) {
			return;
		}
		deathCount++;
		if (cheatsEnabled) {
			return;
		}
		addDeathAnim();
	}

	private void addDeathAnim () {
		if(_player != null)
		{
			GameObject wheel = getCurrentWheel();
			// Passes the wheel's WheelControl to the animation, or null when no wheel is found.
			_gen.createPlayerDeathAnim(_player.transform, wheel == null ? null : wheel.GetComponent<WheelControl>());
			Destroy(_player);
			_player = null;
			if (AdsManager.instance.AreAdsRemoved() == false) {
				AdsManager.instance.EndOfGame();
			}
		}
	}

	public void gameOver () {
		if (state == GAME_OVER) {
			return;
		}
		state = GAME_OVER;

		SoundManager.PlayMusic(SoundManager.SoundMusicTypes.gameover, 0.7f, 0f, false);

		if (!levelShared) {
			GameServices.TakeScreenShotForSharing();
		}

		// Sorts game overs into analytics buckets. Levels 10 and 20 fall into the lower bucket, so
		// level 15 is reported as Level 10 - Level 20.
		if (gameLevel <= 10) {
			GameServices.TrackScreenView("Game Over <= Level 10");
		} else if (gameLevel <= 20) {
			GameServices.TrackScreenView("Game Over Level 10 - Level 20");
		} else if (gameLevel <= 30) {
			GameServices.TrackScreenView("Game Over Level 20 - Level 30");
		} else {
			GameServices.TrackScreenView("Game Over >= Level 30");
		}
	}

	private void addGameOverMenu () {
		if (AdsManager.instance.AreAdsRemoved() == false) {
			_gameOverMenu = Instantiate(gameOverMenuPF);
		}		
	}

	private void removeGameOverMenu () {
		if (_gameOverMenu != null) {
			Destroy(_gameOverMenu);
		}
	}

	public void quitToLevelSelect () {

		// Setting GAME_OVER both blocks repeat calls and stops addPlayer from spawning during the
		// scene change.
		if (state == GAME_OVER) {
			return;
		}
		state = GAME_OVER;

		checkpointReached = false;

		SceneManager.LoadScene("LevelSelect");
	}

	public void quitGame () {
		// Flips the pause, which when called from the pause menu restores the time scale and
		// removes that menu before the title transition.
		pauseToggle();

		state = TITLE_MENU;
		cleanUpGameObjects();
		addTransition("Title");
	}

	public void restartGame () {
		// GAME_OVER is set before unpausing so that addPlayer stays blocked. startNewGame then
		// resets the variables again and returns the state to IN_GAME.
		state = GAME_OVER;
		pauseToggle();

		resetVars();
		cleanUpGameObjects();
		startNewGame();
	}

	private void addPauseMenu () {
		if(_pauseMenu == null){
			_pauseMenu = Instantiate(pausePF);
		}
	}

	private void removeMenu () {
		if(_pauseMenu != null){
			Destroy(_pauseMenu);
		}
	}

	/// <summary>
	/// Clamps each axis on its own to the edges measured in Awake.
	/// </summary>
	public Vector3 clampToScreenV3 (Vector3 v3) {
		if(v3.x > edgeRight) {
			v3.x = edgeRight;
		}
		if(v3.x < edgeLeft) {
			v3.x = edgeLeft;
		}
		if(v3.y > edgeTop) {
			v3.y = edgeTop;
		}
		if(v3.y < edgeBtm) {
			v3.y = edgeBtm;
		}
		return v3;
	}
	public Vector2 clampToScreenV2 (Vector2 v2) {
		if(v2.x > edgeRight) {
			v2.x = edgeRight;
		}
		if(v2.x < edgeLeft) {
			v2.x = edgeLeft;
		}
		if(v2.y > edgeTop) {
			v2.y = edgeTop;
		}
		if(v2.y < edgeBtm) {
			v2.y = edgeBtm;
		}
		return v2;
	}

	public Vector2 clampCameraToScreen(Vector2 p) {

		// The grid is treated as centred on y = 0, with half its height above and half below.
		// Example: numRows 50 gives an upper limit of 2.0. With screenHeight 3.2 and p.y 1.0, the
		// top is 2.6, so p.y moves down by 0.6 to 0.4. The bottom limit applies only on the boss
		// level.
		float upperCam = p.y + (screenHeight/2.0f);
		float botCam = p.y - (screenHeight/2.0f);
		float max = numRows * GameController.TILE_SIZE;
		float upperMax = max/2.0f;
		float lowerMax = (-1.0f * (max/2.0f));
		if(upperCam > upperMax) {
			float diff = upperCam - upperMax;
			p.y -= diff;
		} else if(bossLevel && botCam < lowerMax) {
			float diff = botCam - lowerMax;
			p.y -= diff;
		}

		return p;
	}

	public void pauseToggle () {
		isPaused = !isPaused;
		if(isPaused) {

			SoundManager.stopMusic();
			SoundManager.stopAllSFX();

			// The previous time scale is saved so that unpausing restores it instead of forcing 1.
			_lastTimeScale = Time.timeScale;
			Time.timeScale = 0;

			addPauseMenu();
		} else {

			SoundAmbiance.setAmbianceLoops(this);
			SoundAmbiance.playInGameBg();
			
			Time.timeScale = _lastTimeScale;
			removeMenu();
		}
	}
	public void resetTimeScale() {
		Time.timeScale = _lastTimeScale;
	}

	public void bossLevelComplete () {
		
		GameObject wGen = GameObject.FindGameObjectWithTag("WheelGenerator");
		if (wGen != null) {
			wGen.GetComponent<WheelGenerator>().activateGenerator();
		}


		int dir = 1;		
		// Every wheel turns on its own, alternating direction as 1, -1, 1 and so on.
		for (int i  = 0; i < _gen.wheels.Count; i++) {
			GameObject w = _gen.wheels[i];
			w.GetComponent<WheelControl>().autoTurnActivate(dir);
			dir = dir * -1;
		}

		// Detaches the player from its parent so that the turning wheels no longer move it.
		_player.transform.parent = null;

		bossComplete = true;
		gameComplete = true;
		GameServices.TrackScreenView("Game Complete");
		SaveData.setGameComplete();
		if (!Achievements.getAchievement(Achievements.id_reunited)) {
			Achievements.unlockAchievement(Achievements.id_reunited);
		}

		// Records time and cup the same way addLevelCompleteMenu does, but leaves the timer object
		// in place.
		float timeTaken = Mathf.Round(_timerUI.GetComponent<TimerInGame>().getTimeTaken());
		updateLevelTime(timeTaken);
		GameController.Award newAward = _timerUI.GetComponent<TimerInGame>().GetAward();
		if (newAward != Award.NONE) {
			updateAwards(newAward);
		}

		SoundManager.stopSFX(SoundManager.SFXTypes.bossAtmos);
	}

	public void panCameraToTop(){
		Camera.main.GetComponent<CameraControl>().holdCameraPos(1);
		gameObject.AddComponent<BossCameraMovment>();
	}

	public void ExternalQuit () {
		Debug.Log("In the Game Quit called");
		Application.Quit();
	}
}
