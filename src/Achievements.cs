using UnityEngine;
using System;
namespace WarOfDice{
class Achievements {

	private static string ACHIEVEMENTS_GAME_WIN_COUNT = "GameWinCount";

	/// <summary>
	/// Key format "GameWinCount.&lt;map&gt;.&lt;players&gt;", e.g. "GameWinCount.Earth.3" with the
	/// map name as stored in MapName.
	/// </summary>
	private static string achievementsGameWinCountKey(string mapName, int numPlayers){
		return ACHIEVEMENTS_GAME_WIN_COUNT + "." + mapName + "." + numPlayers;
	}
	


	public static int getAchievementsGameWinCount(string mapName, int numPlayers){
		int count = PlayerPrefs.GetInt(achievementsGameWinCountKey(mapName, numPlayers), 0);
		// Earth wins also include the older key without map, "GameWinCount<players>", so earlier
		// saves still count.
		if (MapName.EARTH.Equals(mapName)){
			// Backward compatible with previous game version:
			
			count += PlayerPrefs.GetInt(ACHIEVEMENTS_GAME_WIN_COUNT + numPlayers, 0);
		}
		return count;
	}
	
	/// <summary>
	/// Returns fixed win counts per map and player count for testing ranks in the editor; it does
	/// not read saved data.
	/// </summary>
	private static int getAchievementsGameWinCountUnityEditor(string mapName, int numPlayers){
		if (MapName.EARTH.Equals(mapName) && numPlayers <= 7){
			return 1;
		}
		if (MapName.MOON.Equals(mapName) && numPlayers <= 7){
			return 1;
		}
		if (MapName.JUPITER.Equals(mapName) && numPlayers == 2){
			return 1;
		}
		return 0;
		
	}
	
	public static void updateAchievementsGameWinCount(string mapName, int numPlayers){
		
		// The read count already includes the legacy Earth key, so the first write after an
		// upgrade folds that legacy total into the new key and clears the legacy key.
		int count = getAchievementsGameWinCount(mapName, numPlayers);
		
		PlayerPrefs.SetInt(achievementsGameWinCountKey(mapName, numPlayers),
			count + 1);
		if (MapName.EARTH.Equals(mapName)){
			PlayerPrefs.SetInt(ACHIEVEMENTS_GAME_WIN_COUNT + numPlayers, 0);
		}
		
		// Rank and map unlock state are cached, so they must be rebuilt after every recorded win.
		PlayerRankManager.update();
	}
	
	public static int getAchievementGameWinTotalCount(string mapName){
		int totalCount = 0;
		// Sums every supported player count, 2 through 8.
		for (int i = 2; i <= 8; i ++){
			totalCount += getAchievementsGameWinCount(mapName, i);
		}
		return totalCount;
	}
}
}
