using System;
using System.Collections.Generic;

namespace WarOfDice
{
	/// <summary>
	/// A copy of the game state that remembers its parent state, the attack that led to it, and how
	/// likely it is, so a plan can be read back from any leaf.
	/// </summary>
	public class SearchAIState : GameStateTracker{
		public SearchAIState parentState;
		public AttackAction transitionAction;
		public float existingProbability; // the cumulative probability of existing in this state, inclusive
		
		public SearchAIState(SearchAIState parentState, AttackAction transitionAction, GameStateTracker newGameStateTracker, float transitionProb):
			base(newGameStateTracker){
			this.parentState = parentState;
			this.transitionAction = transitionAction;
			if(this.parentState == null){
				// initial state
				existingProbability = 1.0f;
			}else{
				// The chances multiply along the path. For example, two attacks at 0.8 and 0.6
				// give 0.48.
				existingProbability = parentState.existingProbability * transitionProb;
			}
		}
		
		/// <summary>
		/// Creates the root state. Its NaN transition probability is never used, because a root
		/// always starts at 1.
		/// </summary>
		public SearchAIState(GameStateTracker newGameStateTracker):this(null, null, newGameStateTracker, float.NaN){}
		
		public SearchAIState attackerWins(AttackAction action, float transitionProb){
			// The attack is applied to a copy, so this state stays unchanged for its other
			// branches.
			GameStateTracker clone = new GameStateTracker(this);
			clone.attackerWins(action.fromArea, action.targetArea, action.attacker);
			return new SearchAIState(this, action, clone, transitionProb);
		}
		
		public SearchAIState defenderWins(AttackAction action, float transitionProb){
			GameStateTracker clone = new GameStateTracker(this);
			clone.defenderWins(action.fromArea, 
				AreaController.numSurvivingAttackersIfDefeated(clone.getAreaPopulation(action.fromArea)));
			return new SearchAIState(this, action, clone, transitionProb);
		}
		
		
		
		/***
		 * for a certain player, get the biggest area size
		 */
		public int getBiggestAreaSize(Player player){
			int biggestAreaSize = 0;
		    Dictionary<int, HashSet<Area>> areaGroups = getPlayerAreaGroups(player);
		    foreach (HashSet<Area> areaGroup in areaGroups.Values) {
		        if (areaGroup.Count > biggestAreaSize) {
					biggestAreaSize = areaGroup.Count;
				}
		    }
		    return biggestAreaSize;
		}
		
		/***
		 * generate a list of attack actions founded starting at fromArea
		 * Generally, the search progress should call this method iteratively starting
		 * every areas owned by a player until no further action can be taken
		 */
		public List<AttackAction> getValidAttackActions(Player player, Area fromArea){
			// Throws if the player does not own fromArea.
			if(!player.Equals(areaOwnership[fromArea]))
				throw new Exception(player + " cannot attack from " + fromArea + " because he doesn't own that area");
			List<AttackAction> validAttackActions = new List<AttackAction>();
			if(areaPopulation[fromArea] < 2)// need more than one dice to make your attack valid
				return validAttackActions;
			foreach(Area neighbour in fromArea.getNeighbours()){
				if(!areaOwnership[neighbour].Equals(player)){
					// the area can be attacked
					AttackAction action = new AttackAction(fromArea, neighbour, areaOwnership[fromArea], areaOwnership[neighbour]);
					// Each action is validated against this state before it is returned.
					action.validate(this);
					validAttackActions.Add(action);
				}
			}
			return validAttackActions;
		}
		
		/// <summary>
		/// Walks back to the root and reverses the list, so the first attack comes first.
		/// </summary>
		public List<AttackAction> getActionSequence (){
			List<AttackAction> actionSequence = new List<AttackAction>();
			SearchAIState state = this;
			while(state.parentState != null){
				actionSequence.Add(state.transitionAction);
				state = state.parentState;
			}
			actionSequence.Reverse();
			return actionSequence;
		}
		
		/// <summary>
		/// Counts the areas held by each non-neutral opponent, not their dice.
		/// </summary>
		public int getEnemyPopulation(Player player){
			int enemyPopulation = 0;
			HashSet<Player> players = new HashSet<Player>(areaOwnership.Values);
			foreach(Player anotherPlayer in players){
				if((!anotherPlayer.Equals(player)) && anotherPlayer.getId() >= 0){
					enemyPopulation += getPlayerAreas(anotherPlayer).Count;
				}
			}
			return enemyPopulation;
		}
	}
}
