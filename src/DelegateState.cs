using System;

namespace WarOfDice{
	/// <summary>
	/// A small state whose proceed() is the given function; the fight, kamikaze and turn steps
	/// are built from it.
	/// </summary>
	public class DelegateState : GameState{
		Func<string> step;
		
		public DelegateState(string id, StateContext context, Func<string> step):base(id, context){
			this.step = step;
		}
		
		public override string proceed(){
			return step();
		}
	}
}
