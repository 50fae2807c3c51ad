/*
 * Builds the main menu GUI graph. The main menu leads to the play, how-to-play and achievements
 * screens, and each of them leads back to the main menu. The play screen's PLAY and the
 * how-to-play screen's TUTORIAL both go to a single loader state for the "world" scene. All states
 * share one skin, and the starting state depends on MainUI.INITIAL_UI.
 */
using System;

using UnityEngine;

namespace WarOfDice
{
	public class MainGUIStateMachine : GUIStateMachine
	{

		public MainGUIStateMachine(GUISkin guiSkin)
		{
			createTransition(guiSkin);
		}

		protected override void createTransition(GUISkin guiSkin)
		{
			GUIState mainMenuState = new MainGUIMenuState(guiSkin);
			GUIState playMenuState = new MainGUIPlayMenuState(guiSkin);
			addTransition(mainMenuState, MainGUIMenuState.PLAY, playMenuState);
			addTransition(playMenuState, GUIState.BACK, mainMenuState);

			GUIState howToPlayState = new MainGUIHowToPlayState(guiSkin);
			addTransition(mainMenuState, MainGUIMenuState.HOW_TO_PLAY, howToPlayState);
			addTransition(howToPlayState, GUIState.BACK, mainMenuState);

			// One loader instance serves both entry points, so both paths load the same scene.
			GUIState loadingState = new GUISceneLoader(guiSkin, "world"); // transition to next scene
			addTransition(playMenuState, MainGUIPlayMenuState.PLAY, loadingState);
			addTransition(howToPlayState, MainGUIHowToPlayState.TUTORIAL, loadingState);
			
			GUIState achievementsMenuState = new MainGUIAchievementsMenuState(guiSkin);
			addTransition(mainMenuState, MainGUIMenuState.ACHIEVEMENTS, achievementsMenuState);
			addTransition(achievementsMenuState, MainGUIAchievementsMenuState.RETURN, mainMenuState);

			// The machine starts on the main menu only when INITIAL_UI equals
			// MainUI.InitialUI.Main; any other value opens straight onto the play menu.
			if (MainUI.InitialUI.Main.Equals(MainUI.INITIAL_UI))
			{
				currentState = mainMenuState;
			}
			else
			{
				currentState = playMenuState;
			}  
		}

	}
}
