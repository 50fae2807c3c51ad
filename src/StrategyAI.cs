/*
 * Searches for a plan on a background thread, then hands out the planned attacks one per call.
 * think starts a search only when no actions remain. The search tries the connection strategy
 * first and uses the expansion strategy only if that returns null. isThinking reports a flag that
 * the thread clears when it finishes. getAttackAction removes and returns the first action of the
 * plan, and reset discards the plan so the next think searches again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

namespace WarOfDice
{
	public class StrategyAI: AI{
		
		private GameStateTracker gameStateTracker;
		private Player player;
		private List<AttackAction> attackActionSequence;
		private ConnectionStrategy connectionStrategy;
		private ExpansionStrategy expansionStrategy;
		private bool isThinkingFlag;
		public StrategyAI(GameStateTracker gameStateTracker, Player player){
			this.gameStateTracker = gameStateTracker;
			this.player = player;
			float maxDeviationFactor = 0.5f;
			this.connectionStrategy = new ConnectionStrategy(player, maxDeviationFactor);
			this.expansionStrategy = new ExpansionStrategy(player);
		}
		
		public void reset(){
			Debug.Log("Reset StrategyAI");
			attackActionSequence = null;
		}
		
		public void think(){
			if(attackActionSequence == null|| attackActionSequence.Count == 0){
				// do search in another thread
				Thread thread = new Thread(generateAttackActionSequence);
				// The flag is set before the thread starts, so isThinking returns true right after
				// think even if the thread has not yet run.
				isThinkingFlag = true;
				thread.Start();
			}else{
				isThinkingFlag = false;
			}
		}

		public bool isThinking(){
			return isThinkingFlag;
		}
		
		public AttackAction getAttackAction(){
			if(attackActionSequence == null || attackActionSequence.Count == 0){
				// cannot attack
				return null;
			}else{
				Debug.Log("Get the first action from queue, queue size = " + attackActionSequence.Count);
				AttackAction result = attackActionSequence[0];
				attackActionSequence.RemoveAt(0);
				return result;
			}
		}

		private void generateAttackActionSequence(){
			isThinkingFlag = true;
			// The search root is built from the tracker as it stands when the thread runs.
			SearchAIState state = new SearchAIState(gameStateTracker);
			attackActionSequence = connectionStrategy.generatePlan(state);
			if(attackActionSequence != null){
				Debug.Log("connectionStrategy returns a plan, execute");
			}else{
				Debug.Log("connectionStrategy returns a null plan, try expansionStrategy");
				attackActionSequence = expansionStrategy.generatePlan(state);
				if(attackActionSequence == null){
					Debug.Log("expansionStrategy returns a null plan, no action");
				}else{
					Debug.Log("expansionStrategy returns a plan, execute");
				}
			}
			isThinkingFlag = false;
		}
	}// class
}
