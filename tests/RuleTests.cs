/*
 * Checks game rules and their refusals on the game's own classes, either on small boards built
 * here by the area, board and roll helpers or on a live two-player match started through Host.
 * xUnit's Assert.Throws<Exception> passes only when exactly System.Exception is thrown, so every
 * refusal asserted here also fixes that type. Some tests write PlayerPrefs keys directly to reach
 * stored states that menu use would not produce, or flip static flags such as Armory.isLocked and
 * TutorialController.IS_TUTORIAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WarOfDice;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on, through the game's own classes.</summary>
public class RuleTests {
	/// <summary>
	/// Shared owners for boards built with the board helper; ids 1 and 2 keep them apart.
	/// </summary>
	static readonly Player red = new Player(1, Color.red, Color.white, "Red");
	static readonly Player blue = new Player(2, Color.blue, Color.white, "Blue");

	static Area area (int id, int capacity) {
		Area area = new Area(id);
		area.capacity = capacity;
		return area;
	}

	/// <summary>
	/// Builds a tracker from area, owner and dice triples; ToDictionary throws if an area is listed
	/// twice.
	/// </summary>
	static GameStateTracker board (params (Area area, Player owner, int dice)[] areas) {
		return new GameStateTracker(areas.ToDictionary(a => a.area, a => a.owner), areas.ToDictionary(a => a.area, a => a.dice));
	}

	/// <summary>
	/// Each face gets its own new Dice as key, so equal faces such as two sixes stay separate
	/// entries.
	/// </summary>
	static Dictionary<Dice, int> roll (params int[] faces) {
		return faces.ToDictionary(f => new Dice(null), f => f);
	}

	[Fact]
	public void TieGoesToTheDefenderWinnerMovesAllButOneLoserKeepsHalf () {
		// 6+6 makes 12 against 6+5+1 also 12, and a tie goes to the defender; adding a 1 makes 13
		// and the attacker wins.
		StateContext fight = new StateContext { attackerResult = roll(6, 6), defenderResult = roll(6, 5, 1) };
		Assert.False(fight.attackerWins());
		fight.attackerResult = roll(6, 6, 1);
		Assert.True(fight.attackerWins());

		Area from = area(1, 8), small = area(2, 5), wide = area(3, 8);
		from.addNeighbour(small);
		from.addNeighbour(wide);
		GameStateTracker tracker = board((from, red, 8), (small, blue, 3), (wide, blue, 8));
		// All but one of the 8 dice, 7, try to move, but small holds only 5, so small gets 5 and
		// the source keeps the other 3.
		tracker.attackerWins(from, small, red);
		Assert.Equal((red, 5, 3), (tracker.getAreaOwner(small), tracker.getAreaPopulation(small), tracker.getAreaPopulation(from)));
		tracker.setPopulation(from, red, 4);
		// With 4 on the source, 3 move into wide, which has room, and 1 stays.
		tracker.attackerWins(from, wide, red);
		Assert.Equal((red, 3, 1), (tracker.getAreaOwner(wide), tracker.getAreaPopulation(wide), tracker.getAreaPopulation(from)));

		// Survivors are half the attackers rounded down: 5 gives 2 and 7 gives 3.
		Assert.Equal(new[] { 1, 1, 2, 2, 3, 4 }, new[] { 2, 3, 4, 5, 7, 8 }.Select(AreaController.numSurvivingAttackersIfDefeated));
		tracker.defenderWins(small, AreaController.numSurvivingAttackersIfDefeated(5));
		Assert.Equal((red, 2), (tracker.getAreaOwner(small), tracker.getAreaPopulation(small)));
		// Six dice would exceed small's capacity of 5.
		Assert.Throws<Exception>(() => tracker.setPopulation(small, red, 6));
	}

	[Fact]
	public void AttacksFromOneDieOntoOwnOrLockedAreasAreRefused () {
		Host.startMatch(2);
		Player human = Host.human();
		GameStateTracker tracker = Host.tracker();
		KeyValuePair<Area, Area> pair = Host.attackPair(human);
		Area from = pair.Key, target = pair.Value;
		Player defender = tracker.getAreaOwner(target);
		// The unchanged pair is a legal attack, so this must not throw.
		new AttackAction(from, target, human, defender).validate(tracker);
		Host.own(target, human, 1);
		// Once the human owns the target, the attack is refused whichever player is named as
		// defender.
		Assert.Throws<Exception>(() => new AttackAction(from, target, human, human).validate(tracker));
		Assert.Throws<Exception>(() => new AttackAction(from, target, human, defender).validate(tracker));
		Host.own(target, defender, 1);
		Host.own(from, human, 1);
		Assert.Throws<Exception>(() => new AttackAction(from, target, human, defender).validate(tracker));
		// Tapping a one-die area reports the refusal as a message rather than an exception.
		Host.tap(from);
		Assert.Equal("Selected area has insufficient population", Host.message());

		StateContext context = Host.context();
		context.attacker = Host.controller().areaControllers[from];
		context.defender = Host.controller().areaControllers[target];
		Assert.Throws<Exception>(() => context.validateAndLockConflictAreas());
		Host.own(from, human, 2);
		target.isLocked = true;
		Assert.Throws<Exception>(() => context.validateAndLockConflictAreas());
		// A refused lock must not leave the attacker locked by halfway work.
		Assert.False(from.isLocked);
		target.isLocked = false;
		from.isLocked = true;
		Assert.Throws<Exception>(() => context.validateAndLockConflictAreas());
		from.isLocked = false;
		context.validateAndLockConflictAreas();
		Assert.True(from.isLocked && target.isLocked);
		// Unlocks both areas so the live match is not left with locked areas.
		context.unlockConflictAreas();
	}

	[Fact]
	public void ReinforcementIsTheLargestGroupAndStopsAtCapacity () {
		// Five areas in a chain a-b-c-d-e, each holding up to 4.
		Area a = area(1, 4), b = area(2, 4), c = area(3, 4), d = area(4, 4), e = area(5, 4);
		a.addNeighbour(b);
		b.addNeighbour(c);
		c.addNeighbour(d);
		d.addNeighbour(e);
		GameStateTracker tracker = board((a, red, 1), (b, red, 1), (c, blue, 1), (d, red, 1), (e, red, 1));
		// Blue's c splits red into a-b and d-e, so the largest group is 2; once c turns red the
		// chain joins into 5.
		Assert.Equal(2, tracker.getMaxNumConnectedAreas(red));
		tracker.setPopulation(c, red, 1);
		Assert.Equal(5, tracker.getMaxNumConnectedAreas(red));

		Host.startMatch(2);
		Player ai = Host.controller().playerOrder.First(p => !p.isHuman);
		GameStateTracker live = Host.tracker();
		int connected = live.getMaxNumConnectedAreas(ai);
		int room = live.getPlayerAreas(ai).Sum(x => x.capacity - live.getAreaPopulation(x));
		Dictionary<AreaController, int> plan = ai.reinforcementAI.generateWeightedRandomReinforcementPlan();
		// The plan adds as many dice as the largest group allows, but no more than the free room
		// across all the player's areas.
		Assert.Equal(Mathf.Min(connected, room), plan.Values.Sum());
		Assert.All(plan, p => Assert.True(p.Key.getDiceCount() + p.Value <= p.Key.area.capacity));
		List<Area> aiAreas = live.getPlayerAreas(ai);
		foreach (Area x in aiAreas) {
			Host.own(x, ai, x.capacity);
		}
		// Filling every AI area and then freeing one slot leaves room for exactly one die, which
		// must go to that area.
		Host.own(aiAreas[0], ai, aiAreas[0].capacity - 1);
		plan = ai.reinforcementAI.generateWeightedRandomReinforcementPlan();
		Assert.Equal(1, plan.Values.Sum());
		Assert.Equal(1, plan[Host.controller().areaControllers[aiAreas[0]]]);
	}

	[Fact]
	public void RedeployingADieIsRefusedIntoAFullAreaFromALastDieOrToAnEnemy () {
		Host.startMatch(2);
		Player human = Host.human();
		Area source = Host.controller().map.getAreas().First(a => a.capacity >= 2);
		Area target = source.getNeighbours().First(n => n.capacity >= 2);
		AreaController from = Host.controller().areaControllers[source];
		AreaController to = Host.controller().areaControllers[target];
		Host.own(source, human, 2);
		Host.own(target, human, target.capacity);
		// A full target refuses the die.
		Assert.Throws<Exception>(() => from.redeployOneDice(to, false));
		Host.own(target, human, target.capacity - 1);
		// With room for one, the die moves: the source drops from 2 to 1 and the target reaches
		// capacity.
		from.redeployOneDice(to, false);
		Assert.Equal((1, target.capacity), (from.getDiceCount(), to.getDiceCount()));
		Host.own(target, human, 1);
		// The source now has its last die, which may not be moved.
		Assert.Throws<Exception>(() => from.redeployOneDice(to, false));
		Host.own(source, human, 2);
		Host.own(target, Host.controller().playerOrder.First(p => !p.isHuman), 1);
		Assert.Throws<Exception>(() => from.redeployOneDice(to, false));
		// A refused move onto an enemy area changes neither count.
		Assert.Equal((2, 1), (from.getDiceCount(), to.getDiceCount()));
		Host.controller().consistencyCheck();
	}

	[Fact]
	public void CameraSpeedIsClampedAndGameSpeedCycles () {
		Host.start("MainUI");
		// The first read without a stored speed is the minimum.
		Assert.Equal(CameraControl.MIN_CAMEAR_SPEED, GameConfig.getCameraSpeed());
		GameConfig.setCameraSpeed(9f);
		Assert.Equal(CameraControl.MAX_CAMEAR_SPEED, GameConfig.getCameraSpeed());
		GameConfig.setCameraSpeed(0.3f);
		Assert.Equal(0.3f, GameConfig.getCameraSpeed());
		PlayerPrefs.SetFloat("CameraSpeed", 0.01f);
		// A value stored below the range is clamped on reading too, not only when set.
		Assert.Equal(CameraControl.MIN_CAMEAR_SPEED, GameConfig.getCameraSpeed());

		List<GameSpeed> speeds = new List<GameSpeed> { GameConfig.getGameSpeed() };
		for (int i = 0; i < 3; i++) {
			GameConfig.useNextGameSpeedOption();
			speeds.Add(GameConfig.getGameSpeed());
		}
		// Three steps cycle Normal, Fast, Faster and back to Normal.
		Assert.Equal(new[] { GameSpeed.Normal, GameSpeed.Fast, GameSpeed.Faster, GameSpeed.Normal }, speeds);
		PlayerPrefs.SetString("GameSpeed", "Warp");
		// An unknown stored name reads as Normal.
		Assert.Equal(GameSpeed.Normal, GameConfig.getGameSpeed());
		GameConfig.useNextGameSpeedOption();
		TutorialController.IS_TUTORIAL = true;
		// The tutorial reads as Normal while Fast stays stored and returns once the tutorial flag
		// is cleared.
		Assert.Equal(GameSpeed.Normal, GameConfig.getGameSpeed());
		TutorialController.IS_TUTORIAL = false;
		Assert.Equal(GameSpeed.Fast, GameConfig.getGameSpeed());
	}

	[Fact]
	public void ADieLobbedUpFallsBackOntoItsEndBeforeItSnapsThere () {
		Host.start("MainUI");
		GameObject die = new GameObject("die");
		die.transform.position = new Vector3(0, 0, 10);
		// Thrown up at 2 against 4, it rises 0.5 in 0.5 s and takes as long to fall back.
		GameObjectLobMovement lob = new GameObjectLobMovement(die, 2, 4, die.transform.position);
		lob.startMovement();
		float height = 0;
		while (!lob.ended) {
			// Distance from the origin less the start distance of 10; only the height before the
			// last step is kept.
			height = die.transform.position.magnitude - 10;
			Host.frames(1);
			lob.update();
		}
		// The last height before the movement ends is already within 0.1 of the end, so the snap
		// moves the die only a little.
		Assert.InRange(height, 0, 0.1f);
	}

	[Fact]
	public void ArmoryAwardsVictoriesAndRefusesPurchasesWithoutCoinsOrRoom () {
		Host.start("MainUI");
		Assert.Equal(new[] { 60, 30, 20, 10 }, new[] { Armory.getVictoryAward(MapName.MARS, 4), Armory.getVictoryAward(MapName.SATURN, 2),
			Armory.getVictoryAward(MapName.PLUTO, 3), Armory.getVictoryAward(MapName.EARTH, 1) });
		Armory.buyWeapon(WeaponType.Kamikaze);
		// The purchase costs 25 and adds one Kamikaze to the five held.
		Assert.Equal((75, 6), (Armory.getBankBalance(), Armory.getWeaponAmount(WeaponType.Kamikaze)));
		Armory.changeBankBalance(-1000);
		// A change that would take the balance below zero is ignored; the later -70 leaves 5 and
		// is allowed.
		Assert.Equal(75, Armory.getBankBalance());
		Armory.changeBankBalance(-70);
		Assert.Throws<Exception>(() => Armory.buyWeapon(WeaponType.Trap));
		// A refused purchase leaves both the balance and the stock unchanged.
		Assert.Equal((5, 5), (Armory.getBankBalance(), Armory.getWeaponAmount(WeaponType.Trap)));
		Armory.changeBankBalance(95);
		PlayerPrefs.SetInt("WeaponAmount_Redeploy", Armory.MAX_WEAPON_CAPACITY);
		// At MAX_WEAPON_CAPACITY no more can be bought, and the balance stays at 100.
		Assert.Throws<Exception>(() => Armory.buyWeapon(WeaponType.Redeploy));
		Assert.Equal(100, Armory.getBankBalance());

		Armory.useWeapon(WeaponType.Attack);
		// While Armory.isLocked is set, Attack can still be used but Trap is refused.
		Assert.Throws<Exception>(() => Armory.useWeapon(WeaponType.Trap));
		Armory.isLocked = false;
		Armory.useWeapon(WeaponType.Trap);
		Assert.Equal(4, Armory.getWeaponAmount(WeaponType.Trap));
		PlayerPrefs.SetInt("WeaponAmount_Trap", 0);
		// With none in stock, use is refused; Attack still works.
		Assert.Throws<Exception>(() => Armory.useWeapon(WeaponType.Trap));
		Armory.useWeapon(WeaponType.Attack);
	}

	[Fact]
	public void RanksAndMapUnlocksFollowWinCounts () {
		Host.start("MainUI");
		PlayerRank rank = PlayerRankManager.getRankOnMap(MapName.EARTH);
		Assert.Equal(("Private", 2), (rank.name, rank.maxNumPlayers));
		Assert.False(PlayerRankManager.isMapUnlocked(MapName.MOON));
		// A locked map has no rank; asking for one throws.
		Assert.Throws<Exception>(() => PlayerRankManager.getRankOnMap(MapName.MOON));
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 2);
		rank = PlayerRankManager.getRankOnMap(MapName.EARTH);
		Assert.Equal(("Corporal", 3), (rank.name, rank.maxNumPlayers));
		// Wins saved by the older version, without the map in the key, count on Earth.
		PlayerPrefs.SetInt("GameWinCount3", 1);
		PlayerRankManager.update();
		// One stored win under the key without a map name counts toward Earth's rank.
		Assert.Equal("Sergeant", PlayerRankManager.getRankOnMap(MapName.EARTH).name);
		// The next win takes the older count in once.
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 3);
		// The stored older win and this new one add up to 2.
		Assert.Equal(2, Achievements.getAchievementsGameWinCount(MapName.EARTH, 3));
		Achievements.updateAchievementsGameWinCount(MapName.EARTH, 8);
		rank = PlayerRankManager.getRankOnMap(MapName.EARTH);
		Assert.Equal(("General", 8), (rank.name, rank.maxNumPlayers));
		Assert.Equal("Private", PlayerRankManager.getRankOnMap(MapName.MOON).name);
		Assert.False(PlayerRankManager.isMapUnlocked(MapName.MARS));
		// Earth's total is one two-player win, two three-player wins and one eight-player win,
		// which makes 4.
		Assert.Equal(4, Achievements.getAchievementGameWinTotalCount(MapName.EARTH));
	}

	/// <summary>A 3 by 3 grid of square tiles with shared corners, counter-clockwise as the planet's tiles.</summary>
	static Polygon[,] grid () {
		Vertex[,] corners = new Vertex[4, 4];
		for (int r = 0; r < 4; r++) {
			for (int c = 0; c < 4; c++) {
				// Corner ids run row by row, 0 to 15, and sit on the plane z = 3.
				corners[r, c] = new Vertex(r * 4 + c, new Vector3(c, r, 3));
			}
		}
		Polygon[,] tiles = new Polygon[3, 3];
		for (int r = 0; r < 3; r++) {
			for (int c = 0; c < 3; c++) {
				tiles[r, c] = new Polygon(r * 3 + c, new List<Vertex> { corners[r, c], corners[r, c + 1], corners[r + 1, c + 1], corners[r + 1, c] });
				// Only tiles that share an edge become neighbours, in both directions; diagonal
				// tiles do not.
				if (r > 0) {
					tiles[r, c].addNeighbour(tiles[r - 1, c]);
					tiles[r - 1, c].addNeighbour(tiles[r, c]);
				}
				if (c > 0) {
					tiles[r, c].addNeighbour(tiles[r, c - 1]);
					tiles[r, c - 1].addNeighbour(tiles[r, c]);
				}
			}
		}
		return tiles;
	}

	/// <summary>The first area takes the listed tiles, the second the rest.</summary>
	static Area[] split (params (int r, int c)[] cells) {
		Polygon[,] tiles = grid();
		Area inner = new Area(1), outer = new Area(2);
		foreach (Polygon tile in tiles) {
			(cells.Contains((tile.getId() / 3, tile.getId() % 3)) ? inner : outer).addTile(tile);
		}
		// Borders are computed only after every tile is placed, since each depends on which area
		// owns the tiles next to it.
		inner.updateAreaBorder();
		outer.updateAreaBorder();
		return new[] { inner, outer };
	}

	[Fact]
	public void AnAreaBorderMustBeOneLoop () {
		Area middle = split((1, 1))[0];
		middle.calculateBorderLoop();
		// A lone middle tile is bordered by its 4 edges, all shared with the outer area, its only
		// neighbour.
		Assert.Equal(4, middle.getBorderEdgeLoop().Count);
		Assert.Equal(split((1, 1))[1].getId(), middle.getNeighbours().Single().getId());
		Area detached = split((0, 0), (2, 2))[0];
		// Opposite corners do not touch, so the inner area has two separate borders and no single
		// loop.
		Assert.Throws<Exception>(() => detached.calculateBorderLoop());
	}

	[Fact]
	public void LoadingBarRefusesSubtasksOutOfOrder () {
		LoadingBar bar = new LoadingBar("Loading", 100, 10, 0, Color.blue, Color.grey);
		bar.addSubTask("tiles", 10);
		bar.addSubTask("map", 20);
		bar.addSubTask("players", 30);
		// After reset no new subtasks may be added; the three listed must then run in order.
		bar.reset();
		Assert.Throws<Exception>(() => bar.addSubTask("map", 5));
		// Map cannot move until tiles is finished, and players cannot skip past map.
		Assert.Throws<Exception>(() => bar.update("map", 0.5f));
		bar.finishTask("tiles");
		Assert.Throws<Exception>(() => bar.update("players", 0.5f));
		Assert.Throws<Exception>(() => bar.update("unknown", 0.5f));
		bar.update("map", 0.5f);
		// Progress may not go back, from 0.5 to 0.2, or pass 1, and a finished subtask takes no
		// further updates.
		Assert.Throws<Exception>(() => bar.update("map", 0.2f));
		Assert.Throws<Exception>(() => bar.update("map", 1.5f));
		Assert.Throws<Exception>(() => bar.update("tiles", 1f));
		bar.finishTask("map");
		bar.finishTask("players");
	}
}
