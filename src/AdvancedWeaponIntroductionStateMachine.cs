/*
 * Builds a fixed help sequence that shows the Attack, Trap, Redeploy and Kamikaze weapon screens
 * in that order. Each screen moves on to the next when it returns NEXT, and the last one leads to
 * the shared exit state. The constructor sets the slide directions and movement speed first, then
 * calls createTransition to wire the chain.
 */
using UnityEngine;

namespace WarOfDice{
	class AdvancedWeaponIntroductionStateMachine:GUIStateMachine{
		
		public AdvancedWeaponIntroductionStateMachine(GUISkin guiSkin){
			oldStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Left;
			newStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Left;
			this.guiMovementSpeed = 2000;
			createTransition(guiSkin);
		}
		
		override protected void createTransition(GUISkin guiSkin){
			// Each screen gets its own context object, so setting currentHelpWeapon for one screen
			// leaves the others unchanged.
			WeaponSelectionGUIContext ctx = new WeaponSelectionGUIContext();
			ctx.currentHelpWeapon = WeaponType.Attack;
			WeaponHelpState attackHelpState = new WeaponHelpState(guiSkin, ctx);
			attackHelpState.doneButtonText = "Next";
			// The Attack screen is where the sequence starts. No history lookup picks it; the
			// machine begins from currentState.
			currentState = attackHelpState;
			
			WeaponSelectionGUIContext trapCtx = new WeaponSelectionGUIContext();
			trapCtx.currentHelpWeapon = WeaponType.Trap;
			WeaponHelpState trapHelpState = new WeaponHelpState(guiSkin, trapCtx);
			trapHelpState.doneButtonText = "Next";
			addTransition(attackHelpState, WeaponHelpState.NEXT, trapHelpState);
			
			WeaponSelectionGUIContext redeployCtx = new WeaponSelectionGUIContext();
			redeployCtx.currentHelpWeapon = WeaponType.Redeploy;
			WeaponHelpState redeployHelpState = new WeaponHelpState(guiSkin, redeployCtx);
			redeployHelpState.doneButtonText = "Next";
			addTransition(trapHelpState, WeaponHelpState.NEXT, redeployHelpState);
			
			WeaponSelectionGUIContext kamikazeCtx = new WeaponSelectionGUIContext();
			kamikazeCtx.currentHelpWeapon = WeaponType.Kamikaze;
			WeaponHelpState kamikazeHelpState = new WeaponHelpState(guiSkin, kamikazeCtx);
			kamikazeHelpState.doneButtonText = "Next";
			addTransition(redeployHelpState, WeaponHelpState.NEXT, kamikazeHelpState);
			
			// NEXT on the Kamikaze screen leaves the sequence. The finalState assignment below
			// marks that exit as the end.
			addTransition(kamikazeHelpState, WeaponHelpState.NEXT, GUIStateMachineState.EXIT_STATE);
			
			finalState = GUIStateMachineState.EXIT_STATE;
		}
	}
}
