/*
 * Reads and writes game settings in PlayerPrefs and repairs bad stored values on read. An unknown
 * map becomes Earth, camera speed is clamped to the CameraControl range, and an unparsable game
 * speed becomes Normal and is written back. Booleans are stored as int 1 or 0, and game speed
 * steps through a fixed three-entry list.
 */
using System;
using UnityEngine;

namespace WarOfDice{
public class GameConfig{
	
	
	public static string getCurrentMap(){
		string map = PlayerPrefs.GetString("CurrentMap", MapName.EARTH);
		
		if (! MapName.NAMES.Contains(map)){
			map = MapName.EARTH;
			setCurrentMap(map);
		}
		
		return map;
	}

	public static void setCurrentMap(string map){
		
		if (! MapName.NAMES.Contains(map)){
			map = MapName.EARTH;
		}
		
		PlayerPrefs.SetString("CurrentMap", map);
	}
	

	/// <summary>
	/// This is the cycle order for useNextGameSpeedOption: Faster (index 2) wraps to (2 + 1) % 3 =
	/// 0, which is Normal.
	/// </summary>
	static GameSpeed[] GAME_SPEED_OPTIONS = new GameSpeed[]{GameSpeed.Normal, GameSpeed.Fast, GameSpeed.Faster};



	
	public static float getCameraSpeed(){
		// The first read stores the default, so later reads find a key.
		if (!PlayerPrefs.HasKey("CameraSpeed")){
			setCameraSpeed(CameraControl.DEFAULT_CAMEAR_SPEED);
		}
		
		float cameraSpeed = PlayerPrefs.GetFloat("CameraSpeed");
		if (cameraSpeed < CameraControl.MIN_CAMEAR_SPEED){
			cameraSpeed = CameraControl.MIN_CAMEAR_SPEED;
		}
		if (cameraSpeed > CameraControl.MAX_CAMEAR_SPEED){
			cameraSpeed = CameraControl.MAX_CAMEAR_SPEED;
		}
		return cameraSpeed;
	}
	
	public static void setCameraSpeed(float newSpeed){
		if (newSpeed < CameraControl.MIN_CAMEAR_SPEED){
			newSpeed = CameraControl.MIN_CAMEAR_SPEED;
		}
		
		if (newSpeed > CameraControl.MAX_CAMEAR_SPEED){
			newSpeed = CameraControl.MAX_CAMEAR_SPEED;
		}
		
		PlayerPrefs.SetFloat("CameraSpeed", newSpeed);
	}
	
	
	
	public static int getNumPlayers(){
		return PlayerPrefs.GetInt("NumPlayers", 2);
	}
	
	/// <summary>
	/// Unlike the other plain setters here, this one calls Save at once.
	/// </summary>
	public static void setNumPlayers(int numPlayers){
		 PlayerPrefs.SetInt("NumPlayers", numPlayers);
		 PlayerPrefs.Save();
	}
	
	
	public static bool getShowStatusInfo(){
		return getBoolean("ShowStatusInfo", false);
	}
	
	
	public static void setShowStatusInfo(bool value){
		setBoolean("ShowStatusInfo", value);
	}
	
	public static GameSpeed getGameSpeed(){
		
		if (TutorialController.IS_TUTORIAL){
			return GameSpeed.Normal;
		}

		
		try {
			return (GameSpeed) Enum.Parse(typeof(GameSpeed), PlayerPrefs.GetString("GameSpeed", "Normal"));
		} catch (Exception){
			// Corrupted save file. Reset to normal speed:
			
			GameSpeed speed = GameSpeed.Normal;
			setGameSpeed(speed);
			return speed;
		}
	}
	
	
	
	private static void setGameSpeed(GameSpeed gameSpeed){
		PlayerPrefs.SetString("GameSpeed", gameSpeed.ToString());
	}
	
	/// <summary>
	/// In a tutorial getGameSpeed reports Normal, so this always stores Fast. A parsed speed
	/// missing from the list gives index -1, which is reset to 0, so that case also stores Fast.
	/// </summary>
	public static void useNextGameSpeedOption(){
	
		int currentIdx = Array.IndexOf(GAME_SPEED_OPTIONS, getGameSpeed());
		if (currentIdx < 0){
			// Corrupted data
			currentIdx = 0;
		}

		Debug.Log("currentIdx:" + currentIdx);
		int newIndex = (currentIdx + 1) % GAME_SPEED_OPTIONS.Length;

		Debug.Log("newIndex:" + newIndex);

		setGameSpeed(GAME_SPEED_OPTIONS[newIndex]);
	}
	
	
	/// <summary>
	/// Any stored int other than 1 reads as false.
	/// </summary>
	private static bool getBoolean(string key, bool defaultValue){
		if (PlayerPrefs.HasKey(key)){
			return PlayerPrefs.GetInt(key) == 1;
		}
		return defaultValue;
	}
		
	private static void setBoolean(string key, bool value){
		
		// Writes and calls Save only when the key is missing or the value changes, so setting the
		// same value again does no disk write.
		if ( (! PlayerPrefs.HasKey(key)) || (getBoolean(key, value) != value)){
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			Debug.Log("PlayerPrefs.Save(" + key + ", " + value + ")");
			PlayerPrefs.Save();
		}
	
	}

}
}
