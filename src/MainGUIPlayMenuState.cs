/*
 * Game setup screen. The left column picks a map with previous/next arrows and shows the player's
 * rank there or what unlocks it. The right column picks a player count from 2 to 8 as toggles, and
 * the bottom row offers Back and, only for an unlocked map, Play. The map choice and player count
 * are held by Maps and GameConfig rather than this state. Changing map clamps the stored count to
 * the rank's maxNumPlayers, and counts above it are drawn locked.
 */
using System;
using UnityEngine;

namespace WarOfDice
{
	public class MainGUIPlayMenuState : GUIState
	{
		public MainGUIPlayMenuState (GUISkin guiSkin) : base(170, 650, 350, NAME, guiSkin, Main.UIType.Pause)
		{
			previousMapBtnTexture = (Texture2D)Resources.Load("left-arrow");
			nextMapBtnTexture = (Texture2D)Resources.Load("right-arrow");
			lockedTexture = Resources.Load("lock") as Texture2D;
		}
		
		public static string NAME = "PlayMenu";
		public static string PLAY = "play";
		
		public static string ARMORY = "armory";
		
		private Texture2D previousMapBtnTexture;
		private Texture2D nextMapBtnTexture;
		private Texture2D lockedTexture;
		
		public override string drawGUI ()
		{
			string result = null;
			
			GUILayout.BeginVertical();
			
			GUILayout.BeginHorizontal();
			
			drawChooseMapUI();
			
			GUILayout.Space(50);	
					
			drawChoosePlayerUI();
			
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
							
			GUILayout.BeginHorizontal();
			
			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("Back", GUILayout.Width(200), GUILayout.Height(80)))
			{
				result = GUIState.BACK;
			}
			
			// Play is offered only for an unlocked map. Choosing it clears the tutorial flag, so a
			// game started here is not run as the tutorial.
			if (PlayerRankManager.isMapUnlocked(Maps.getCurrentMap()))
			{
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Play", GUILayout.Width(200), GUILayout.Height(80)))
				{
					TutorialController.IS_TUTORIAL = false;
					result = PLAY;
				}
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			
			return result;
		}
		
		private void drawChooseMapUI()
		{
			GUILayout.BeginVertical();
			
			// draw map selection
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 20;			
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.wordWrap = true;
			
			string currentMap = Maps.getCurrentMap();
			
			GUILayout.Label("Map: " + currentMap, labelStyle);
			
			if (PlayerRankManager.isMapUnlocked(currentMap))
			{
				PlayerRank currentRank = PlayerRankManager.getRankOnMap(currentMap);
				GUILayout.Label("Rank on " + currentMap + ": " + currentRank.name, labelStyle);
				
				PlayerRank nextRank = currentRank.higherRank;
				// The next rank is shown only when it belongs to the same map, since higherRank
				// may carry a different mapName.
				if (nextRank != null && nextRank.mapName.Equals(currentMap))
				{
					GUILayout.Label("Next rank: " + nextRank.name, labelStyle);
				}
			}
			else
			{
				// The unlock hint names the last entry of RANK_NAMES and the map owning the rank
				// just below this map's lowest rank.
				GUILayout.Label("Reach rank " + PlayerRankManager.RANK_NAMES[PlayerRankManager.RANK_NAMES.Length - 1] + " on " + PlayerRankManager.LOWEST_RANK_ON_PLANETS[Maps.getCurrentMap()].lowerRank.mapName + " to unlock", labelStyle);		
			}
			
			GUILayout.FlexibleSpace();
			
			int mapBtnSize = 60;			
			
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();			
			// previous map button
			if (GUILayout.Button(previousMapBtnTexture, GUILayout.Width(mapBtnSize), GUILayout.Height(mapBtnSize)))
			{
				Maps.previousMap();
				// Runs right after the map changes, so the stored count never exceeds what the new
				// map's rank allows.
				validateNumPlayerOnChangeMap();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
			int iconWidth = 160;			
			GUILayout.Label(Maps.getCurrentMapIcon(), GUILayout.Width(iconWidth), GUILayout.Height(iconWidth));
			
			if (!PlayerRankManager.isMapUnlocked(Maps.getCurrentMap()))
			{
				// Drawn over the rect of the icon just laid out, so the lock overlays the map
				// icon.
				GUI.Label(GUILayoutUtility.GetLastRect(), lockedTexture);
			}
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			// next map button
			if (GUILayout.Button(nextMapBtnTexture, GUILayout.Width(mapBtnSize), GUILayout.Height(mapBtnSize)))
			{
				Maps.nextMap();
				validateNumPlayerOnChangeMap();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();			
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
		
		private void validateNumPlayerOnChangeMap()
		{
			// Locked maps leave the count unchanged. Otherwise, for example, a rank max of 4 with
			// 6 stored lowers the count to 4.
			if (!PlayerRankManager.isMapUnlocked(Maps.getCurrentMap()))
			{
				return;
			}			
			
			// number of players cannot exceed max no players of the local map
			int localMapMaxPlayerCount = PlayerRankManager.getRankOnMap(Maps.getCurrentMap()).maxNumPlayers;
			if (localMapMaxPlayerCount < GameConfig.getNumPlayers())
			{
				GameConfig.setNumPlayers(localMapMaxPlayerCount);
			}
		}
		
		private void drawChoosePlayerUI()
		{
			GUILayout.BeginVertical();
			
			// draw player count selection
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 20;			
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.wordWrap = true;
			GUILayout.Label("Select number of players: ", labelStyle);
			
			GUILayout.Space(10);
			
			int minPlayer = 2;
			int maxPlayer = 8;
			int buttonHeight = 60;
			
			GUIStyle buttonStyle = new GUIStyle(guiSkin.toggle);
			buttonStyle.fontSize = 20;			
			buttonStyle.alignment = TextAnchor.MiddleCenter;
			buttonStyle.wordWrap = true;
			buttonStyle.padding.left = 0;
			
			int elementsPerRow = 4;
			int numPlayers = minPlayer;
	
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			
			string currentMap = Maps.getCurrentMap();
			bool playerCountLocked = !PlayerRankManager.isMapUnlocked(currentMap);
			
			// Once one count is over the rank limit, all higher counts stay locked too, because
			// playerCountLocked is never cleared.
			while(numPlayers <= maxPlayer)
			{
				if (!PlayerRankManager.isMapUnlocked(currentMap) || numPlayers > PlayerRankManager.getRankOnMap(currentMap).maxNumPlayers)
				{
					playerCountLocked = true;
				}
				if (playerCountLocked)
				{			
					// draw toggle but we still need something to draw locked map					
					GUILayout.Toggle(false, "" + numPlayers, buttonStyle, GUILayout.Width(buttonHeight), GUILayout.Height(buttonHeight));
					// The lock icon is half the button size: 30 px for a 60 px toggle, offset 37.5
					// px right and 30 px down, which puts it in the toggle's lower-right area.
					float lockIconWidth = buttonHeight / 2f;
					Rect toggleRect = GUILayoutUtility.GetLastRect();			
					toggleRect.x += lockIconWidth * 1.25f;
					toggleRect.y += lockIconWidth;
					toggleRect.width = lockIconWidth;
					toggleRect.height = lockIconWidth;
					GUI.DrawTexture(toggleRect, lockedTexture);
				}
				else
				{
					// Toggle returns its current value, so the selected count is rewritten each
					// frame, and clicking another count makes that one selected.
					if (GUILayout.Toggle(numPlayers == GameConfig.getNumPlayers(), "" + numPlayers, buttonStyle, GUILayout.Width(buttonHeight), GUILayout.Height(buttonHeight)))
					{					
						GameConfig.setNumPlayers(numPlayers);
					}
				}
				GUILayout.Space(5);
				// Breaks the row after every fourth toggle: counts 2 to 5 fill the first row and 6
				// to 8 the second.
				if ((numPlayers - minPlayer) % elementsPerRow == elementsPerRow - 1)
				{
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();					
				}
				numPlayers++;
			}
			
			GUILayout.EndHorizontal();	
			GUILayout.EndVertical();
			
			// The hint appears only when the map itself is unlocked but some count was locked by
			// rank. The promotion line appears only while a higher rank exists.
			if (playerCountLocked && PlayerRankManager.isMapUnlocked(Maps.getCurrentMap()))
			{
				// draw notification about how to promote ranks if map is locked due to poor ranking
				labelStyle.fontSize = 16;	
				labelStyle.alignment = TextAnchor.UpperLeft;
				GUILayout.Space(10);
				GUILayout.Label("Max number of players is determined by your rank.", labelStyle);
				
				PlayerRank currentRank = PlayerRankManager.getRankOnMap(Maps.getCurrentMap());
				if (currentRank.higherRank != null)
				{
					GUILayout.Label("Promotion requirement: " + currentRank.promotionCriteria.ToString(), labelStyle);
				}
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
	}

}
