using System;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Gets the current player's next attack: a human's through context.humanStatus, which Main
	/// sets, a computer's from one of its AIs. The chosen areas are locked before the result.
	/// </summary>
	public class GetAttackAction : GameState{
		public static string HAS_ATTACK_ACTION = "HAS_ATTACK_ACTION";
		public static string HAS_KAMIKAZE_ACTION = "HAS_KAMIKAZE_ACTION";
		public static string NO_ACTION = "NO_ACTION";
		public static string GAME_OVER = "GAME_OVER";
		
		/// <summary>
		/// Set by the normal game loop, which maps HAS_KAMIKAZE_ACTION and GAME_OVER. The
		/// tutorial's own states map neither, so there a kamikaze is fought as a plain attack.
		/// </summary>
		public bool inGameLoop;
		AI ai;
		bool thinkStarted;
		
		public GetAttackAction(StateContext context):base("GetAttackAction", context){}
		
		public override string proceed(){
			Player player = context.currentPlayer;
			if (isNewState()){
				thinkStarted = false;
				if (player.isHuman){
					context.humanStatus = StateContext.HumanStatus.Deciding;
				}
			}
			// Checked every frame: a human's fight may end the game after this state was entered.
			if (inGameLoop && context.isGameFinished()){
				context.humanStatus = StateContext.HumanStatus.NoAction;
				return GAME_OVER;
			}
			if (player.isHuman){
				switch (context.humanStatus){
					case StateContext.HumanStatus.HasAttackAction: return lockAttack(HAS_ATTACK_ACTION);
					case StateContext.HumanStatus.HasKamikazeAction: return lockAttack(inGameLoop ? HAS_KAMIKAZE_ACTION : HAS_ATTACK_ACTION);
					case StateContext.HumanStatus.NoAction: return NO_ACTION;
					default: return WAIT;
				}
			}
			// The AI copies the live board, so it thinks only when no fight is running.
			if (context.subMachinePool.Count > 0 || context.hasLockedAreas()){
				return WAIT;
			}
			if (!thinkStarted){
				// One AI for the whole turn: the greedy one with the map's probability.
				if (ai == null || context.numAttackActionsThisTurn == 0){
					ai = UnityEngine.Random.Range(0f, 1f) < Maps.getCurrentMapConfig().getGreedyAIProb() ? player.greedyAI : player.advancedAI;
				}
				ai.think();
				thinkStarted = true;
			}
			if (ai.isThinking()){
				return WAIT;
			}
			AttackAction action = ai.getAttackAction();
			if (action == null){
				return NO_ACTION;
			}
			if (!isValidOnBoard(action)){
				Debug.Log("Invalid attack " + action + ", the turn ends");
				ai.reset();
				return NO_ACTION;
			}
			context.attacker = context.gameController.areaControllers[action.fromArea];
			context.defender = context.gameController.areaControllers[action.targetArea];
			return lockAttack(HAS_ATTACK_ACTION);
		}
		
		bool isValidOnBoard(AttackAction action){
			try {
				action.validate(context.gameController.getGameStateTracker());
			} catch (Exception e){
				Debug.Log(e.Message);
				return false;
			}
			return action.attacker.Equals(context.currentPlayer) && !action.fromArea.isLocked && !action.targetArea.isLocked;
		}
		
		string lockAttack(string result){
			context.gameSpeed = GameConfig.getGameSpeed();
			context.validateAndLockConflictAreas();
			context.numAttackActionsThisTurn++;
			return result;
		}
		
		/// <summary>
		/// A human may think as long as needed, and the AI thinks on a thread measured in real
		/// time, not in frames.
		/// </summary>
		public override float getTimeout(){
			return Mathf.Infinity;
		}
	}
}
