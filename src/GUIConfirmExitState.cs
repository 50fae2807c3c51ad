/*
 * Asks the player to confirm leaving: each draw shows a confirmation dialog and returns LOAD for
 * Yes, BACK for No, or null while the dialog has no response yet.
 */
using UnityEngine;

namespace WarOfDice
{
	public class GUIConfirmExitState : GUIState{
		public static string BACK = "back";
		public static string LOAD = "load";

		private ConfirmationDialog dialog;
		
		public GUIConfirmExitState(GUISkin guiSkin) : base(
			ConfirmationDialog.DEFAULT_DIALOG_WIDTH, ConfirmationDialog.DEFAULT_DIALOG_HEIGHT, 
			"ConfirmExit", guiSkin, Main.UIType.Pause) {
			
			dialog = new ConfirmationDialog(width, height, guiSkin, "Are you sure to exit? ");
		}
		
		public override string drawGUI() {
			dialog.drawConfirmationDialog();
			if(ConfirmationDialog.DialogResponse.Yes.Equals(dialog.getResponse())) {
				return LOAD;
			}else if(ConfirmationDialog.DialogResponse.No.Equals(dialog.getResponse())) {
				return BACK;
			}
			
			return null;
		}
	}
}
