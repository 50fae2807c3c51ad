using System;

namespace WarOfDice{
	/// <summary>
	/// One attack from fromArea on the neighbouring targetArea. It is plain data, so the AI's
	/// worker thread may use it.
	/// </summary>
	public class AttackAction{
		public Area fromArea;
		public Area targetArea;
		public Player attacker;
		public Player defender;
		
		public AttackAction(Area fromArea, Area targetArea, Player attacker, Player defender){
			this.fromArea = fromArea;
			this.targetArea = targetArea;
			this.attacker = attacker;
			this.defender = defender;
		}
		
		/// <summary>
		/// Throws if the attack is not allowed in the given state.
		/// </summary>
		public void validate(GameStateTracker state){
			if (!state.playerOwnsArea(attacker, fromArea)){
				throw new Exception(attacker + " does not own " + fromArea);
			}
			if (!state.playerOwnsArea(defender, targetArea)){
				throw new Exception(defender + " does not own " + targetArea);
			}
			if (attacker.Equals(defender)){
				throw new Exception(attacker + " cannot attack itself");
			}
			if (!fromArea.getNeighbours().Contains(targetArea)){
				throw new Exception(fromArea + " is not next to " + targetArea);
			}
			if (state.getAreaPopulation(fromArea) < 2){
				throw new Exception(fromArea + " has less than 2 dice");
			}
		}
		
		public float getAttackerWinProb(GameStateTracker state){
			return DiceProbability.getAttackWiningProbability(state.getAreaPopulation(fromArea), state.getAreaPopulation(targetArea));
		}
		
		public override string ToString(){
			return attacker + " " + fromArea + " -> " + defender + " " + targetArea;
		}
	}
}
