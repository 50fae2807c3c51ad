/*
 * Shows the full weapon grid. A header shows the coin balance, then each weapon gets a column with
 * its cost, the shared selector tile and, for paid weapons, a Buy button or a shortage note.
 * Buying calls Armory.buyWeapon directly and returns no event. drawGUI returns the first non-null
 * column result and makes the weapon current on SELECTED. postOnGUI returns SELECTED when its
 * full-screen transparent button is clicked.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

namespace WarOfDice
{
	public class WeaponToSelectState: GUIState
	{
		public static string NAME = "WeaponToSelectState";
		
		private static int NUM_ACTIONS = 4;
		private static int ITEM_WIDTH = 120;
		private static int INFO_HEIGHT = 60;
		/// <summary>
		/// WIDTH = (120 + 20) × 4 = 560 and HEIGHT = 120 + 120 + 60 = 300. With a virtual width of
		/// 960, the panel sits at x = 960 − 560 − 10 = 390 and y = (540 − 300) / 2 = 120.
		/// </summary>
		private static int WIDTH = (ITEM_WIDTH + 20) * NUM_ACTIONS;
		private static int HEIGHT = 120 + ITEM_WIDTH + INFO_HEIGHT;
		
		WeaponSelectionGUIContext context;
		
		
		public WeaponToSelectState (GUISkin guiSkin, WeaponSelectionGUIContext context) :
			base(GUIConfig.ORIGINAL_WIDTH - WIDTH - 10, 
			     (GUIConfig.ORIGINAL_HEIGHT - HEIGHT) / 2, WIDTH, HEIGHT, NAME, guiSkin,
				 Main.UIType.Pause)
		{
			this.context = context;
		}
		
		public static string BUY = "buy";
		
		private string drawWeapon(WeaponType weapon)
		{
			GUILayout.BeginVertical();
			
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 16;
			labelStyle.alignment = TextAnchor.LowerLeft;
			labelStyle.wordWrap = true;
			
			string costText = null;
			// Attack is shown as free and never gets a Buy button.
			if (WeaponType.Attack.Equals(weapon))
			{
				costText = "Cost: <color=#d35400>Free</color>";
			} else
			{
				costText = "Cost: <color=#d35400>" + Armory.getWeaponCost(weapon) + "</color>";
			}

			GUILayout.Label(costText, 
			                labelStyle);
			
			string clicked = WeaponSelector.onGui(weapon, context, ITEM_WIDTH, guiSkin);

			GUIStyle buyButtonStyle = new GUIStyle(guiSkin.button);
			buyButtonStyle.border.top = 2;
			buyButtonStyle.border.bottom = 2;
			buyButtonStyle.border.left = 2;
			buyButtonStyle.border.right = 2;
			buyButtonStyle.fontSize = 30;
			int buyButtonWidth = 120;
			int buyButtonHeight = 50;
			
			if (!WeaponType.Attack.Equals(weapon))
			{
				// Buy appears only when the balance covers the cost; for example, a balance of 5
				// against a cost of 3 shows it, and a balance of 2 shows the shortage note
				// instead.
				if (Armory.getBankBalance() >= Armory.getWeaponCost(weapon))
				{
					if (GUILayout.Button("Buy", buyButtonStyle,
			                            GUILayout.Width(buyButtonWidth), GUILayout.Height(buyButtonHeight)))
					{
						Armory.buyWeapon(weapon);
					}
				}
				else
				{
					GUILayout.Label("<color=#e74c3c>Not enough money to buy</color>",
					                labelStyle, GUILayout.Width(ITEM_WIDTH));
				}
			}
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndVertical();
			return clicked;
		}
		
		public override string drawGUI ()
		{
			GUILayout.BeginVertical(guiSkin.box);
			
			GUILayout.BeginHorizontal();
			
			GUIStyle labelStyle = new GUIStyle(guiSkin.label);
			labelStyle.fontSize = 22;
			labelStyle.padding.left = 10;
			labelStyle.padding.right = 10;
			labelStyle.padding.top = 10;
			labelStyle.padding.bottom = 10;
			
			GUILayout.Label("Tap to select", labelStyle);
			
			GUILayout.FlexibleSpace();
			
			GUILayout.Label("Coins: <color=#d35400>" + Armory.getBankBalance() + "</color>",
			                labelStyle);
			
			GUILayout.EndHorizontal();
			
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			
			// All four columns are drawn before any result is acted on, so the layout groups close
			// before any return.
			Dictionary<WeaponType, string> clickedMap = new Dictionary<WeaponType, string>();
			
			clickedMap[WeaponType.Attack] = drawWeapon(WeaponType.Attack);
			GUILayout.FlexibleSpace();
			clickedMap[WeaponType.Trap] = drawWeapon(WeaponType.Trap);
			GUILayout.FlexibleSpace();
			clickedMap[WeaponType.Redeploy] = drawWeapon(WeaponType.Redeploy);
			GUILayout.FlexibleSpace();
			clickedMap[WeaponType.Kamikaze] = drawWeapon(WeaponType.Kamikaze);
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();

			GUILayout.EndVertical();
			
			// Returns the first non-null entry found; only a SELECTED entry changes
			// context.currentWeapon.
			foreach (KeyValuePair<WeaponType, string> e in clickedMap)
			{
				if (e.Value != null)
				{
					if (e.Value.Equals(WeaponSelector.SELECTED))
					{
						context.currentWeapon = e.Key;
					}
					return e.Value;
				}
			}
			
			return null;
		}

		protected override string postOnGUI ()
		{
			// The button covers the whole virtual screen and uses the label style, so it shows
			// nothing but catches a tap anywhere it is reached.
			if(GUI.Button(new Rect(0, 0, GUIConfig.ORIGINAL_WIDTH, GUIConfig.ORIGINAL_HEIGHT),
			              string.Empty, guiSkin.label))
			{
				return WeaponSelector.SELECTED;
			}
			return null;
		}
	}
}
