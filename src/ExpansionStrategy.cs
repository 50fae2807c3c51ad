/*
 * Builds an attack plan for one player by searching chains of attacks from each of its areas in
 * turn. Each attack in a chain must win with probability above 0.5 and leave the attacking or the
 * captured area expected to survive. Areas are tried in order of the phi of their first tile's
 * first vertex, and the first area that yields a non-empty plan is used. Among the end states, the
 * search keeps those with the fewest enemy areas and returns the action sequence of the most
 * probable one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
	public class ExpansionStrategy{
		private Player player;
		static float ATTACK_SUCCESS_THRESHOLD_PROB = 0.5f;

		public ExpansionStrategy(Player player){
			this.player = player;
		}

		// returns null if no action can be taken
		public List<AttackAction> generatePlan(SearchAIState initialState){
			List<Area> areas = initialState.getPlayerAreas(player);
			// first sort the list by the phi of each area's first vertex
			areas.Sort(delegate(Area area1, Area area2) {
				return area1.geoOrderedTiles[0].getVertices()[0].getCoordinate().getPhi().CompareTo(
					area2.geoOrderedTiles[0].getVertices()[0].getCoordinate().getPhi());
			});
			foreach(Area area in areas){
				List<AttackAction> plan = getExpansionPlanFromArea(initialState, area);
				if(plan != null && plan.Count > 0){
					return plan;
				}
			}
			// null means no area produced a plan, which is different from an empty list.
			return null;
		}

		private List<AttackAction> getExpansionPlanFromArea(SearchAIState initialState, Area area){
			List<SearchAIState> resultStates = new List<SearchAIState>();
			List<SearchAIState> statesToExplore = new List<SearchAIState>();
			statesToExplore.Add(initialState);
			while(statesToExplore.Count > 0){
				List<SearchAIState> newStatesToExplore = new List<SearchAIState>();
				foreach(SearchAIState state in statesToExplore){
					// The root state attacks from the starting area, and each later state
					// continues from the area its own attack captured, so a plan is a forward
					// chain.
					Area areaUnderConsideration = state.transitionAction == null? area: state.transitionAction.targetArea;
					List<AttackAction> attackActions = state.getValidAttackActions(player, areaUnderConsideration);
					// The root state is never added as a result, so an area with no worthwhile
					// first attack ends with no results and an empty plan.
					if(attackActions.Count == 0 && state.transitionAction != null){
						// this state is a leaf, add it to result
						resultStates.Add(state);
					}else{
						foreach(AttackAction action in attackActions){
							float attackerWinProb = action.getAttackerWinProb(state);
							if(attackerWinProb > ATTACK_SUCCESS_THRESHOLD_PROB){
								// The new state assumes the attack wins and multiplies its win
								// probability into existingProbability.
								SearchAIState newState = state.attackerWins(action, attackerWinProb);
								// The branch continues if either the source area or the captured
								// area would hold against all of its enemy neighbours.
								bool expectedToSurvive = areaExpectedToSurvive(newState, action.fromArea, player) ||
									areaExpectedToSurvive(newState, action.targetArea, player);

								if(expectedToSurvive){
									newStatesToExplore.Add(newState);
								}else if(state.transitionAction != null){
									resultStates.Add(state);
								}

							}else if(state.transitionAction != null){
								// this state is an ending state (none of the attackable)
								resultStates.Add(state);
							}
						}

					}
				}
				// The search is breadth-first, one attack deeper per pass, and stops when no state
				// has a surviving successor.
				statesToExplore = newStatesToExplore;
			}

			if(resultStates.Count == 0){
				return new List<AttackAction>();
			}

			// first minimize the enemy pop
			int minEnemyPop = int.MaxValue;
			// A state can be added once for each rejected action; the dictionary collapses these
			// duplicates into one entry.
			Dictionary<SearchAIState, int> stateToEnemyPop = new Dictionary<SearchAIState, int>();
			foreach(SearchAIState state in resultStates){
				int enemyPop  = state.getEnemyPopulation(player);
				stateToEnemyPop[state] = enemyPop;
				if(enemyPop < minEnemyPop){
					minEnemyPop = enemyPop;
				}
			}
			List<SearchAIState> minEnemyPopStates = new List<SearchAIState>();
			foreach(KeyValuePair<SearchAIState, int> pair in stateToEnemyPop){
				if(pair.Value == minEnemyPop){
					minEnemyPopStates.Add(pair.Key);
				}
			}

			// last pick the state with the highest existing probability
			minEnemyPopStates.Sort(delegate(SearchAIState state1, SearchAIState state2) {
				return state1.existingProbability.CompareTo(state2.existingProbability);
			});

			// The sort is ascending, so the last element has the highest existingProbability.
			SearchAIState terminalState = minEnemyPopStates[minEnemyPopStates.Count-1];
			return terminalState.getActionSequence();
		}

		private bool areaExpectedToSurvive(SearchAIState state, Area area, Player player){
			float maxNumConn = state.getMaxNumConnectedAreas(player);
			float numPlayerAreas = state.getPlayerAreas(player).Count;
			// With 7 connected areas and 4 owned areas, reinforceRate is round(1.75), which is 2.
			int reinforceRate = Mathf.RoundToInt(maxNumConn/numPlayerAreas);

			int areaPop = state.getAreaPopulation(area);
			// check neighours' pop
			foreach(Area neighbour in area.getNeighbours()){
				// Same-owner and neutral neighbours (id below 0) are skipped. The area fails if an
				// enemy neighbour has more dice than the area's own dice plus reinforceRate, for
				// example 6 against 3 plus 2.
				if((!state.sameOwner(neighbour, area)) && state.getAreaOwner(neighbour).getId() >= 0){
					if(reinforceRate + areaPop < state.getAreaPopulation(neighbour)){
						return false;
					}
				}
			}
			return true;
		}
	}
}
