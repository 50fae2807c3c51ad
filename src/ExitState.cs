/*
 * A terminal GUI state that draws nothing and starts at the right edge of the original screen
 * width.
 */
using UnityEngine;

namespace WarOfDice{
	public class ExitState:GUIState{
		public ExitState():base(0, 0, "Exit", null, Main.UIType.Game){
			this.left = GUIConfig.ORIGINAL_WIDTH;
			this.currentX = this.left;
		}
		
		public override string drawGUI (){
			return null;
		}
	}

}
