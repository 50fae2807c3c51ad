/*
 * A GUI state machine with no transitions of its own; it moves old states up and new states down
 * at speed 800.
 */
using UnityEngine;

namespace WarOfDice
{
	public class TutorialMessageGUIStateMachine : GUIStateMachine
	{
		public TutorialMessageGUIStateMachine()
		{
			oldStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Up;
			newStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Down;
			guiMovementSpeed = 800;
		}

		protected override void createTransition (GUISkin guiSkin)
		{
			return;
		}
	}
	
}
