/*
 * Builds the in-game menu's state graph. The pause menu leads to settings and back, to the resume
 * state, and to exit and restart confirmations. Each confirmation returns to the menu on No, or on
 * Yes moves to a scene loader: MainUI for exit and world for restart.
 */
using UnityEngine;

namespace WarOfDice
{
	public class GUIGameMenuStateMachine : GUIStateMachine {
		
		public GUIGameMenuStateMachine(GUISkin guiSkin) {
			createTransition(guiSkin);
		}
		
		protected override void createTransition (GUISkin guiSkin)
		{
			GUIState guiMenuState = new GUIMenuState (guiSkin);
			GUIState guiSettingsState = new GUISettingsState (guiSkin);
			addTransition(guiMenuState, GUIMenuState.SETTINGS, guiSettingsState);
			addTransition(guiSettingsState, GUISettingsState.BACK, guiMenuState);

			GUIState resumeState = new GUIResumeState ();
			addTransition (guiMenuState, GUIMenuState.RESUME, resumeState);
			
			GUIState confirmExitState = new GUIConfirmExitState(guiSkin);
			addTransition (guiMenuState, GUIMenuState.MAIN_MENU, confirmExitState);
			// The confirmation states share the key strings "back" and "load", but transitions are
			// registered per source state, so the same key leads to different targets.
			addTransition (confirmExitState, GUIConfirmExitState.BACK, guiMenuState);
			GUIState mainMenuState = new GUISceneLoader(guiSkin, "MainUI");
			addTransition (confirmExitState, GUIConfirmExitState.LOAD, mainMenuState);

			GUIState confirmRestartState = new GUIConfirmRestartState(guiSkin);
			addTransition (guiMenuState, GUIMenuState.RESTART, confirmRestartState);
			addTransition (confirmRestartState, GUIConfirmRestartState.BACK, guiMenuState);
			GUIState restartSceneLoader = new GUISceneLoader (guiSkin, "world");
			addTransition (confirmRestartState, GUIConfirmRestartState.LOAD, restartSceneLoader);

			// The machine starts in the resume state, which draws nothing and uses the game UI
			// type rather than the pause type.
			currentState = resumeState;
		}
	}
}
