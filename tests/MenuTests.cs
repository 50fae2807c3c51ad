/*
 * Drives the menu scenes through the Host helper, which starts a scene, clicks controls by their
 * drawn text, and waits with until for a condition on what is drawn. The tests read engine state
 * through EngineHost: drawn controls, the current scene, the quit flag, the log and live objects.
 * Host.noExceptions closes each test except the debug-scene one, which ends on it as well, so any
 * exception logged along the way fails it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WarOfDice;
using Xunit;

/// <summary>The menu scene, its screens and the debug scene, as the host plays them.</summary>
public class MenuTests {
	[Fact]
	public void MainMenuLeadsToEachScreenAndExits () {
		Host.start("MainUI");
		Host.clickWhenDrawn("Game");
		Host.until(() => Host.drawn("Select number of players: "));
		Host.clickWhenDrawn("Back");
		Host.clickWhenDrawn("How To Play");
		Host.until(() => Host.drawn("Tutorial"));
		Host.clickWhenDrawn("Back");
		Host.clickWhenDrawn("Achievements");
		// The Earth heading alone could also match other screens, so the wait also requires that
		// the main menu's Game button is gone.
		Host.until(() => Host.drawn("- Earth -") && !Host.drawn("Game"));
		Host.clickWhenDrawn("Back");
		Host.clickWhenDrawn("Exit");
		Assert.True(EngineHost.QuitRequested);
		Host.noExceptions();
	}

	[Fact]
	public void PlayMenuCyclesVisibleMapsLimitsPlayersByRankAndPlays () {
		Host.start("MainUI");
		Host.clickWhenDrawn("Game");
		// From Earth back past the hidden Venus, Mercury and outer planets to Saturn, which is locked.
		Host.clickWhenDrawn("left-arrow");
		Host.until(() => Host.drawn("Map: Saturn"));
		Assert.True(Host.drawn("Reach rank General on Jupiter to unlock"));
		Assert.Contains(EngineHost.DrawnControls, c => c.kind == "Label" && c.text == "lock");
		// A locked map offers no Play button, only the unlock hint and the lock label.
		Assert.False(Host.drawn("Play"));
		Host.clickWhenDrawn("right-arrow");
		Host.until(() => Host.drawn("Map: Earth") && Host.drawn("Play"));
		// A private may play with two players only; one win with two makes a corporal (three).
		Assert.True(Host.drawn("Promotion requirement: Win 2-player game once on Earth"));
		// At rank Private the three-player choice is refused, so the count stays at two.
		Host.click("3");
		Assert.Equal(2, GameConfig.getNumPlayers());
		// The win is recorded directly rather than played; the wait lets the menu redraw the new
		// rank before three is tried again.
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 2);
		Host.until(() => Host.drawn("Rank on Earth: Corporal"));
		Host.click("3");
		Assert.Equal(3, GameConfig.getNumPlayers());
		Host.clickWhenDrawn("Back");
		Host.clickWhenDrawn("Game");
		Host.clickWhenDrawn("Play");
		Host.until(() => EngineHost.CurrentScene == "world" && Host.drawn("Random Player"));
		Assert.False(TutorialController.IS_TUTORIAL);
		// The match starts with as many players as were chosen in the menu.
		Assert.Equal(3, Host.controller().playerOrder.Count);
		Host.noExceptions();
	}

	[Fact]
	public void HowToPlaySwipesPagesAndStartsTheTutorial () {
		Host.start("MainUI");
		Host.clickWhenDrawn("How To Play");
		Host.until(() => Host.drawn("Tutorial") && !Host.drawn("Game"));
		float pageX = page("gameplay_players").x;
		// A swipe to the left of more than 50 GUI units turns to the next page.
		for (int i = 0; i <= 10; i++) {
			EngineHost.SetMouse(new Vector2(800 - 60 * i, 300), true);
			Host.frames(1);
		}
		EngineHost.SetMouse(new Vector2(200, 300), false);
		// The attack page has taken the place where the players page was drawn; 200 is the wait's
		// limit.
		Host.until(() => page("gameplay_attack").x == pageX, 200);
		Host.clickWhenDrawn("Tutorial");
		Host.until(() => EngineHost.CurrentScene == "world" && Host.drawnContaining("Welcome to the tutorial mission"));
		Assert.True(TutorialController.IS_TUTORIAL);
		Assert.True(Host.human().isHuman);
		Host.noExceptions();
	}

	/// <summary>
	/// Finds the screen rectangle of the first drawn texture with this name; First throws if the
	/// page is not drawn at all.
	/// </summary>
	static Rect page (string texture) {
		return EngineHost.DrawnControls.First(c => c.kind == "Texture" && c.text == texture).rect;
	}

	[Fact]
	public void AchievementsListWinsOnUnlockedMapsOnly () {
		Host.start("MainUI");
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 3);
		// An 8-player win on Earth reaches its top rank, which unlocks the Moon.
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 8);
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 8);
		Host.clickWhenDrawn("Achievements");
		Host.until(() => Host.drawn("- Earth -") && !Host.drawn("Game"));
		// One three-player win and two eight-player wins give these counts; two-player games were
		// never won.
		Assert.True(Host.drawn("2 players: 0 wins"));
		Assert.True(Host.drawn("3 players: 1 wins"));
		Assert.True(Host.drawn("8 players: 2 wins"));
		Assert.True(Host.drawn("- Moon -"));
		// Mars is not unlocked, so it gets no section.
		Assert.False(Host.drawn("- Mars -"));
		Host.clickWhenDrawn("Back");
		Host.until(() => Host.drawn("How To Play"));
		Host.noExceptions();
	}

	[Fact]
	public void BuckyBallSceneMarksTheInnerTiles () {
		Host.start("BuckyBallTest");
		Host.frames(2);
		Match marked = Regex.Match(Host.log, @"(\d+) polygons marked");
		Assert.True(marked.Success);
		// Each marked polygon is shown by one object named Cube, so the logged count must equal
		// the live Cube count.
		Assert.Equal(int.Parse(marked.Groups[1].Value), EngineHost.LiveObjects().Count(o => o.name == "Cube"));
		Assert.True(int.Parse(marked.Groups[1].Value) > 12);
		Host.noExceptions();
	}
}
