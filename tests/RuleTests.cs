// The rules and branches the jobs rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests {
	/// <summary>
	/// Starts a Play with the given saved values, enters the level and waits the frames. It then
	/// completes at the exit and runs 35 frames for the complete menu. The caller must dispose the
	/// result.
	/// </summary>
	private static Play finish(string prefs, int level, int frames) {
		Play play = new Play(prefs: prefs);
		play.Level(level);
		play.Run("frames " + frames, "send GameController levelComplete exit", "frames 35");
		return play;
	}

	[Fact]
	public void AwardsOnlyImproveAndFullShelvesEarnAchievements() {
		// A finish after 1 frame earns gold, raising the saved cup from 2 to 3 and unlocking
		// goldentouch. alltrophies needs the other levels as well.
		using (Play play = finish("levelCup3 int 2", 3, 1)) {
			Assert.Equal(3, SaveData.getLevelCup(3));
			Assert.Contains("UnlockAchievement: goldentouch", play.output);
			Assert.DoesNotContain("alltrophies", play.output);
		}
		// The level is already gold: a slow finish awards SILVER, but the saved cup stays 3 and
		// nothing is unlocked.
		using (Play play = finish("levelCup3 int 3", 3, 1185)) {
			Assert.Equal(GameController.Award.GOLD, GameController.GetLevelAward(3));
			Assert.Equal(3, SaveData.getLevelCup(3));
			Assert.DoesNotContain("UnlockAchievement", play.output);
		}
		// Bronze improved to silver is saved as 2, and only gold brings goldentouch.
		using (Play play = finish("levelCup3 int 1", 3, 1185)) {
			Assert.Equal(2, SaveData.getLevelCup(3));
			Assert.DoesNotContain("goldentouch", play.output);
		}
		// Gold on all 39 other levels, so gold on level 3 fills the shelf. That gives alltrophies
		// and midastouch, while with level 5 at silver only alltrophies is unlocked.
		string otherGolds = string.Join(";", Enumerable.Range(1, 40).Where(l => l != 3).Select(l => "levelCup" + l + " int 3"));
		using (Play play = finish(otherGolds, 3, 1)) {
			Assert.Contains("UnlockAchievement: alltrophies", play.output);
			Assert.Contains("UnlockAchievement: midastouch", play.output);
		}
		using (Play play = finish(otherGolds.Replace("levelCup5 int 3", "levelCup5 int 2"), 3, 1)) {
			Assert.Contains("UnlockAchievement: alltrophies", play.output);
			Assert.DoesNotContain("midastouch", play.output);
		}
	}

	[Fact]
	public void OnlyABetterTimeIsKept() {
		// A 40 second finish replaces a saved 50 but not a saved 30.
		using (Play play = finish("levelTime3 float 50", 3, 1185)) {
			Assert.Equal(40f, SaveData.getLevelTime(3));
		}
		using (Play play = finish("levelTime3 float 30", 3, 1185)) {
			Assert.Equal(30f, SaveData.getLevelTime(3));
		}
	}

	[Fact]
	public void SkipMenuIsOfferedAtExactlyTheTenthDeathWhileTheNextLevelIsLocked() {
		// Level 5 is unlocked but level 4 is not, so from level 3 the next level is locked. The
		// menu is offered at exactly 10 deaths, not at 11, not once the game is complete, and not
		// again after being shown once.
		using (Play play = new Play(prefs: "levelUnlocked5 int 1")) {
			play.Level(3);
			GameController.deathCount = 10;
			Assert.Contains("= True", play.Run("send GameController canAddSkipMenu"));
			GameController.deathCount = 11;
			Assert.Contains("= False", play.Run("send GameController canAddSkipMenu"));
			GameController.deathCount = 10;
			GameController.gameComplete = true;
			Assert.Contains("= False", play.Run("send GameController canAddSkipMenu"));
			GameController.gameComplete = false;
			play.Run("send GameController addSkipMenu", "send GameController removeSkipMenu");
			Assert.Contains("= False", play.Run("send GameController canAddSkipMenu"));

			// Level 4's next level is unlocked and level 40 has none, so neither offers the skip
			// menu.
			foreach (int level in new[] { 4, 40 }) {
				play.Level(level);
				GameController.deathCount = 10;
				Assert.Contains("= False", play.Run("send GameController canAddSkipMenu"));
			}
		}
	}

	[Theory]
	[InlineData(7, 0, "")]
	[InlineData(4, 0, "perfectrun")]
	[InlineData(4, 20, "")]
	[InlineData(4, 21, "nevergiveup")]
	public void FinishingAchievementsFollowTheDeaths(int level, int deaths, string unlocked) {
		// With no deaths, level 4 unlocks perfectrun and level 7 unlocks nothing; nevergiveup
		// needs more than 20 deaths.
		using (Play play = new Play()) {
			play.Level(level);
			GameController.deathCount = deaths;
			string said = play.Run("send GameController levelComplete exit");
			if (unlocked == "") {
				Assert.DoesNotContain("UnlockAchievement", said);
			} else {
				Assert.Contains("UnlockAchievement: " + unlocked, said);
			}
		}
	}

	[Fact]
	public void DeathsDuringTheAnimationOrWithCheatsLeaveThePlayer() {
		using (Play play = new Play()) {
			play.Level(3);
			// A second death during the death animation is not counted.
			play.Run("send GameController playerDied", "send GameController playerDied", "frames 32");
			Assert.Equal(1, GameController.deathCount);
			// With cheats on, the death is counted, but the player stays and no death animation
			// starts.
			play.Run("add DebugButton 1 -2", "frames 1", "click DebugButton");
			Assert.True(play.gc.cheatsEnabled);
			play.Run("send GameController playerDied", "frames 1");
			Assert.Equal(2, GameController.deathCount);
			Assert.NotNull(play.Find("player"));
			Assert.Null(play.Find("playerDeath"));
		}
	}

	[Theory]
	[InlineData(10, "Game Over <= Level 10")]
	[InlineData(30, "Game Over Level 20 - Level 30")]
	[InlineData(31, "Game Over >= Level 30")]
	public void GameOverIsCountedInItsLevelBucket(int level, string view) {
		// gameLevel is set directly, and the bucket edges fall as 10 in "<= Level 10", 30 in "20 -
		// 30" and 31 in ">= Level 30".
		using (Play play = new Play()) {
			GameController.gameLevel = level;
			Assert.Contains("TrackScreenView: " + view, play.Run("send GameController gameOver"));
		}
	}

	[Theory]
	[InlineData("BtnInApp", "RemoveAdsInApp: not bought (unpaid)")]
	[InlineData("restore_purchase", "RestoreInApp: nothing to restore (unpaid)")]
	[InlineData("buttonRalnozo", "Application.OpenURL: https://www.studio.example/mobile/")]
	[InlineData("skip", "Alex move on to the tilie scene")]
	[InlineData("BtnVideo_2", "UnlockAchievement: batheinglory")]
	[InlineData("cont_no", "TrackScreenView: Game Over <= Level 10")]
	[InlineData("BtnPlayAgain", "SFX btn_click")]
	public void ButtonNamesPickTheirAction(string name, string said) {
		using (Play play = new Play()) {
			// On a fresh start gameLevel is 0, so cont_no reports the lowest game-over bucket.
			play.Run("add " + name + " 0 0", "frames 1");
			Assert.Contains(said, play.Run("click " + name));
		}
	}

	[Fact]
	public void ClicksAreIgnoredWhileBlocked() {
		using (Play play = new Play(RuntimePlatform.Android)) {
			play.Run("add BtnMoreRalnozo 0 0", "add BtnInApp 0 1", "add lvl_5 0 -1 BasicButton LevelSelectButtonDisplay", "send lvl_5 setUp 5", "frames 1");
			// On Android the cross-promotion button opens the address and tracks the click. After
			// that, clicks give nothing until the host's resume.
			string said = play.Run("click BtnMoreRalnozo");
			Assert.Contains("Application.OpenURL: https://www.studio.example/mobile/", said);
			Assert.Contains("TrackEvent: Cross Promo / more Ralnozo clicked / mobile", said);
			Assert.Equal("", play.Run("click BtnInApp"));
			play.Run("resume");
			Assert.Contains("RemoveAdsInApp", play.Run("click BtnInApp"));

			BasicButton button = play.Find("BtnInApp").GetComponent<BasicButton>();
			// Clicks are also ignored on a dormant button, on one whose renderer is disabled, and
			// while a transition is running.
			button.dormant = true;
			Assert.Equal("", play.Run("click BtnInApp"));
			button.dormant = false;
			button.GetComponent<SpriteRenderer>().enabled = false;
			Assert.Equal("", play.Run("click BtnInApp"));
			button.GetComponent<SpriteRenderer>().enabled = true;
			play.gc.addTransition("Title");
			Assert.Equal("", play.Run("click BtnInApp"));

			// Level 5 is not unlocked, so its button ignores the click and keeps the up sprite.
			Assert.Equal("", play.Run("click lvl_5"));
			Assert.Equal("lvl_5_up", play.Find("lvl_5").GetComponent<SpriteRenderer>().sprite.name);
		}
	}

	[Fact]
	public void TimerCountsInPlayAndAwardsByTheTimeTaken() {
		using (Play play = new Play()) {
			play.Level(3);
			TimerInGame timer = play.gc.getTimer();
			// Reads the award at 0, 900, 1800 and 2700 frames (0, 30, 60 and 90 seconds): gold,
			// silver, bronze, then none.
			GameController.Award[] awards = new[] { 0, 900, 900, 900 }.Select(frames => {
				play.Run("frames " + frames);
				return timer.GetAward();
			}).ToArray();
			Assert.Equal(new[] { GameController.Award.GOLD, GameController.Award.SILVER, GameController.Award.BRONZE, GameController.Award.NONE }, awards);
			// Escape pauses, and the time taken does not move over 300 paused frames.
			play.Run("key Escape");
			float taken = timer.getTimeTaken();
			play.Run("frames 300");
			Assert.Equal(taken, timer.getTimeTaken());
		}
	}

	[Fact]
	public void ClocksSplitTheDigitsAndStopAtNineFiftyNine() {
		using (Play play = new Play()) {
			// A time shows as minutes then two digits of seconds. 83.6 shows as 124, 7 as 007, and
			// 600 stops at 959.
			foreach ((float time, string shown) in new[] { (83.6f, "124"), (7f, "007"), (600f, "959") }) {
				GameObject menu = Object.Instantiate(play.gc.levelCompleteMenuPF);
				menu.GetComponent<LevelComplete>().setUp(GameController.Award.NONE, time);
				play.Run("frames 1");
				Assert.Equal(shown, JobTests.digits(menu));
				// With no award, the menu shows no cup, and the clock takes the tint checked next.
				Assert.Empty(menu.GetComponentsInChildren<CupControl>());
				Assert.Equal((Color)new Color32(164, 0, 67, 255), menu.GetComponentsInChildren<ClockControl>()[0].GetComponent<SpriteRenderer>().color);
				Object.Destroy(menu);
			}
		}
	}
}
