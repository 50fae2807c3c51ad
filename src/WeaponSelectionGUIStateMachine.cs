/*
 * Runs the weapon picker. It starts on the compact selected-weapon panel; SELECTED switches
 * between that panel and the full weapon grid, and HELP from either view opens the help dialog.
 * All three states share one context. onGUI records whether a pass changed the current weapon.
 */
using System;

using UnityEngine;

namespace WarOfDice
{
	public class WeaponSelectionGUIStateMachine: GUIStateMachine
	{	
		public WeaponSelectionGUIStateMachine (GUISkin guiSkin, StateContext stateContext)
		{
			// The context has to exist before createTransition runs, because every state receives
			// it in its constructor.
			context = new WeaponSelectionGUIContext();
			context.stateContext = stateContext;
			createTransition(guiSkin);
		}
		
		private WeaponSelectionGUIContext context;
		private bool actionChanged;
		
		protected override void createTransition (GUISkin guiSkin)
		{
			oldStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Right;
			
			WeaponSelectedState selected = new WeaponSelectedState(guiSkin, context);
			currentState = selected;
			
			WeaponToSelectState toSelect = new WeaponToSelectState(guiSkin, context);
			addTransition(selected, WeaponSelector.SELECTED, toSelect);
			addTransition(toSelect, WeaponSelector.SELECTED, selected);
			
			WeaponHelpState weaponHelp = new WeaponHelpState(guiSkin, context);
			addTransition(selected, WeaponSelector.HELP, weaponHelp);
			addTransition(toSelect, WeaponSelector.HELP, weaponHelp);
		}

		/// <summary>
		/// True once no transition animation is running and the compact panel is current, meaning
		/// the player is neither browsing the grid nor reading help.
		/// </summary>
		public bool selectionCompleted()
		{
			return (transitionAnimation == null || transitionAnimation.ended) 
				&& currentState is WeaponSelectedState;
		}

		public WeaponSelectionGUIContext getContext()
		{
			return context;
		}

		/// <summary>
		/// Compares the weapon before and after the base pass, so isActionChanged is true only for
		/// the pass in which the weapon changed.
		/// </summary>
		public override void onGUI ()
		{
			WeaponType oldWeapon = context.currentWeapon;
			base.onGUI();
			if (context.currentWeapon.Equals(oldWeapon))
			{
				actionChanged = false;
			}
			else
			{
				actionChanged = true;
			}
		}

		public bool isActionChanged()
		{
			return actionChanged;
		}
	}
}
