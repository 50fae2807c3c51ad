/*
 * Mutable state shared by the weapon selection states and their state machine.
 */
using UnityEngine;

namespace WarOfDice
{
	public class WeaponSelectionGUIContext
	{
		public WeaponType currentWeapon;
		public WeaponType currentHelpWeapon;
		
		public StateContext stateContext;

		public bool exitSelection;

		public WeaponSelectionGUIContext()
		{
		}
	}
}
