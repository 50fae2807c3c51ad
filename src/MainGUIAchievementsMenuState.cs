/*
 * Lists, for each unlocked map in MapName.NAMES, the wins recorded by Achievements for games of 2
 * to 8 players. The list sits in a vertically scrollable box, with a Back button that returns
 * RETURN.
 */
using UnityEngine;

namespace WarOfDice
{
	class MainGUIAchievementsMenuState : GUIState
	{
		public MainGUIAchievementsMenuState (GUISkin guiSkin) : base(180, 600, 330, NAME, guiSkin, Main.UIType.Pause)
		{
			this.scrollPositionTracker = new ScrollPositionTracker();
		}

		public static string NAME = "StatsMenu";
		
		private ScrollPositionTracker scrollPositionTracker;
		
		public static string RETURN = "return";

		public override string drawGUI ()
		{
			string result = null;
			
			// A fresh copy of the skin's label style each frame, so the size and alignment changes
			// below do not alter the shared skin.
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.richText = true;
			labelStyle.padding.right = 20;
			labelStyle.padding.left = 25;
			
			GUILayout.BeginVertical(guiSkin.box);
			
			labelStyle.fontSize = 35;
			labelStyle.alignment = TextAnchor.MiddleCenter;
			GUILayout.Label("Achievements", labelStyle);
			
			scrollPositionTracker.updateY();
			// The tracker's position is passed into BeginScrollView and stored back from it, so
			// the scroll offset persists between frames.
			scrollPositionTracker.scrollPosition = GUILayout.BeginScrollView(scrollPositionTracker.scrollPosition);
			
			// get stats
			// play wins
			labelStyle.alignment = TextAnchor.MiddleLeft;
			foreach(string mapName in MapName.NAMES)
			{
				if (!PlayerRankManager.isMapUnlocked(mapName))
				{
					continue;
				}
				
				labelStyle.fontSize = 30;
				GUILayout.Label("- " + mapName + " -", labelStyle);
				labelStyle.fontSize = 25;
				// Seven lines per map, one for each player count from 2 through 8 inclusive.
				for (int i = 2; i <= 8; i++)
				{
					GUILayout.Label(i + " players: " + Achievements.getAchievementsGameWinCount(mapName, i) + " wins", labelStyle);
				}
			}
			
			GUILayout.EndScrollView();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("Back", GUILayout.Width(160), GUILayout.Height(60)))
			{
				result = RETURN;
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			
			return result;
		}
	}

}
