/*
 * At class load, builds one chain of 40 ranks: eight per map over five maps. Each rank has a
 * promotion criterion of winning a game with a set player count on its map. update walks the chain
 * and records, for each map, whether it is unlocked and its highest reached rank. Achievements
 * calls update after each win.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace WarOfDice{
class PlayerRankManager {
	
	// Ordered by promotion order.
	private static string[] MAPS = new string[]{MapName.EARTH, MapName.MOON, MapName.MARS, MapName.JUPITER, MapName.SATURN};
	
	public static string[] RANK_NAMES = new string[]{"Private", "Corporal", "Sergeant", "Lieutenant","Captain", "Major", "Colonel", "General"};

	public static PlayerRank LOWEST_RANK = null;
	public static Dictionary<string, PlayerRank> LOWEST_RANK_ON_PLANETS = new Dictionary<string, PlayerRank>();
	
	private static int MIN_NUM_WINS_TO_UNLOCK = 1;
	

	static PlayerRankManager(){
				
			List<PlayerRank> RANKS = new List<PlayerRank>();
		
			foreach (string mapName in MAPS){

				int numPlayers = 2;
			foreach (string rankName in RANK_NAMES){
				// The player count rises by one per rank from 2 and is capped at 8, so Colonel and
				// General both use 8.
				if (numPlayers > 8){
					numPlayers = 8;
				}
				
				PlayerRank rank = new PlayerRank(mapName, rankName, 
				numPlayers, new PromotionBasedOnVictoris(mapName, numPlayers, MIN_NUM_WINS_TO_UNLOCK));
				
				if (numPlayers == 2){
					LOWEST_RANK_ON_PLANETS[mapName] = rank;
				}
				
				numPlayers ++;
				
				RANKS.Add(rank);
				
			}
		}
		LOWEST_RANK = RANKS[0];
			
		for (int i = 0 ; i < RANKS.Count - 1; i ++){
			// The links cross maps: one map's General sits just below the next map's Private, so
			// an 8-player win on Earth reaches Moon's Private.
			RANKS[i].setHigherRank(RANKS[i+1]);
		}
		
		
		update();
		
	}
	
	
	

	public static Dictionary<string, bool> MAP_UNLOCKED;
	public static Dictionary<string, PlayerRank> RANK_ON_PLANETS;
	
	public static void update(){
		
		MAP_UNLOCKED = new Dictionary<string, bool>();
		RANK_ON_PLANETS = new Dictionary<string, PlayerRank>();
	
		foreach (string mapName in MAPS){
			MAP_UNLOCKED[mapName] = false;
		}
			
		// A rank is reached when the rank just below meets its criterion; the lowest rank always
		// counts as reached. Later ranks overwrite earlier ones, so only 2-player wins on Earth
		// leave Earth at Corporal.
		for (PlayerRank rank = LOWEST_RANK;rank != null;rank = rank.higherRank) {
			if (rank.hasReachedThisRank()){
				MAP_UNLOCKED[rank.mapName] = true;
				RANK_ON_PLANETS[rank.mapName] = rank;
			}
		}
		
	}

	public static bool isMapUnlocked(string mapName){
		if (! MAP_UNLOCKED.ContainsKey(mapName)) {
			return false;
		}
		return MAP_UNLOCKED[mapName];
	}
	
	public static PlayerRank getRankOnMap(string mapName){
		// An unknown map name counts as locked and also throws.
		if (! isMapUnlocked(mapName)){
			throw new Exception(mapName + " is still locked");
		}
		return RANK_ON_PLANETS[mapName];
	}
}

public class PromotionBasedOnVictoris : PromotionCriteria {
	
	private string mapName;
	private int numPlayers;
	private int numWins;
		
	public PromotionBasedOnVictoris(string mapName, int numPlayers, int numWins){
		this.mapName = mapName;
		this.numPlayers = numPlayers;
		this.numWins = numWins;
	}
	
	public bool canPromoteToNextRank(){
		
		// Reads PlayerPrefs on each call, so the check reflects wins recorded after the chain was
		// built.
		return Achievements.getAchievementsGameWinCount(mapName, numPlayers) >= numWins; 
	}
	
	public override string ToString() {
		return "Win " + numPlayers + "-player game " + (numWins > 1 ? "" + numWins + " times": "once") + " on " + mapName;
	}

}

}
