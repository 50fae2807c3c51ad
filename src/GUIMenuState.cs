/*
 * Draws the pause menu as a vertical box with a title and Settings, Resume, Restart and Menu
 * buttons, each 80 high and separated by flexible space. drawGUI returns the key of the clicked
 * button, which the menu state machine maps to the next state, or null when nothing was clicked.
 */
using UnityEngine;

namespace WarOfDice
{
	public class GUIMenuState : GUIState {
		
		public static string NAME = "GameMenu"; 
		public static string SETTINGS = "settings"; 
		public static string RESUME = "resume"; 
		public static string RESTART = "restart"; 
		public static string MAIN_MENU = "main_menu"; 

		/// <summary>
		/// Fixed 350 by 400 panel shown as pause UI.
		/// </summary>
		public GUIMenuState (GUISkin guiSkin) : base
			(350, 400, NAME, guiSkin, Main.UIType.Pause) {
			
		}

		public override string drawGUI ()
		{
			// Stays null unless a button click below sets a key.
			string nextState = null;

			GUIStyle head = new GUIStyle (guiSkin.label);
			head.fontSize = 30;
			head.alignment = TextAnchor.MiddleCenter;
			
			GUILayout.BeginVertical (string.Empty, guiSkin.box);
			
			GUILayout.FlexibleSpace ();
			GUILayout.Label ("- Paused -", head);
			GUILayout.FlexibleSpace ();

			int buttonHeight = 80;
			if (GUILayout.Button ("Settings", GUILayout.Height(buttonHeight))) {
				nextState = SETTINGS;
			}
			
			GUILayout.FlexibleSpace ();
			if (GUILayout.Button ("Resume", GUILayout.Height(buttonHeight))) {
				nextState = RESUME;
			}
			
			GUILayout.FlexibleSpace ();
			if (GUILayout.Button ("Restart", GUILayout.Height(buttonHeight))) {
				nextState = RESTART;
			}
			
			GUILayout.FlexibleSpace ();
			if (GUILayout.Button ("Menu", GUILayout.Height(buttonHeight))) {
				nextState = MAIN_MENU;
			}

			GUILayout.FlexibleSpace ();
			
			GUILayout.EndVertical ();
			
			return nextState;
		}
	}
}
