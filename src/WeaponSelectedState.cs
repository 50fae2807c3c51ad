/*
 * Draws the compact panel at the right edge that shows the currently chosen weapon through
 * WeaponSelector. It adds a hint while the armory is unlocked. While there is no current human
 * player it draws nothing, and it falls back to Attack when the chosen weapon has run out.
 */
using System;

using UnityEngine;

namespace WarOfDice
{
	public class WeaponSelectedState: GUIState
	{	
		public static string NAME = "WeaponSelected";
		private static int WIDTH = 120;
		private static int INFO_HEIGHT = 60;
		private static int LABEL_HEIGHT = 15;
		/// <summary>
		/// HEIGHT = 15 + 120 + 60 = 195, so the centered y is (540 − 195) / 2 = 172 after integer
		/// division.
		/// </summary>
		private static int HEIGHT = LABEL_HEIGHT + WIDTH + INFO_HEIGHT;
		
		private WeaponSelectionGUIContext context;
		
		public WeaponSelectedState (GUISkin guiSkin, WeaponSelectionGUIContext context) :
			base(GUIConfig.ORIGINAL_WIDTH - WIDTH - 10, 
			     (GUIConfig.ORIGINAL_HEIGHT - HEIGHT) / 2, 
			     WIDTH, HEIGHT, NAME, guiSkin, Main.UIType.Game)
		{
			this.context = context;
		}
		
		public override string drawGUI ()
		{
			Player humanPlayer = context.stateContext.getCurrentHumanPlayer();
			if (humanPlayer == null)
			{
				return null;
			}
			
			// A non-Attack choice while the armory is locked throws. Otherwise, a weapon with no
			// amount left resets context.currentWeapon to Attack before drawing.
			if (Armory.isLocked && !WeaponType.Attack.Equals(context.currentWeapon))
			{
				throw new Exception(context.currentWeapon + " should not be selected when Armory is locked");
			} else if (Armory.getWeaponAmount(context.currentWeapon) <= 0)
			{
				context.currentWeapon = WeaponType.Attack;
			}

			GUILayout.BeginVertical();
			
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 16;
			labelStyle.wordWrap = true;
			
			if (!Armory.isLocked)
			{
				GUILayout.Label("Tap to switch", labelStyle);
			}
			
			// Passes through SELECTED or HELP from the selector tile, or null when nothing was
			// clicked.
			string clicked = WeaponSelector.onGui(context.currentWeapon, context, WIDTH, guiSkin);
			
			GUILayout.EndVertical();
			
			return clicked;
		}
	}
}
