/*
 * Root menu with four stacked buttons separated by flexible space. Game, How To Play and
 * Achievements return their result strings for the state machine, and Exit quits the application.
 */
using UnityEngine;

namespace WarOfDice
{
	/// <summary>
	/// The root menu. Each button closes the layout group and returns its result immediately,
	/// which skips the rest of the layout for that frame.
	/// </summary>
	public class MainGUIMenuState : GUIState
	{
		public MainGUIMenuState (GUISkin guiSkin) : base(180, 300, 330, NAME, guiSkin, Main.UIType.Pause)
		{	
		}
		
		public static string NAME = "MainMenu";
		public static string PLAY = "play";
		public static string HOW_TO_PLAY = "howToPlay";
		public static string ACHIEVEMENTS = "achievements";
		
		public override string drawGUI ()
		{
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 30;
			
			labelStyle.alignment = TextAnchor.MiddleCenter;
			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
					
			int buttonHeight = 65;
			
			if (GUILayout.Button("Game", GUILayout.Height(buttonHeight)))
			{
				// The group must be closed before returning, because each GUILayout Begin needs
				// its End within the area opened by GUIState.onGUI.
				GUILayout.EndVertical();
				return PLAY;
			}
			
			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("How To Play", GUILayout.Height(buttonHeight)))
			{
				GUILayout.EndVertical();
				return HOW_TO_PLAY;
			}
			
			GUILayout.FlexibleSpace();
					
			if (GUILayout.Button("Achievements", GUILayout.Height(buttonHeight)))
			{
				GUILayout.EndVertical();
				return ACHIEVEMENTS;
			}
			
			GUILayout.FlexibleSpace();
			
			// Exit returns no result, so the state stays where it is. Application.Quit has no
			// effect inside the editor.
			if (GUILayout.Button("Exit", GUILayout.Height(buttonHeight)))
			{
				Application.Quit();
			}			
			
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			return null;
		}
	}

}
