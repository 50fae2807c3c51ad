/*
 * Plays whole matches of the world scene through Host, as a player would. Each test starts a scene
 * with fresh preferences and drives it by clicking controls by their text, pressing points of the
 * screen and tapping areas on the planet. Host.own and sureAttackOn set up the board, and
 * Host.until runs frames until the game gets there. The tests then check the controller, tracker
 * and state context, the drawn controls and the persisted counters. Scene and static switches are
 * process-wide, so every test begins with Host.start or Host.startMatch and ends with
 * Host.noExceptions, which fails on any "Exception:" printed since that start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using WarOfDice;
using Xunit;

/// <summary>A match in the world scene, as the host plays it.</summary>
public class MatchTests {
	/// <summary>
	/// Compares all four channels, alpha included, within 0.01, so small float differences in a
	/// texel still count as the same colour.
	/// </summary>
	static bool near (Color a, Color b) {
		return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f && Mathf.Abs(a.b - b.b) < 0.01f && Mathf.Abs(a.a - b.a) < 0.01f;
	}

	/// <summary>
	/// The first player in turn order that is not human. startMatch makes the first player the
	/// human, so in a two-player match this is the other player.
	/// </summary>
	static Player computer () {
		return Host.controller().playerOrder.First(p => !p.isHuman);
	}

	/// <summary>Dice the player's areas can still take.</summary>
	static int room (Player player) {
		// Sums capacity minus population over the player's areas. For example, areas of capacity 8
		// holding 3 dice and capacity 4 holding 4 give 5 + 0 = 5. Reinforcement cannot add more
		// dice than this.
		return Host.tracker().getPlayerAreas(player).Sum(a => a.capacity - Host.tracker().getAreaPopulation(a));
	}

	/// <summary>
	/// The player's total dice over all its areas.
	/// </summary>
	static int population (Player player) {
		return Host.tracker().getPlayerAreas(player).Sum(a => Host.tracker().getAreaPopulation(a));
	}

	[Fact]
	public void LoadingShowsProgressThenBuildsAreasDiceAndMinimap () {
		Host.start("world");
		// Each distinct progress text, in the order shown while the map loads.
		List<string> progress = new List<string>();
		Host.until(() => {
			GUIRecord bar = EngineHost.DrawnControls.FirstOrDefault(c => c.text.StartsWith("Creating Game "));
			// Appends only when the text changes, so a bar that stays on one value for many frames
			// is recorded once.
			if (bar != null && (progress.Count == 0 || progress.Last() != bar.text)) {
				progress.Add(bar.text);
			}
			return Host.drawn("Random Player");
		});
		Assert.Equal("Creating Game 100%", progress.Last());
		// "Creating Game " is 14 characters, so "Creating Game 45%" becomes "45%" and then 45.
		List<int> percents = progress.Select(p => int.Parse(p.Substring(14).TrimEnd('%'))).ToList();
		// A sorted copy equal to the recorded list means the percentage never went back.
		Assert.Equal(percents.OrderBy(p => p), percents);
		// At least one value strictly between 0 and 100, so progress is shown along the way and
		// does not jump straight to 100%.
		Assert.Contains(percents, p => p > 0 && p < 100);
		GameController controller = Host.controller();
		GameStateTracker tracker = Host.tracker();
		// Each map area has exactly one scene object named "area" plus its id, and no other object
		// has a name starting with "area".
		Assert.Equal(controller.map.getAreas().Select(a => "area" + a.getId()).OrderBy(n => n),
			EngineHost.LiveObjects().Select(o => o.name).Where(n => n.StartsWith("area")).OrderBy(n => n));
		foreach (Area area in controller.map.getAreas()) {
			Assert.InRange(tracker.getAreaPopulation(area), 1, area.capacity);
		}
		controller.consistencyCheck();
		Assert.All(controller.playerOrder, p => Assert.True(p.advancedAI != null && p.greedyAI != null && p.reinforcementAI != null));
		// Each owner's colour must appear on the minimap texture with alpha 0.7.
		Color[] minimap = Host.field<MiniMap>(Host.main(), "miniMap").getTexture().GetPixels();
		foreach (Player owner in controller.map.getAreas().Select(a => tracker.getAreaOwner(a)).Distinct()) {
			Color color = owner.getColor();
			color.a = 0.7f;
			Assert.Contains(minimap, c => near(c, color));
		}
		Host.noExceptions();
	}

	[Fact]
	public void ChoosingSeveralHumansStartsPlayWithTheArmoryLocked () {
		Host.start("world");
		GameConfig.setNumPlayers(3);
		// Turning multiplayer on brings up the warning that advanced weapons are not available.
		Host.clickWhenDrawn("Allow multiple human players");
		Host.until(() => Host.drawnContaining("Cannot use advanced weapons in multiplayer mode"));
		Host.click("computer");
		Host.until(() => Host.drawn("Play"));
		// Leaving multiplayer mode by its label, as by its toggle, leaves no human chosen.
		Host.click("Allow multiple human players");
		Host.until(() => Host.drawn("Random Player") && !Host.drawn("human") && !Host.drawnContaining("Cannot use advanced weapons"));
		// Presses the toggle itself, the first "Toggle" drawn, to turn multiplayer back on.
		Host.pressWhenDrawn(screen => screen.FirstOrDefault(c => c.kind == "Toggle"));
		Host.until(() => Host.drawnContaining("Cannot use advanced weapons in multiplayer mode"));
		// Two clicks on "computer" make the first two players in order human. "Play" appears after
		// the first click, and the second click is made before pressing it.
		Host.click("computer");
		Host.until(() => Host.drawn("Play"));
		Host.click("computer");
		Host.click("Play");
		Host.until(Host.humanDeciding);
		List<Player> order = Host.controller().playerOrder;
		Assert.Equal(new[] { order[0], order[1] }, Host.controller().getHumanPlayers());
		Assert.All(Host.controller().getHumanPlayers(), p => Assert.EndsWith(" (You)", p.getDisplayName()));
		Assert.False(order[2].isHuman);
		// The armory stays locked with several humans. The single-human test below sees it
		// unlocked.
		Assert.True(Armory.isLocked);
		// The count of games played is 1 as soon as play starts, because the preferences were
		// fresh.
		Assert.Equal(1, GameReview.getNumGamesPlayed());
		Assert.True(Host.drawn("End Turn") && Host.drawn("attackActionIcon"));
		Assert.False(Host.drawn("Tap to switch"));
		Host.noExceptions();
	}

	[Fact]
	public void PressingTheSecondPlayersIconMakesItTheOnlyHumanAndStartsPlay () {
		Host.start("world");
		GameConfig.setNumPlayers(2);
		// ElementAtOrDefault(1) picks the second "computer" button. While that button is missing
		// it gives null, and pressWhenDrawn keeps waiting.
		Host.pressWhenDrawn(screen => screen.Where(c => c.kind == "Button" && c.text == "computer").ElementAtOrDefault(1));
		Host.until(Host.humanDeciding);
		Assert.Equal(new[] { Host.controller().playerOrder[1] }, Host.controller().getHumanPlayers());
		Assert.False(Armory.isLocked);
		Host.noExceptions();
	}

	[Fact]
	public void HumanAttackWinsOccupiesOrLosesHalf () {
		Host.startMatch(2);
		Player human = Host.human();
		KeyValuePair<Area, Area> pair = Host.attackPair(human);
		GameStateTracker tracker = Host.tracker();
		int attackers = tracker.getAreaPopulation(pair.Key);
		int defenders = tracker.getAreaPopulation(pair.Value);
		// Tapping the enemy area before one's own is refused with a message.
		Host.tap(pair.Value);
		Assert.Equal("Select your area first", Host.message());
		Host.tap(pair.Key);
		Assert.Equal("Select target", Host.message());
		Host.tap(pair.Value);
		Host.settle();
		// When the attack wins, min(target capacity, attackers - 1) dice move. For example, 5
		// attackers onto a capacity-3 area move 3 and leave 2 behind.
		if (tracker.getAreaOwner(pair.Value).Equals(human)) {
			int moved = Mathf.Min(pair.Value.capacity, attackers - 1);
			Assert.Equal(moved, tracker.getAreaPopulation(pair.Value));
			Assert.Equal(attackers - moved, tracker.getAreaPopulation(pair.Key));
		} else {
			// When it loses, the attacker keeps what the game's own formula gives, and the
			// defenders are unchanged.
			Assert.Equal(AreaController.numSurvivingAttackersIfDefeated(attackers), tracker.getAreaPopulation(pair.Key));
			Assert.Equal(defenders, tracker.getAreaPopulation(pair.Value));
		}
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	[Fact]
	public void EndTurnReinforcesTheHumanByItsLargestGroup () {
		Host.startMatch(2);
		Player human = Host.human();
		// Reinforcement is the largest connected group, capped by the free room. For example, a
		// group of 4 with room 3 adds 3 dice.
		int expected = Mathf.Min(Host.tracker().getMaxNumConnectedAreas(human), room(human));
		int before = population(human);
		Host.pressWhenDrawn(screen => screen.FirstOrDefault(c => c.text == "End Turn"));
		Host.until(() => !Host.context().currentPlayer.Equals(human));
		Assert.Equal(before + expected, population(human));
		// The recorded reinforcement plan for the human adds up to the same number.
		Assert.Equal(expected, Host.context().reinforcementPlans[human].Values.Sum());
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	[Fact]
	public void ComputerTurnAttacksAndReinforcesWhileTheSpeedButtonWorks () {
		Host.startMatch(2);
		Player ai = computer();
		Host.clickWhenDrawn("End Turn");
		Host.until(() => Host.context().currentPlayer.Equals(ai));
		// Picks a target not owned by the computer with a neighbour of capacity 7 or more, because
		// sureAttackOn attacks from such a neighbour. That gives the computer a winning attack, so
		// at least one attack is sure to happen.
		Host.sureAttackOn(Host.controller().map.getAreas().First(a => !Host.tracker().getAreaOwner(a).Equals(ai) && a.getNeighbours().Any(n => n.capacity >= 7)), ai);
		Host.until(() => Host.drawn("Speed Up"));
		Assert.True(Host.drawn("Game Speed: Normal"));
		Host.click("Speed Up");
		Host.until(() => Host.drawn("Game Speed: Fast"));
		int attacks = 0;
		Host.until(() => {
			// Counts only while the computer is the current player and keeps the largest value
			// seen, so the count survives the turn passing back.
			attacks = Mathf.Max(attacks, Host.context().currentPlayer.Equals(ai) ? Host.context().numAttackActionsThisTurn : 0);
			return Host.humanDeciding() || Host.context().isGameFinished();
		});
		Assert.True(attacks > 0);
		int planned = Host.context().reinforcementPlans[ai].Values.Sum();
		// The plan equals the largest group unless the computer's areas are full.
		Assert.True(planned == Host.tracker().getMaxNumConnectedAreas(ai) || room(ai) == 0);
		Assert.Equal(GameSpeed.Fast, GameConfig.getGameSpeed());
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	/// <summary>Opens the weapon panel from the selected weapon's icon and picks a weapon by its icon.</summary>
	static void selectWeapon (string currentIcon, string icon) {
		// After the pick, waits until the panel has closed: "Tap to switch" is back and "Tap to
		// select" is gone.
		Host.clickWhenDrawn(currentIcon);
		Host.clickWhenDrawn(icon);
		Host.until(() => Host.drawn("Tap to switch") && !Host.drawn("Tap to select"));
	}

	[Fact]
	public void WeaponPanelBuysWithCoinsAndExplainsAWeapon () {
		Host.startMatch(2);
		Host.clickWhenDrawn("attackActionIcon");
		// A match starts with 100 coins and 5 bomb traps.
		Host.until(() => Host.drawn("Coins: <color=#d35400>100</color>") && Host.drawn("Bomb Trap (5 left)"));
		// The first Buy button is the Bomb Trap's, for 10 coins.
		Host.click("Buy");
		Host.until(() => Host.drawn("Coins: <color=#d35400>90</color>") && Host.drawn("Bomb Trap (6 left)"));
		// The pointer presses the Buy button it is on: the second is the Redeploy's, for 20 coins.
		Host.pressWhenDrawn(screen => screen.Where(c => c.text == "Buy").ElementAtOrDefault(1));
		Host.until(() => Host.drawn("Coins: <color=#d35400>70</color>") && Host.drawn("Redeploy (6 left)") && Host.drawn("Tap to select"));
		// Leaves 70 - 65 = 5 coins, too few for either price, so no Buy button is drawn.
		Armory.changeBankBalance(-65);
		Host.until(() => !Host.drawn("Buy") && Host.drawn("<color=#e74c3c>Not enough money to buy</color>"));
		Host.clickWhenDrawn("summonActionIcon");
		Host.until(() => Host.drawn("Redeploy (6 left)") && !Host.drawn("Tap to select"));
		Host.clickWhenDrawn("help");
		Host.until(() => Host.drawnContaining("<b>Redeploy:</b> Move your dice"));
		Assert.True(Host.drawn("1. select your area to redeploy dice from\n2. select your area to redeploy dice to"));
		Host.clickWhenDrawn("OK");
		Host.until(() => Host.drawn("Tap to switch") && Host.drawn("Redeploy (6 left)"));
		// The 5 coins left after the purchases, and the 6 traps from buying one.
		Assert.Equal(5, Armory.getBankBalance());
		Assert.Equal(6, Armory.getWeaponAmount(WeaponType.Trap));
		Host.noExceptions();
	}

	[Fact]
	public void RedeployMovesDiceUpToTheTargetsCapacity () {
		Host.startMatch(2);
		Player human = Host.human();
		// The source needs a neighbour of smaller capacity, so that a full source can fill the
		// target and still keep dice.
		Area source = Host.controller().map.getAreas().First(a => a.getNeighbours().Any(n => n.capacity < a.capacity));
		Area target = source.getNeighbours().First(n => n.capacity < source.capacity);
		Host.own(source, human, 2);
		Host.own(target, human, 1);
		selectWeapon("attackActionIcon", "summonActionIcon");
		// A second tap on the source, which has room left, only cancels the selection.
		Host.tap(source);
		Host.tap(source);
		Assert.False(source.isSelected);
		Host.noExceptions();
		// Fills the source so it has no room left, and a tap selects it instead of cancelling.
		Host.own(source, human, source.capacity);
		Host.tap(source);
		Assert.Equal("Select target", Host.message());
		Host.tap(target);
		Assert.Equal("Redeployment successful", Host.message());
		Host.settle();
		Assert.Equal(target.capacity, Host.tracker().getAreaPopulation(target));
		// The target held 1 die, so capacity - 1 dice moved. For example, a source of capacity 8
		// and a target of capacity 5 move 4 dice, leaving 4 on the source.
		Assert.Equal(source.capacity - (target.capacity - 1), Host.tracker().getAreaPopulation(source));
		// The weapon panel test showed 6 Redeploys after buying one, so a match starts with 5.
		// Using it leaves 4.
		Assert.Equal(4, Armory.getWeaponAmount(WeaponType.Redeploy));
		Assert.True(Host.drawn("Normal Attack"));
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	[Fact]
	public void KamikazeKillsTwoDiceABombAndLeavesOneOnEachSide () {
		Host.startMatch(2);
		Player human = Host.human();
		// More bombs than the target has dice slots.
		Area source = Host.controller().map.getAreas().First(a => a.getNeighbours().Any(n => n.capacity < a.capacity - 1));
		Area target = source.getNeighbours().First(n => n.capacity < source.capacity - 1);
		Host.own(source, human, source.capacity);
		Host.own(target, computer(), target.capacity);
		selectWeapon("attackActionIcon", "kamikazeActionIcon");
		Host.tap(source);
		Host.tap(target);
		Host.settle();
		Assert.Equal(1, Host.tracker().getAreaPopulation(source));
		// Each source die but one removes two target dice, with at least one die left. For
		// example, a source of 8 against a target of 5 gives 5 - 14, which floors to 1.
		Assert.Equal(Mathf.Max(target.capacity - 2 * (source.capacity - 1), 1), Host.tracker().getAreaPopulation(target));
		// The target keeps its owner, because its last die survives.
		Assert.Equal(computer(), Host.tracker().getAreaOwner(target));
		Assert.Equal(4, Armory.getWeaponAmount(WeaponType.Kamikaze));
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	[Fact]
	public void BombTrapGoesOffWhenItsAreaIsTaken () {
		Host.startMatch(2);
		Player human = Host.human();
		Player ai = computer();
		// Capacity 3 or more for the trap, and a neighbour of capacity 7 or more so that
		// sureAttackOn can attack from it.
		Area trapped = Host.controller().map.getAreas().First(a => a.capacity >= 3 && a.getNeighbours().Any(n => n.capacity >= 7));
		Host.own(trapped, human, 1);
		selectWeapon("attackActionIcon", "bombTrapIcon");
		Host.tap(trapped);
		Assert.Equal("A bomb trap is deployed successfully", Host.message());
		Assert.True(Host.controller().areaControllers[trapped].getHasLandmine());
		// Placing the trap takes one of the 5 the match starts with.
		Assert.Equal(4, Armory.getWeaponAmount(WeaponType.Trap));
		Host.clickWhenDrawn("End Turn");
		Host.until(() => Host.context().currentPlayer.Equals(ai));
		Host.sureAttackOn(trapped, ai);
		Host.until(() => Host.tracker().getAreaOwner(trapped).Equals(ai));
		// After the capture, the new owner keeps a single die on the area and the trap is gone.
		Assert.Equal(1, Host.tracker().getAreaPopulation(trapped));
		Assert.False(Host.controller().areaControllers[trapped].getHasLandmine());
		Host.settle();
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	[Fact]
	public void PauseMenuResumesSetsRestartsAndExitsWithConfirmation () {
		Host.startMatch(2);
		Main firstMain = Host.main();
		Host.clickWhenDrawn("Menu");
		Host.until(() => Host.drawn("- Paused -") && firstMain.uiType == Main.UIType.Pause);
		Host.clickWhenDrawn("Settings");
		Host.clickWhenDrawn("Show player name and population on map");
		Assert.True(GameConfig.getShowStatusInfo());
		Rect slider = EngineHost.DrawnControls.First(c => c.kind == "Slider").rect;
		// Presses at 90% of the slider's width. The speed must then land in the top 15% of the
		// range, which leaves room for the slider's inset.
		Host.press(slider.x + slider.width * 0.9f, slider.y + slider.height / 2);
		Assert.InRange(GameConfig.getCameraSpeed(), CameraControl.MIN_CAMEAR_SPEED + 0.85f * (CameraControl.MAX_CAMEAR_SPEED - CameraControl.MIN_CAMEAR_SPEED), CameraControl.MAX_CAMEAR_SPEED);
		Host.clickWhenDrawn("Back");
		Host.clickWhenDrawn("Resume");
		Host.until(() => firstMain.uiType == Main.UIType.Game && Host.drawn("End Turn"));
		Host.clickWhenDrawn("Menu");
		Host.clickWhenDrawn("Restart");
		Host.until(() => Host.drawn("Are you sure to restart?"));
		Host.clickWhenDrawn("No");
		Host.clickWhenDrawn("Restart");
		Host.clickWhenDrawn("Yes");
		// A restart builds a new scene with a new Main component.
		Host.until(() => EngineHost.LiveObjects().Any(o => o.name == "DicePlanet") && Host.main() != firstMain && Host.drawn("Random Player"));
		Host.click("computer");
		Host.clickWhenDrawn("Menu");
		// The pause menu's own "Menu" button leads to the exit confirmation.
		Host.clickWhenDrawn("Menu");
		// The text is matched exactly, trailing space included.
		Host.until(() => Host.drawn("Are you sure to exit? "));
		Host.clickWhenDrawn("Yes");
		Host.until(() => EngineHost.CurrentScene == "MainUI" && Host.drawn("Select number of players: "));
		Host.noExceptions();
	}

	[Fact]
	public void VictoryPaysCountsTheWinAndAsksForAReviewEveryTenthGame () {
		Host.start("world");
		// Set after start, which makes fresh preferences, and before play begins. Starting this
		// match brings the count to 10, which triggers the review request.
		PlayerPrefs.SetInt("NumGamesPlayed", 9);
		Host.until(() => Host.drawn("Random Player"));
		Host.click("computer");
		Host.until(Host.humanDeciding);
		Player human = Host.human();
		Player ai = computer();
		Area from = Host.controller().map.getAreas().First(a => a.capacity >= 7);
		Area last = from.getNeighbours().First();
		// Every computer area goes neutral, then the computer gets back only `last`, so taking it
		// ends the match.
		foreach (Area area in Host.tracker().getPlayerAreas(ai)) {
			Host.own(area, GameController.NEUTRAL_PLAYER, 1);
		}
		Host.own(last, ai, 1);
		Host.own(from, human, from.capacity);
		Host.settle();
		// Remembers where the log ends, so the ad message is looked for only in output after the
		// winning attack.
		int logStart = Host.log.Length;
		Host.tap(from);
		Host.tap(last);
		Host.until(() => Host.drawn("Victory!"));
		// A few more frames so the coin reward is drawn on the victory screen.
		Host.frames(10);
		Assert.True(Host.drawn("<color=#d35400>+10 Coins</color>"));
		// 100 starting coins plus the 10 won.
		Assert.Equal(110, Armory.getBankBalance());
		Assert.Equal(1, Achievements.getAchievementsGameWinCount(MapName.EARTH, 2));
		Assert.Equal("Corporal", PlayerRankManager.getRankOnMap(MapName.EARTH).name);
		Assert.NotEmpty(Host.field<List<FireworkEffect>>(Host.main(), "fireworks"));
		Assert.Contains("Ad banner shown", Host.log.Substring(logStart));
		Host.click("Victory!");
		Host.until(() => Host.drawn("No, thanks"));
		Host.click("No, thanks");
		Host.until(() => EngineHost.CurrentScene == "MainUI" && Host.drawn("Rank on Earth: Corporal"));
		// Choosing "No, thanks" stores the opt-out in the preferences.
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerOptedOutReview", 0));
		Host.noExceptions();
	}

	[Fact]
	public void DefeatLeadsBackToTheMenu () {
		Host.startMatch(2);
		Player human = Host.human();
		Player ai = computer();
		Host.clickWhenDrawn("End Turn");
		Host.until(() => Host.context().currentPlayer.Equals(ai));
		Area home = Host.controller().map.getAreas().First(a => a.getNeighbours().Any(n => n.capacity >= 7));
		// The human is left with a single area, holding one die, which the computer then takes for
		// sure.
		foreach (Area area in Host.tracker().getPlayerAreas(human)) {
			Host.own(area, GameController.NEUTRAL_PLAYER, 1);
		}
		Host.own(home, human, 1);
		Host.sureAttackOn(home, ai);
		Host.until(() => Host.drawn("You are defeated"));
		Host.click("Exit");
		Host.until(() => EngineHost.CurrentScene == "MainUI" && Host.drawn("Select number of players: "));
		Assert.Equal(0, Achievements.getAchievementsGameWinCount(MapName.EARTH, 2));
		// A lost match pays nothing, so the starting 100 coins stay.
		Assert.Equal(100, Armory.getBankBalance());
		Host.noExceptions();
	}

	/// <summary>Waits for the tutorial message to settle on the screen, then presses its OK.</summary>
	static void ok (string message) {
		Host.until(() => Host.drawnContaining(message));
		Host.clickWhenDrawn("OK");
	}

	/// <summary>Attacks, as the tutorial asks, from an area with at least two dice (added if needed).</summary>
	static void tutorialAttack (Player human, Area spare) {
		GameStateTracker tracker = Host.tracker();
		// Picks a human area of capacity 2 or more that borders a non-human area other than spare,
		// and attacks that area. Spare is the computer's first area, which the scripted attack
		// needs.
		Area from = tracker.getPlayerAreas(human).First(a => a.capacity >= 2 && a.getNeighbours().Any(n => !tracker.getAreaOwner(n).Equals(human) && !n.Equals(spare)));
		// An attack needs two dice, so one is added when the area has only one.
		if (tracker.getAreaPopulation(from) < 2) {
			Host.own(from, human, 2);
			Host.settle();
		}
		Host.tap(from);
		Host.tap(from.getNeighbours().First(n => !tracker.getAreaOwner(n).Equals(human) && !n.Equals(spare)));
	}

	[Fact]
	public void TutorialGuidesThroughAttacksAndTurnsIntoTheNormalGame () {
		Host.start("world");
		TutorialController.IS_TUTORIAL = true;
		ok("Welcome to the tutorial mission");
		Player human = Host.human();
		Player ai = computer();
		// The scripted computer attack starts from its first remaining area, so every computer
		// area starts with dice to attack with; the player leaves the first one be.
		Assert.All(Host.tracker().getPlayerAreas(ai), a => Assert.True(Host.tracker().getAreaPopulation(a) >= 2));
		Area aiFirst = Host.tracker().getPlayerAreas(ai)[0];
		ok("Your goal is simple");
		ok("You control green dice");
		ok("Red is your enemy");
		ok("Grey is neutral");
		ok("A minimap is shown");
		ok("Now, let's attack the red player");
		Host.until(() => Host.drawnContaining("1. Touch the area with your green dice") && Host.humanDeciding());
		Assert.False(Host.drawn("End Turn"));
		tutorialAttack(human, aiFirst);
		ok("You fight with the dice");
		ok("You can attack as many times as you would like");
		Host.until(() => Host.drawnContaining("1. Touch the area with your green dice") && Host.humanDeciding());
		tutorialAttack(human, aiFirst);
		Host.until(() => Host.drawnContaining("Now tap the 'End Turn' button"));
		// Area selection is off at this prompt: an attack's two taps select nothing and start no fight.
		tutorialAttack(human, aiFirst);
		Host.frames(5);
		Assert.False(Host.context().hasLockedAreas() || Host.controller().map.getAreas().Any(a => a.isSelected));
		Host.clickWhenDrawn("End Turn");
		ok("Now you've got your reinforcement");
		ok("Your opponent has decided to end his turn");
		ok("The more areas you connect");
		ok("All your areas have equal chance");
		ok("Now, destroy all your emenies");
		// Waits until the last history event is the normal attack-action state, which means the
		// tutorial has handed over to ordinary play.
		Host.until(() => Host.humanDeciding() && Host.drawn("End Turn") && Host.context().history.getLastEvent().getState() is GetAttackAction);
		Assert.Equal(human, Host.context().currentPlayer);
		Host.clickWhenDrawn("End Turn");
		Host.until(() => Host.context().currentPlayer.Equals(ai));
		Host.controller().consistencyCheck();
		Host.noExceptions();
	}

	/// <summary>The status labels drawn on the map and beside the players, as text.</summary>
	static List<string> statusLabels () {
		// A label ending in ": " and a number is a status label, such as a player's name and a
		// population.
		return EngineHost.DrawnControls.Where(c => c.kind == "Label" && Regex.IsMatch(c.text, @": \d+$")).Select(c => c.text).OrderBy(t => t).ToList();
	}

	/// <summary>What the status labels should be: one on each area facing the camera, one a player.</summary>
	static List<string> expectedStatusLabels () {
		GameStateTracker tracker = Host.tracker();
		// Areas hidden behind the planet get no label. Each player's label shows its largest
		// connected group.
		return Host.controller().areaControllers.Values.Where(ac => !ac.isBlockedByPlanet())
			.Select(ac => tracker.getAreaOwner(ac.area).getDisplayName() + ": " + tracker.getAreaPopulation(ac.area))
			.Concat(Host.controller().playerOrder.Select(p => p.getDisplayName() + ": " + tracker.getMaxNumConnectedAreas(p)))
			.OrderBy(t => t).ToList();
	}

	[Fact]
	public void DragTurnsTheCameraScrollZoomsTheMinimapCursorAndAreaLabelsFollow () {
		Host.startMatch(2);
		GameConfig.setShowStatusInfo(true);
		Host.frames(1);
		Assert.Equal(expectedStatusLabels(), statusLabels());
		HammerProjectionMiniMap miniMap = Host.field<HammerProjectionMiniMap>(Host.main(), "miniMap");
		Pixel cursorBefore = miniMap.getCameraPos();
		Vector3 cameraBefore = Camera.main.transform.position;
		HashSet<Area> facingBefore = Host.controller().areaControllers.Values.Where(ac => !ac.isBlockedByPlanet()).Select(ac => ac.area).ToHashSet();
		// Eleven frames with the button held, from x 300 to 600 in steps of 30 pixels, make a
		// horizontal drag.
		for (int i = 0; i <= 10; i++) {
			EngineHost.SetMouse(new Vector2(300 + 30 * i, 270), true);
			Host.frames(1);
		}
		EngineHost.SetMouse(new Vector2(600, 270), false);
		Host.frames(2);
		Vector3 camera = Camera.main.transform.position;
		// A dot product below 0.95 means the camera turned more than about 18 degrees around the
		// planet.
		Assert.True(Vector3.Dot(cameraBefore.normalized, camera.normalized) < 0.95f);
		// The distance to the planet is kept to 3 decimal places, so the drag turns the camera
		// without zooming.
		Assert.Equal(cameraBefore.magnitude, camera.magnitude, 3);
		// A drag selects no area, even though the press started on the planet.
		Assert.DoesNotContain(Host.controller().map.getAreas(), a => a.isSelected);
		Pixel cursor = miniMap.getCameraPos();
		Assert.NotEqual(cursorBefore, cursor);
		// The top edge of the cursor square, 60 texels wide, is drawn in black on the minimap.
		Assert.Equal(Color.black, miniMap.getTexture().GetPixel(cursor.x, cursor.y - 30));
		Assert.NotEqual(facingBefore, Host.controller().areaControllers.Values.Where(ac => !ac.isBlockedByPlanet()).Select(ac => ac.area).ToHashSet());
		Assert.Equal(expectedStatusLabels(), statusLabels());
		// The cursor's centre texel lies on the area in the middle of the screen, near a pole, on
		// the equator and by longitude 0/360.
		Dictionary<Area, List<Pixel>> projected = Host.field<Dictionary<Area, List<Pixel>>>(miniMap, "hammerProjectionAreaPixels");
		foreach (Vector3 direction in new[] { new Vector3(0.1f, 0, 1), new Vector3(-1, 0.3f, 0), new Vector3(1, -0.02f, -0.1f) }) {
			Vector3 tile = Host.controller().map.getAreas().SelectMany(a => a.geoOrderedTiles).Select(t => t.getCenter()).OrderByDescending(c => Vector3.Dot(c.normalized, direction.normalized)).First();
			// Moves the camera over the chosen tile at its current distance and faces the planet,
			// as tap does.
			Camera.main.transform.position = tile.normalized * camera.magnitude;
			Camera.main.transform.LookAt(Host.planet().transform, -Vector3.forward);
			Host.frames(1);
			Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)), out RaycastHit hit));
			// The hit object's name is "area" plus the id, so Substring(4) gives the id.
			Assert.Contains(miniMap.getCameraPos(), projected[Host.controller().map.getAreaById(int.Parse(hit.transform.gameObject.name.Substring(4)))]);
		}
		// A positive scroll moves the camera closer to the planet.
		EngineHost.SetScroll(0.2f);
		Host.frames(1);
		Assert.True(Camera.main.transform.position.magnitude < camera.magnitude);
		Host.noExceptions();
	}
}
