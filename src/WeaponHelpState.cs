/*
 * Shows a centered help dialog for the weapon in context.currentHelpWeapon. The left column holds
 * the weapon's icon and usage steps, the right column holds a rich-text rule description, and an
 * OK button sits under both. drawGUI returns GUIState.BACK on the pass in which OK is clicked and
 * null otherwise. Both text helpers throw for any weapon type other than Attack, Trap, Redeploy
 * and Kamikaze, so every weapon reaching this dialog needs a case in each.
 */
using System;

using UnityEngine;

namespace WarOfDice
{
	public class WeaponHelpState: GUIState
	{
		private static int WIDTH = 550;
		private static int HEIGHT = 400;
		
		private static string NAME = "WeaponHelp";
		
		public static string NEXT = "next";
		
		public string doneButtonText = "OK";
		
		
		private WeaponSelectionGUIContext context;
		
		/// <summary>
		/// The base arguments center the panel. With a 960x540 virtual space, x = (960 − 550) / 2 =
		/// 205 and y = (540 − 400) / 2 = 70.
		/// </summary>
		public WeaponHelpState (GUISkin guiSkin, WeaponSelectionGUIContext context) :
			base((GUIConfig.ORIGINAL_WIDTH - WIDTH) / 2,
			     (GUIConfig.ORIGINAL_HEIGHT - HEIGHT) / 2,
			     WIDTH, HEIGHT,
			     NAME, guiSkin, Main.UIType.Game)
		{
			this.context = context;
		}

		public override string drawGUI ()
		{
			// Copying the style keeps later tweaks away from the shared skin.
			GUIStyle boxStyle = new GUIStyle(guiSkin.box);
			
			GUILayout.BeginVertical(boxStyle);
			GUILayout.BeginHorizontal();
			drawLeftColumn();
			GUILayout.Space(20);
			drawRightColumn();
			GUILayout.EndHorizontal();
			
			// Flexible space pushes the OK row to the bottom of the box.
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			// The click result is held until EndVertical, so the layout groups are closed before
			// returning.
			string clicked = drawOkButton();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			return clicked;
		}
		
		/// <summary>
		/// Stacks the 150-pixel icon over the usage steps. The label is limited to the icon width
		/// so its text wraps beneath the icon.
		/// </summary>
		private void drawLeftColumn()
		{
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.alignment = TextAnchor.UpperLeft;
			labelStyle.wordWrap = true;
			labelStyle.richText = true;
			labelStyle.fontSize = 22;
			labelStyle.padding.left = 5;
			labelStyle.padding.right = 5;
			labelStyle.padding.top = 10;
			labelStyle.padding.bottom = 10;
			
			int iconSize = 150;
			GUILayout.BeginVertical();
			// The icon lookup throws if the weapon has no entry in WeaponIcons.ICONS.
			GUILayout.Label(WeaponIcons.ICONS[context.currentHelpWeapon], 
			                GUILayout.Width(iconSize), GUILayout.Height(iconSize));
			
			GUILayout.Space(10);
			
			labelStyle.fontSize = 18;
			GUILayout.Label(getUsageText(), labelStyle, GUILayout.Width(iconSize));
			GUILayout.EndVertical();
		}

		/// <summary>
		/// Draws the rule description, which takes the remaining width of the row.
		/// </summary>
		private void drawRightColumn()
		{
			

			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.alignment = TextAnchor.UpperLeft;
			labelStyle.wordWrap = true;
			// Rich text lets the help strings bold the weapon name with <b> tags.
			labelStyle.richText = true;
			labelStyle.fontSize = 24;
			labelStyle.padding.left = 10;
			labelStyle.padding.right = 10;
			labelStyle.padding.top = 10;
			labelStyle.padding.bottom = 10;
			
			
			GUILayout.Label(getHelpText(), labelStyle);
		}

		/// <summary>
		/// Returns BACK only on the pass in which the 120x60 button is clicked.
		/// </summary>
		private string drawOkButton()
		{
			string clicked = null;
			GUIStyle buttonStyle = new GUIStyle(guiSkin.button);
			buttonStyle.fontSize = 30;
			if (GUILayout.Button(doneButtonText, buttonStyle,
                            GUILayout.Width(120), GUILayout.Height(60)))
			{
				clicked = GUIState.BACK;
			}
			return clicked;
		}

		/// <summary>
		/// Attack and Kamikaze share the same two-step targeting text because both pick an own area
		/// and then an enemy area.
		/// </summary>
		private string getUsageText()
		{
			if (WeaponType.Attack.Equals(context.currentHelpWeapon) || WeaponType.Kamikaze.Equals(context.currentHelpWeapon))
			{
				return "1. select your area\n" +
					   "2. select target enemy area";
			}
			else if (WeaponType.Trap.Equals(context.currentHelpWeapon))
			{
				return "select your area to deploy";
			}
			else if (WeaponType.Redeploy.Equals(context.currentHelpWeapon))
			{
				return "1. select your area to redeploy dice from\n"
					 + "2. select your area to redeploy dice to";
			}
			else
			{
				throw new Exception("Invalid action " + context.currentHelpWeapon);
			}
		}
		/// <summary>
		/// Each string opens with a bold weapon name, which is rendered by the rich-text label
		/// style.
		/// </summary>
		private string getHelpText()
		{
			if (WeaponType.Attack.Equals(context.currentHelpWeapon))
			{
				return "<b>Normal Attack:</b> Both players roll their dice. If attacker gets a greater sum, attacker wins, and occupies defender's area with only one dice left in the base. Otherwise defender wins, and attacker loses half of the dice. ";
			}
			else if (WeaponType.Trap.Equals(context.currentHelpWeapon))
			{
				return "<b>Bomb Trap:</b> Deployed to your own area, it explodes when you lose the area to your enemy. Only one enemy dice survives. ";
			}
			else if (WeaponType.Redeploy.Equals(context.currentHelpWeapon))
			{
				return "<b>Redeploy:</b> Move your dice from one area to another. Dice can't be deployed if you don't own a path between the source and the target. ";
			}
			else if (WeaponType.Kamikaze.Equals(context.currentHelpWeapon))
			{
				return "<b>Kamikaze:</b> Suicide attack, killing two enemy dice with one from you." + 
						"At least one dice survives for either side.";
			}
			else
			{
				throw new Exception("Invalid action " + context.currentHelpWeapon);
			}
		}

	}
}
