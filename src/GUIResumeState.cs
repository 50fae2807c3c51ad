/*
 * Empty game-mode state that draws nothing, with its left edge placed at the reference screen
 * width.
 */
using UnityEngine;

namespace WarOfDice
{	
	public class GUIResumeState : GUIState {
		
		public GUIResumeState () : base (0, 0, "Resume", null, Main.UIType.Game) {
			
			left = GUIConfig.ORIGINAL_WIDTH;
			currentX = left;
		}
		
		public override string drawGUI () {
			return null;
		}
	}
}
