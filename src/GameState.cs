using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Base of every game-flow state. StateMachine calls proceed() once a frame; its result picks
	/// the next state, and WAIT usually loops back to the same state.
	/// </summary>
	public abstract class GameState{
		public const string WAIT = "WAIT";
		public const string DONE = "DONE";
		
		public delegate void StateAction();
		
		string id;
		public StateContext context;
		public float startTime;
		public StateAction preStateAction = delegate(){};
		public StateAction postStateAction = delegate(){};
		GUIState guiBehavior;
		
		public GameState(string id, StateContext context){
			this.id = id;
			this.context = context;
		}
		
		public string getId(){
			return id;
		}
		
		public virtual string getLogMessage(){
			return string.Empty;
		}
		
		public abstract string proceed();
		
		public virtual string timeoutAction(){
			return DONE;
		}
		
		/// <summary>
		/// A recovery timeout in game seconds, so a stuck animation cannot hold the game forever.
		/// </summary>
		public virtual float getTimeout(){
			return 30f;
		}
		
		/// <summary>
		/// True on the first frame in this state: the history records a frame only after proceed.
		/// </summary>
		public bool isNewState(){
			StateMachineEvent lastEvent = context.history.getLastEvent();
			return lastEvent == null || lastEvent.getState() != this;
		}
		
		public void setGUIBehavior(GUIState guiBehavior){
			this.guiBehavior = guiBehavior;
		}
		
		public virtual void onGUI(){
			if (guiBehavior != null){
				guiBehavior.onGUI();
			}
		}
		
		public override string ToString(){
			return id;
		}
	}
}
