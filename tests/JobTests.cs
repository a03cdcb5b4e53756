// One test a job, run from the example's host as a player would.
using System;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test builds a fresh Play and drives it with host command strings (add, click, send, key,
/// frames, pause, resume). It then checks scene names, GameController state, PlayerPrefs, objects
/// found by name and the text the game writes to the console.
/// </summary>
public class JobTests {
	/// <summary>
	/// Expected tints for the timer and clocks in their gold and silver stages. They are compared
	/// with SpriteRenderer.color, so each Color32 channel becomes its value divided by 255.
	/// </summary>
	public static readonly Color gold = new Color32(242, 192, 20, 255);
	public static readonly Color silver = new Color32(207, 180, 194, 255);

	/// <summary>
	/// Reads a private instance field by reflection, so tests can check AdsManager settings that
	/// have no getter. A misspelt name gives a null FieldInfo, so the call throws
	/// NullReferenceException rather than returning null.
	/// </summary>
	public static object field(object o, string name) {
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	/// <summary>
	/// Joins the sprite names of every NumberFrame under the clock, in GetComponentsInChildren
	/// order, which includes the clock itself if it has one. The assertions rely on each digit
	/// sprite being named by its digit, so the digits 0, 4 and 2 read as 042.
	/// </summary>
	public static string digits(GameObject clock) {
		string shown = "";
		foreach (NumberFrame digit in clock.GetComponentsInChildren<NumberFrame>()) {
			shown += digit.GetComponent<SpriteRenderer>().sprite.name;
		}
		return shown;
	}

	[Fact]
	public void StartReadsSavedCupsAndTimesAndFindsTheUnlockedLevels() {
		// Cups 2, 1, 3 and 7 on levels 3 to 6 read back as SILVER, BRONZE, GOLD and NONE. Unlocked
		// flags exist for levels 2, 3 and 5 but not 4.
		using (Play play = new Play(prefs: "levelCup3 int 2;levelCup4 int 1;levelCup5 int 3;levelCup6 int 7;levelTime3 float 42.5;"
			+ "levelUnlocked2 int 1;levelUnlocked3 int 1;levelUnlocked5 int 1;sessionNumber int 4")) {
			Assert.Equal("RalnozoIntro", SceneManager.GetActiveScene().name);
			Assert.Equal(new[] { GameController.Award.SILVER, GameController.Award.BRONZE, GameController.Award.GOLD, GameController.Award.NONE },
				new[] { GameController.GetLevelAward(3), GameController.GetLevelAward(4), GameController.GetLevelAward(5), GameController.GetLevelAward(6) });
			Assert.Equal(42.5f, GameController.GetLevelTime(3));
			// A level with no saved time reads as 0.
			Assert.Equal(0f, GameController.GetLevelTime(4));
			// Level 1 counts as unlocked without any saved flag.
			Assert.True(SaveData.getLevelUnlocked(1));
			// Comes out 3, not 5: the missing flag for level 4 ends the run of unlocked levels.
			Assert.Equal(3, GameController.levelUnlocked);
			// The start added one to the saved session number, 4 giving 5.
			Assert.Equal(5, PlayerPrefs.GetInt("sessionNumber"));
		}
	}

	[Fact]
	public void AdsConfigIsAppliedByPlatformAndSession() {
		// Only the android config should apply, because the host runs as Android. For session 6,
		// start is 1 by default, 4 from session 5 and 6 from session 7, so 4 is expected.
		// Frequency comes out 3, the value asserted below, because neither the iOS 9 nor the
		// session-9 value of 7 applies. The display element sets OnRestart with a 1.5 second
		// delay.
		string xml = "<ads><config platform=\"ios\"><useAppleAds>true</useAppleAds><frequency>9</frequency></config>"
			+ "<config platform=\"android\"><mode>time</mode><display delay=\"1.5\">onRestart</display><start>1</start>"
			+ "<start session=\"5\">4</start><start session=\"7\">6</start><frequency session=\"9\">7</frequency></config></ads>";
		// The Proxy answers only the request for admob_config.xml; Play is created second so the
		// host's first download goes through it.
		using (Proxy proxy = new Proxy("admob_config.xml", 200, Encoding.UTF8.GetBytes(xml)))
		using (Play play = new Play(RuntimePlatform.Android, "sessionNumber int 6")) {
			AdsManager ads = AdsManager.instance;
			// The config arrives over HTTP, so frames run in real time until the private mode
			// field turns time based.
			play.Until(() => field(ads, "mode").Equals(AdsManager.AdsMode.TimeBased));
			// The request went through the Proxy, which HttpClient.DefaultProxy points at. The
			// test checks only the address up to the t query, not its value.
			Assert.StartsWith("GET http://www.game-config.example/dev/game/admob_config.xml?t=", proxy.requested);
			Assert.Equal(6, ads.GetCurrentSession());
			Assert.Equal(4, field(ads, "startThreshold"));
			Assert.Equal(3, field(ads, "frequency"));
			Assert.Equal(AdsManager.AdsDisplayMode.OnRestart, field(ads, "displayMode"));
			Assert.Equal(1.5f, field(ads, "delayBeforeDisplayingAd"));
			// useAppleAds sits in the iOS config, so it must leave no trace in the output.
			Assert.DoesNotContain("UseAppleAds", play.output);

			// The 90 frames are far more than the 1.5 second delay at the 30 frames a second the
			// timer tests take; the test expects the game neither to wait for an ad nor to show
			// one.
			ads.RestartPressed();
			play.Run("frames 90");
			Assert.False(ads.ShouldWaitForAds());
			Assert.DoesNotContain("ShowAd", play.output);
		}
	}

	[Fact]
	public void AdUnitKeepsTheImageOnlyWhenTheDownloadSucceeds() {
		// A 32-byte buffer with just enough of a PNG header. It has the letters PNG at offsets 1
		// to 3, and 4 and 2 as the low bytes of the big-endian width and height at offsets 16 and
		// 20, which the assertion reads back as Texture2D 4 x 2.
		byte[] png = new byte[32];
		png[1] = (byte)'P';
		png[2] = (byte)'N';
		png[3] = (byte)'G';
		png[19] = 4;
		png[23] = 2;
		// The same image is served once with 200 and once with 404; only the 200 may leave an
		// image on the unit.
		foreach (int status in new[] { 200, 404 }) {
			using (Play play = new Play())
			using (Proxy proxy = new Proxy("banner.png", status, png)) {
				// Adds an AdUnit named banner, gives it two addresses, of which the second is the
				// one the Proxy answers, then asks it to load.
				play.Run("add banner 0 0 AdUnit", "send banner Init http://ads.example/open http://ads.example/banner.png", "send banner Load");
				play.Until(() => proxy.requested != null);
				// Polls at most 10 times for a non-null image. After a 404 the image never comes,
				// so the loop just runs out and null is expected.
				play.Until(() => !play.Run("send banner image").Contains("null"), 10);
				Assert.Contains(status == 200 ? "banner.image = Texture2D 4 x 2" : "banner.image = null", play.Run("send banner image"));
			}
		}
	}

	[Fact]
	public void ButtonsHoverAndClickOnlyWhenPressedAndReleasedOnThem() {
		using (Play play = new Play()) {
			// One frame lets the button set its resting sprite.
			play.Run("add ButtonAchievements 0 0", "frames 1");
			SpriteRenderer sr = play.Find("ButtonAchievements").GetComponent<SpriteRenderer>();
			Assert.Equal("ButtonAchievements_up", sr.sprite.name);

			// Holding the mouse over the button shows the over sprite. Releasing at (1,1), off the
			// button, goes back to up without firing the action, so a press alone is not a click.
			Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.zero);
			Input.mouseHeld = true;
			play.Run("frames 1");
			Assert.Equal("ButtonAchievements_over", sr.sprite.name);
			Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(1, 1, 0));
			Input.mouseHeld = false;
			play.Run("frames 1");
			Assert.Equal("ButtonAchievements_up", sr.sprite.name);
			Assert.DoesNotContain("ShowAchievements", play.output);

			// The click command fires the action. The next frame shows over because the button
			// still counts as under the pointer.
			Assert.Contains("GameServices.ShowAchievements", play.Run("click ButtonAchievements"));
			play.Run("frames 1");
			Assert.Equal("ButtonAchievements_over", sr.sprite.name);
		}
	}

	[Fact]
	public void LevelLoadBuildsTheLevelFromItsXml() {
		using (Play play = new Play()) {
			// Level 3 is entered through its level button and the transition, as Play.Level does.
			play.Level(3);
			XmlDocument xml = XMLManager.getLevelXML(3);
			Assert.Equal(20, play.gc.numRows);
			Assert.Equal(800, play.gc.gridCount);
			// The Generator makes one wheel for each wheel element in the level's XML.
			Assert.Equal(xml.GetElementsByTagName("wheel").Count, play.gen.wheels.Count);
			Assert.Equal(new Vector3(-0.56f, 0.08f, 0), play.Find("exit").transform.position);
			Assert.Equal(2, play.gen.activeTiles.Count);
			// These lists name the tiles the generator sorted into extras and obstacles for this
			// level.
			Assert.Equal(new[] { "openBox" }, play.gen.extras.ConvertAll(t => t.name));
			Assert.Equal(new[] { "tileMove" }, play.gen.obsticals.ConvertAll(t => t.name));
			GameObject player = play.Find("player");
			// The player starts as a child of the first wheel, and that wheel is flagged as
			// carrying it.
			Assert.True(player.transform.parent.GetComponent<WheelControl>().withPlayer);
			Assert.Equal(play.gen.wheels[0].transform, player.transform.parent);
			Assert.NotNull(play.Find("timer(Clone)"));
			Assert.Null(play.Find("tutorial(Clone)"));
			// Entering a level starts the day ambience and, unlike finishing one, asks for no ad.
			Assert.Contains("SFX loop start ambiance_day", play.output);
			Assert.DoesNotContain("GameServices.LoadAd", play.output);
		}
	}

	[Fact]
	public void EveryLevelLoads() {
		using (Play play = new Play()) {
			// One Play is reused, so each level is loaded on top of the state the previous one
			// left.
			for (int level = 1; level <= 40; level++) {
				play.Level(level);
				Assert.InRange(play.gen.wheels.Count, 2, 4);
				Assert.NotNull(play.Find("player"));
				Assert.NotNull(play.Find("checkpoint"));
				Assert.NotNull(play.Find("exit"));
				// Only level 1 brings the tutorial, and only level 40 the boss and an object
				// tagged WheelGenerator.
				Assert.Equal(level == 1, play.Find("tutorial(Clone)") != null);
				Assert.Equal(level == 40, GameObject.FindWithTag("WheelGenerator") != null);
				Assert.Equal(level == 40, play.Find("boss") != null);
			}
			// Any exception the game logs while loading any of the 40 levels fails the test.
			Assert.DoesNotContain("Exception", play.output);
		}
	}

	[Fact]
	public void TimerStartsGoldAndShowsEachCheckpointTimeInItsStage() {
		using (Play play = new Play()) {
			play.Level(3);
			GameObject timer = play.Find("timer(Clone)");
			// The in-game timer starts in the gold colour.
			Assert.Equal(gold, timer.GetComponent<SpriteRenderer>().color);
			// 1260 frames read as 42 seconds, past the gold stage. After the checkpoint and one
			// frame, the clock shows 042 and both the timer and its first digit turn silver.
			play.Run("frames 1260", "send GameController SetCheckpoint checkpoint", "frames 1");
			Assert.Equal("042", digits(timer));
			Assert.Equal(silver, timer.GetComponent<SpriteRenderer>().color);
			Assert.Equal(silver, timer.GetComponentsInChildren<NumberFrame>()[0].GetComponent<SpriteRenderer>().color);
			// 18100 more frames bring the time past 600 seconds. That is beyond the 9:59 the clock
			// can show, so it stays at 959.
			play.Run("frames 18100");
			play.Find("checkpoint").transform.position += new Vector3(1, 0, 0); // the next checkpoint
			play.Run("send GameController SetCheckpoint checkpoint", "frames 1");
			Assert.Equal("959", digits(timer));
		}
	}

	[Fact]
	public void PauseAndResumeByEscapeTheAppAndTheButtons() {
		using (Play play = new Play()) {
			play.Level(3);
			// Escape in game pauses: timeScale drops to 0 and a pause menu is created.
			play.Run("key Escape");
			Assert.True(GameController.isPaused);
			Assert.Equal(0, Time.timeScale);
			Assert.NotNull(play.Find("pause(Clone)"));

			// The cont button resumes, restores timeScale and restarts the ambience.
			Assert.Contains("SFX loop start ambiance_day", play.Run("click cont", "frames 1"));
			Assert.False(GameController.isPaused);
			Assert.Equal(1, Time.timeScale);
			Assert.Null(play.Find("pause(Clone)"));

			// The host's pause command pauses the game, but its resume command leaves it paused;
			// only pressing BtnPlay unpauses.
			play.Run("pause");
			Assert.True(GameController.isPaused);
			play.Run("resume");
			Assert.True(GameController.isPaused);
			play.Run("add BtnPlay 1 -2", "frames 1", "click BtnPlay", "frames 1");
			Assert.False(GameController.isPaused);
			// home from the pause menu reaches the title within 40 frames and removes both the
			// pause menu and the timer.
			play.Run("key Escape", "click home", "frames 40");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
			Assert.Equal(play.gc.TITLE_MENU, play.gc.state);
			Assert.Null(play.Find("pause(Clone)"));
			Assert.Null(play.Find("timer(Clone)"));
		}
	}

	[Fact]
	public void EscapeLeavesEachStateItsOwnWay() {
		using (Play play = new Play()) {
			// On the title, Escape asks to confirm leaving the game.
			Assert.Contains("ShowExitConfirm", play.Run("key Escape"));
			play.Run("add credits 0 0 Credits", "frames 1");
			Assert.Equal(play.gc.CREDITS, play.gc.state);
			// The 32 frames match the length Play.Level waits for a transition.
			play.Run("key Escape", "frames 32");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
			Assert.Equal(play.gc.TITLE_MENU, play.gc.state);

			play.Level(3);
			// After the level is complete, Escape goes to the level select, and from there another
			// Escape goes to the title.
			play.Run("send GameController levelComplete exit", "key Escape", "frames 32");
			Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
			Assert.Equal(play.gc.LEVEL_SELECT, play.gc.state);
			play.Run("key Escape", "frames 32");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);

			play.Level(3);
			// After game over, Escape goes straight to the title.
			play.Run("send GameController gameOver", "key Escape", "frames 32");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void PlayerComesBackAtTheCheckpointOnceReached() {
		using (Play play = new Play()) {
			play.Level(3);
			// The checkpoint is reached before the death, so after the 35 frames the player
			// reappears on it, to within 0.001.
			play.Run("send GameController SetCheckpoint checkpoint", "send GameController playerDied", "frames 35");
			Vector3 checkpoint = play.Find("checkpoint").transform.position;
			Assert.True(Vector3.Distance(checkpoint, play.Find("player").transform.position) < 0.001f);
		}
	}

	[Fact]
	public void DeathResetsTilesAndTheTenthOffersTheSkipMenu() {
		using (Play play = new Play()) {
			play.Level(12);
			Vector3 start = play.Find("player").transform.position;
			foreach (GameObject wheel in play.gen.wheels) {
				wheel.GetComponent<WheelControl>().withPlayer = false; // fallen between the wheels
			}
			// playerDied replaces the player with a playerDeath object and sets
			// GirlDeathControl.exists.
			play.Run("send GameController playerDied", "frames 1");
			Assert.True(GirlDeathControl.exists);
			Assert.Null(play.Find("player"));
			Assert.NotNull(play.Find("playerDeath"));
			// The crumbling tile, slide, moving tile and bomb are disturbed so the respawn can be
			// seen putting each back.
			play.Find("tileCrumble").GetComponent<SpriteRenderer>().enabled = false;
			play.Find("slide").transform.position = Vector3.zero;
			play.Find("tileMove").transform.position = Vector3.zero;
			play.Find("bomb").transform.position = Vector3.zero;

			// With 31 more frames, 32 in all, the death ends. The player is back at its start and
			// every disturbed tile is restored.
			play.Run("frames 31");
			Assert.False(GirlDeathControl.exists);
			Assert.Null(play.Find("playerDeath"));
			Assert.Equal(start, play.Find("player").transform.position);
			Assert.True(play.Find("tileCrumble").GetComponent<SpriteRenderer>().enabled);
			Assert.NotEqual(Vector3.zero, play.Find("slide").transform.position);
			Assert.NotEqual(Vector3.zero, play.Find("tileMove").transform.position);
			Assert.NotEqual(Vector3.zero, play.Find("bomb").transform.position);

			// Deaths 2 to 9 bring no skip menu; the tenth does, and it pauses the game.
			for (int death = 2; death <= 9; death++) {
				play.Run("send GameController playerDied", "frames 32");
			}
			Assert.Null(play.Find("skip(Clone)"));
			play.Run("send GameController playerDied", "frames 32");
			Assert.NotNull(play.Find("skip(Clone)"));
			Assert.True(GameController.isPaused);
			// BtnYes asks for a video ad, and the host has none to give.
			Assert.Contains("no video ad is available", play.Run("click BtnYes"));

			// BtnNo closes the skip menu, unpauses and unlocks thehardway.
			Assert.Contains("UnlockAchievement: thehardway", play.Run("click BtnNo", "frames 1"));
			Assert.Null(play.Find("skip(Clone)"));
			Assert.False(GameController.isPaused);

			// Skipping unlocks level 13 and enters it within 20 frames.
			play.Run("send GameController skipToNextLevel", "frames 20");
			Assert.True(SaveData.getLevelUnlocked(13));
			Assert.Equal(13, GameController.gameLevel);
			Assert.Equal(play.gc.IN_GAME, play.gc.state);
		}
	}

	[Fact]
	public void LevelCompleteSavesAndShowsTheTimeAndCup() {
		using (Play play = new Play()) {
			play.Level(20);
			// 1185 frames read as about 40 seconds, in the silver stage. The exit animation
			// replaces the player at once, and the complete menu follows 35 frames later.
			play.Run("frames 1185", "send GameController levelComplete exit", "frames 1");
			Assert.NotNull(play.Find("exitAnim"));
			Assert.Null(play.Find("player"));
			play.Run("frames 35");
			// Finishing level 20 unlocks level 21.
			Assert.Equal(21, GameController.levelUnlocked);
			Assert.Contains("UnlockAchievement: noturningback", play.output);
			Assert.Contains("UnlockAchievement: perfectrun", play.output);
			Assert.Contains("UnlockAchievement: startofthecollection", play.output);
			Assert.Null(play.Find("timer(Clone)"));
			GameObject clock = play.Find("clock");
			// The complete menu's clock shows 0:40 in silver, and a cup is shown.
			Assert.Equal("040", digits(clock));
			Assert.Equal(silver, clock.GetComponent<SpriteRenderer>().color);
			Assert.NotNull(play.Find("cup"));
			play.Run("send GameController quitGame", "frames 1");
			Assert.Null(play.Find("levelComplete(Clone)"));
			Assert.Null(play.Find("pause(Clone)"));

			// Restart reads PlayerPrefs back from the file, which proves that the unlock, the time
			// of 40 and the SILVER cup were saved.
			play.Restart();
			Assert.True(SaveData.getLevelUnlocked(21));
			Assert.Equal(40f, GameController.GetLevelTime(20));
			Assert.Equal(GameController.Award.SILVER, GameController.GetLevelAward(20));

			play.Level(3);
			GameController.levelUnlocked = 21; // levels up to 21 open, so level 3 is a replay
			// Finishing a replay of level 3 leaves levelUnlocked at 21, so completing a level only
			// ever raises it.
			play.Run("send GameController levelComplete exit");
			Assert.Equal(21, GameController.levelUnlocked);
		}
	}

	[Fact]
	public void GameOverIsReportedOnce() {
		using (Play play = new Play()) {
			play.Level(12);
			string said = play.Run("send GameController gameOver");
			Assert.Equal(play.gc.GAME_OVER, play.gc.state);
			Assert.Contains("TakeScreenShotForSharing", said);
			// Level 12 falls in the Level 10 - Level 20 bucket.
			Assert.Contains("TrackScreenView: Game Over Level 10 - Level 20", said);
			Assert.Contains("Music start gameover", said);
			// A second gameOver writes nothing, so each game over is reported once.
			Assert.Equal("", play.Run("send GameController gameOver"));
		}
	}

	[Fact]
	public void WaterSwitchDropsTheWaterWheelByWheel() {
		using (Play play = new Play()) {
			play.Level(5);
			Assert.Contains("SFX loop start ambiance_water", play.output);
			// Each switch lowers the waterline and the water object to the next stage: -0.16, then
			// -0.48, then -2.4, each reached within 120 frames.
			foreach (float level in new[] { -0.16f, -0.48f, -2.4f }) {
				play.Run("send GameController waterSwitchActivated", "frames 120");
				Assert.Equal(level, play.gc.waterline, 4);
				Assert.Equal(level, play.Find("water").transform.position.y, 4);
			}
		}
	}

	[Fact]
	public void BossEndTurnsTheWheelsPansOverThemAndClosesTheStory() {
		using (Play play = new Play()) {
			play.Level(40);
			// The boss end starts the generator loop, tracks Game Complete, unlocks reunited and
			// saves the game as complete.
			string said = play.Run("send GameController bossLevelComplete", "send GameController panCameraToTop", "frames 10");
			Assert.Contains("SFX loop start generator_loop", said);
			Assert.Contains("TrackScreenView: Game Complete", said);
			Assert.Contains("UnlockAchievement: reunited", said);
			Assert.True(SaveData.getGameComplete());
			Assert.True(play.gen.wheels[0].transform.eulerAngles.z > 0);
			Assert.True(play.gen.wheels[1].transform.eulerAngles.z < 0);
			// The player is taken off its wheel.
			Assert.Null(play.Find("player").transform.parent);

			float low = 0, high = 0;
			// Steps at most 300 frames while the Game scene is active, keeping the lowest and
			// highest camera y. The pan must pass both -1.46 and 1.46 before StoryClose loads.
			for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == "Game"; i++) {
				play.Run("frames 1");
				low = Math.Min(low, Camera.main.transform.position.y);
				high = Math.Max(high, Camera.main.transform.position.y);
			}
			Assert.Equal("StoryClose", SceneManager.GetActiveScene().name);
			Assert.True(low < -1.46f && high > 1.46f);
			Assert.Contains("SFX generator_fade", play.output);
		}
	}

	[Fact]
	public void StoriesGoOnToTheLevelSelectAndTheTitle() {
		using (Play play = new Play()) {
			// The first story button leads to the level select and the second to the title, each
			// within 200 frames.
			play.Run("add BtnVideo_0 0 0", "frames 1", "click BtnVideo_0", "frames 200");
			Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
			Assert.Equal(play.gc.LEVEL_SELECT, play.gc.state);
			play.Run("add BtnVideo_1 0 0", "frames 1", "click BtnVideo_1", "frames 200");
			Assert.Equal("Title", SceneManager.GetActiveScene().name);
			Assert.Equal(play.gc.TITLE_MENU, play.gc.state);
		}
	}

	[Fact]
	public void CameraKeepsToTheLevelAndTheScreen() {
		using (Play play = new Play()) {
			play.Level(1);
			// Level 1's tile limits run from y -1.12 to 1.12.
			Assert.Equal(0, play.gc.tileMinLimits.x, 4);
			Assert.Equal(-1.12f, play.gc.tileMinLimits.y, 4);
			Assert.Equal(1.12f, play.gc.tileMaxLimits.y, 4);
			// The screen clamp limits x to ±1.60 and y to ±2.84 and keeps z as given.
			Assert.Contains("clampToScreenV3 = (1.60, -2.84, 3.00)", play.Run("send GameController clampToScreenV3 5,-5,3"));
			Assert.Contains("clampToScreenV2 = (-1.60, 2.84)", play.Run("send GameController clampToScreenV2 -5,5"));
			Assert.Equal(-1.72f, play.gc.clampCameraToScreen(new Vector2(0, 0)).y, 4);
			Assert.Equal(-5f, play.gc.clampCameraToScreen(new Vector2(0, -5)).y, 4);
			// After 90 frames the camera settles at the lower tile limit, y -1.12, at x 0.
			play.Run("frames 90");
			Assert.Equal(-1.12f, Camera.main.transform.position.y, 2);
			Assert.Equal(0, Camera.main.transform.position.x, 4);

			play.Level(40);
			// Level 40 gives 0.44 for the same input as above.
			Assert.Equal(0.44f, play.gc.clampCameraToScreen(new Vector2(0, -5)).y, 4);
		}
	}

	[Fact]
	public void ScoreCountsOnlyInGameAndMarksANewHighScore() {
		using (Play play = new Play()) {
			// Outside a level, addToScore is ignored and the score stays 0.
			Assert.Contains("score = 0", play.Run("send GameController addToScore 5", "send GameController score"));
			play.Level(3);
			GameController.scoreHigh = 10;
			// With the high score at 10, a score of 6 is not a new high. The next 6 makes 12,
			// which sets the flag, and it stays True after the score drops back by 12.
			Assert.Contains("newHighScore = False", play.Run("send GameController addToScore 6", "send GameController newHighScore"));
			Assert.Contains("score = 12", play.Run("send GameController addToScore 6", "send GameController score"));
			Assert.Contains("newHighScore = True", play.Run("send GameController addToScore -12", "send GameController newHighScore"));
		}
	}

	/// <summary>
	/// Steps one frame at a time, for at most the given number of frames, and returns true as soon
	/// as an object of that name exists.
	/// </summary>
	public static bool seen(Play play, string name, int frames) {
		for (int i = 0; i < frames; i++) {
			play.Run("frames 1");
			if (play.Find(name) != null) {
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void AmbienceFitsTheLevelAndTheMenus() {
		using (Play play = new Play()) {
			// The title plays the bird ambience.
			Assert.Contains("SFX ambiance_birds", play.output);
			play.Level(5);
			// On level 5, bubbles appear within 300 frames and a bird within 3000.
			Assert.True(seen(play, "bubble", 300));
			Assert.True(seen(play, "bird", 3000));
			play.Level(8);
			// Level 8 starts rain, and within 300 frames lightning with thunder.
			Assert.Contains("SFX loop start ambiance_rain", play.output);
			Assert.True(seen(play, "lightning", 300));
			Assert.Contains("SFX thunder", play.output);
			play.Level(10);
			// Level 10 stops the rain, and no bird appears in 600 frames.
			Assert.Contains("SFX loop stop ambiance_rain", play.output);
			Assert.False(seen(play, "bird", 600));
		}
	}

	[Fact]
	public void CreditsAndTheGameOverPanelShow() {
		using (Play play = new Play()) {
			// Creating Credits switches the state and starts the main music and the waves loop.
			string said = play.Run("add credits 0 0 Credits", "frames 1");
			Assert.Equal(play.gc.CREDITS, play.gc.state);
			Assert.Contains("Music start main", said);
			Assert.Contains("SFX loop start waves_loop", said);

			// A GameOver panel added at (1,1) moves under the camera at (0,-0.1,0). It stays
			// hidden at first and shows within 15 more frames.
			play.Run("add panel 1 1 GameOver", "frames 1");
			GameObject panel = play.Find("panel");
			Assert.Equal(Camera.main.transform, panel.transform.parent);
			Assert.Equal(new Vector3(0, -0.1f, 0), panel.transform.position);
			Assert.False(panel.GetComponent<SpriteRenderer>().enabled);
			play.Run("frames 15");
			Assert.True(panel.GetComponent<SpriteRenderer>().enabled);
		}
	}

	[Fact]
	public void SignInIsCheckedAndOfferedOnAndroid() {
		using (Play play = new Play(RuntimePlatform.Android)) {
			// The cancelled sign-in check writes 0 to canAutoSignIn; the -1 default tells "unset"
			// apart from 0.
			play.Run("add check 0 0 CancelledSignInCheck", "frames 1");
			Assert.Equal(0, PlayerPrefs.GetInt("canAutoSignIn", -1));
			play.Run("add ButtonAchievements 0 0", "add ButtonGooglePlus 0 1", "frames 1");
			// Signed out, the achievements button signs in first and sets canAutoSignIn to 1; a
			// second click shows the achievements.
			Assert.Contains("SignIn: player signed in", play.Run("click ButtonAchievements"));
			Assert.Equal(1, PlayerPrefs.GetInt("canAutoSignIn", -1));
			Assert.Contains("ShowAchievements", play.Run("click ButtonAchievements"));
			// ButtonGooglePlus signs the player out.
			Assert.Contains("ForceSignOut", play.Run("click ButtonGooglePlus"));
			Assert.False(GameServices.IsPlayerSignedIn());
		}
	}

	[Fact]
	public void SharingNeedsACheckpointAndTheGenericShareRestoresLives() {
		using (Play play = new Play()) {
			play.Level(3);
			// Before any checkpoint, the share button removes itself within 2 frames.
			play.Run("add BtnFacebook 0 0", "frames 2");
			Assert.Null(play.Find("BtnFacebook"));
			play.Run("send GameController SetCheckpoint checkpoint", "add BtnFacebook 0 0", "add BtnAndroidShare 1 0", "frames 2");
			// After a checkpoint, sharing posts the current level, sets levelShared and records
			// the hour.
			Assert.Contains("I'm currently on level 3", play.Run("click BtnFacebook"));
			Assert.True(GameController.levelShared);
			Assert.Equal(DateTime.Now.Hour, GameController.hourShared);

			// After game over, the generic Android share restores lives. The game is back in play
			// with the player's wheel turned back to zero.
			play.Run("send GameController gameOver");
			Transform wheel = play.Find("player").transform.parent;
			wheel.eulerAngles = new Vector3(0, 0, 90);
			Assert.Contains("restoreLives", play.Run("click BtnAndroidShare"));
			Assert.Equal(play.gc.IN_GAME, play.gc.state);
			Assert.Equal(Vector3.zero, wheel.eulerAngles);
			Assert.Contains("SocialShareWithScreenshot: generic: Loving", play.output);
		}
	}

	[Fact]
	public void QuitStopsTheHost() {
		using (Play play = new Play()) {
			// ExternalQuit sets Engine.quitRequested rather than ending the test process.
			play.Run("send GameController ExternalQuit");
			Assert.True(Engine.quitRequested);
		}
	}
}
