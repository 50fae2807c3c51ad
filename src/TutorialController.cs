/*
 * Global tutorial flags; GameController resets the end-turn button and area selection flags on
 * construction.
 */
using UnityEngine;

namespace WarOfDice {
	class TutorialController {		
		public static bool IS_TUTORIAL = false;

		public TutorialController () {
		}

		public static bool SHOW_END_TURN_BTN = true;
	    public static bool AREA_SELECTION_ENABLED = true;
	}
}
