/*
 * Draws one weapon tile, shared by the compact panel and the full grid: an icon button, a name
 * label with the remaining count, and a help icon. It returns SELECTED when an available icon is
 * clicked while the armory is unlocked, HELP when the help icon is clicked, and null otherwise. A
 * HELP click also records the weapon in context.currentHelpWeapon so the help dialog knows what to
 * show.
 */
using System;

using UnityEngine;

namespace WarOfDice
{
	public class WeaponSelector
	{
		public static string SELECTED = "selected";
		public static string HELP = "help";
		private static Texture2D helpIcon = Resources.Load("help") as Texture2D;

		public WeaponSelector ()
		{
		}

		public static string onGui(WeaponType weapon, WeaponSelectionGUIContext context, int buttonSize, GUISkin guiSkin)
		{
			Player humanPlayer = context.stateContext.getCurrentHumanPlayer();
			if (humanPlayer == null)
			{
				return null;
			}
			
			// While the armory is locked, only the Attack tile is drawn.
			if (Armory.isLocked && !WeaponType.Attack.Equals(weapon))
			{
				return null;
			}
			
			string clicked = null;
			
			GUILayout.BeginVertical();
			
			
			// An exhausted non-Attack weapon shows its grayscale icon, and a click on it is
			// ignored. Attack is never treated as exhausted.
			if (Armory.getWeaponAmount(weapon) <= 0 &&
			    !WeaponType.Attack.Equals(weapon))
			{
				GUILayout.Button(WeaponIcons.ICONS_GRAYSCALE[weapon], 
			                GUILayout.Width(buttonSize), GUILayout.Height(buttonSize));
			}				
			else if (GUILayout.Button(WeaponIcons.ICONS[weapon], 
			                GUILayout.Width(buttonSize), GUILayout.Height(buttonSize)))
			{
				if (!Armory.isLocked)
				{
					clicked = SELECTED;
				}
			}
			
			GUILayout.BeginHorizontal();
			int helpButtonWidth = 40;
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 16; 
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.wordWrap = true;
			GUILayout.FlexibleSpace();
			string displayName = Armory.WEAPON_DISPLAY_NAMES[weapon];
			if (!WeaponType.Attack.Equals(weapon))
			{
				// For example, with two traps left the label reads the trap's display name
				// followed by "(2 left)".
				displayName = displayName + " (" + Armory.getWeaponAmount(weapon) + " left)";
			}
			GUILayout.Label(displayName, labelStyle,
			                GUILayout.Width(buttonSize - helpButtonWidth));
			GUILayout.FlexibleSpace();
			
			GUIStyle blankButtonStyle = new GUIStyle(guiSkin.button);
			// Clearing the backgrounds leaves only the help texture visible while keeping the
			// button's click behaviour.
			blankButtonStyle.normal.background = null;
			blankButtonStyle.active.background = null;
			blankButtonStyle.hover.background = null;
			if (GUILayout.Button(helpIcon, blankButtonStyle,
			                     GUILayout.Height(helpButtonWidth), GUILayout.Width(helpButtonWidth)))
			{
				clicked = HELP;
				context.currentHelpWeapon = weapon;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.EndVertical();

			return clicked;
		}
	}
}
