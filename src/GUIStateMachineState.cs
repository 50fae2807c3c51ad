/*
 * Wraps a GUI state machine so it can run as a game state. Each proceed call advances the GUI
 * machine and returns WAIT until it sits on EXIT_STATE with no transition animation left, then
 * returns DONE. Drawing is forwarded to the GUI machine.
 */
using UnityEngine;

namespace WarOfDice{
	public class GUIStateMachineState:GameState{
		GUIStateMachine stateMachine;
		public static GUIState EXIT_STATE = new ExitState();


		public GUIStateMachineState(GUIStateMachine stateMachine, StateContext context):base("GUIStateMachineState", context){
			this.stateMachine = stateMachine;
		}
		
		// Return WAIT if GUI is still running, DONE if all GUI state finished
		public override string proceed (){
			if (stateMachine.currentState == EXIT_STATE && stateMachine.transitionAnimation == null){
				return GameState.DONE;
			}
			stateMachine.update();
			return GameState.WAIT;
		}
		
		public override void onGUI(){
			stateMachine.onGUI();
		}
		
		/// <summary>
		/// With an infinite timeout, StateMachine.update never takes its timeout branch for this
		/// state.
		/// </summary>
		public override float getTimeout(){
			return Mathf.Infinity;
		}
	}
}
