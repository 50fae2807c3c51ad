/*
 * On its first run this starts the attacker throwing bombs at the defender and returns WAIT. After
 * that it returns WAIT until the attacker has no moving parts, then DONE.
 */
using UnityEngine;

namespace WarOfDice{
	public class ThrowBombsToEnemy : GameState{
		
		public ThrowBombsToEnemy(StateContext context):base("ThrowBombsToEnemy", context){}
		
		public override string proceed ()  {
			if (isNewState()){
				context.attacker.throwBombsAtArea(context.defender);
				return WAIT;
			}
			
			return context.attacker.hasMovingParts() ? WAIT : DONE; 
		}
	}
}
