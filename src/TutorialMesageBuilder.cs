/*
 * Builds a GUI state machine that shows tutorial messages one after another, each advancing on the
 * DONE result. It wraps the machine in a GUIStateMachineState. Messages must be added before
 * build, which links the last one to the exit state.
 */
using UnityEngine;

namespace WarOfDice{
	public class TutorialMesageBuilder{
		GUIStateMachine stateMachine;
		TutorialMessageState lastMessage;
		TutorialMessageState initialState;
		
		GUISkin guiSkin;
		StateContext context;
		
		public TutorialMesageBuilder(GUISkin guiSkin, StateContext context){
			this.guiSkin = guiSkin;
			this.context = context;
			stateMachine = new TutorialMessageGUIStateMachine();
			stateMachine.finalState = GUIStateMachineState.EXIT_STATE;
		}
		
		public void addMessage(string stateName, int top, int width, int height, string message){
			TutorialMessageState newState = new TutorialMessageState(stateName, top, width, height, message, guiSkin);
			// The first message becomes the machine's current state. Each later one is linked from
			// the previous message's DONE.
			if (lastMessage == null){
				initialState = newState;
				stateMachine.currentState = newState;
				lastMessage = newState;
			}else{
				stateMachine.addTransition(lastMessage, TutorialMessageState.DONE, newState);
				lastMessage = newState;
			}
		}
		
		/// <summary>
		/// Throws when no message was added. Otherwise the last message's DONE goes to EXIT_STATE,
		/// which is also the finalState.
		/// </summary>
		public GUIStateMachineState build(){
			if (lastMessage == null){
				throw new System.Exception("Empty GUI state machine!");
			}
			stateMachine.addTransition(lastMessage, TutorialMessageState.DONE,  GUIStateMachineState.EXIT_STATE);
			return new GUIStateMachineState(stateMachine, context);
		}
	}
}
