using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// The normal game loop: each player attacks until it has no more attacks, is reinforced, and
	/// hands the turn to the next living player, until the game is finished.
	/// </summary>
	public class DicePlanetStateMachine : StateMachine{
		
		/// <summary>
		/// Main sets currentPlayer, miniMap, playerUIs and messageBoard after construction.
		/// </summary>
		public DicePlanetStateMachine(GameController gameController):base(new StateContext(), null, null){
			context.gameController = gameController;
			context.gameSpeed = GameConfig.getGameSpeed();
			GameState[] states = createTransitionMap(this, context);
			initState = states[0];
			finalState = states[1];
		}
		
		/// <summary>
		/// Adds the loop to sm and returns {initial state, final state}. The initial state
		/// continues the turn of the current player.
		/// </summary>
		public static GameState[] createTransitionMap(StateMachine sm, StateContext ctx){
			GetAttackAction getAttackAction = new GetAttackAction(ctx);
			getAttackAction.inGameLoop = true;
			GameState fight = new DiceFightSubMachineState("DiceFightSubMachineState", ctx);
			GameState kamikaze = new DiceKamikazeSubMachineState("DiceKamikazeSubMachineState", ctx);
			GameState reinforcement = new BringReinforcement(ctx);
			GameState gameOver = new GameOver(ctx);
			// The seat order at the start, so the next player is found even after players died.
			List<Player> seats = new List<Player>(ctx.gameController.playerOrder);
			GameState nextPlayer = new DelegateState("NextPlayer", ctx, () => {
				int i = seats.IndexOf(ctx.currentPlayer);
				do {
					if (++i >= seats.Count){
						i = 0;
						ctx.currentRound++;
					}
				} while (!ctx.gameController.playerOrder.Contains(seats[i]));
				ctx.currentPlayer = seats[i];
				ctx.numAttackActionsThisTurn = 0;
				ctx.gameSpeed = GameConfig.getGameSpeed();
				return GameState.DONE;
			});
			
			sm.addTransition(getAttackAction, GameState.WAIT, getAttackAction);
			sm.addTransition(getAttackAction, GetAttackAction.HAS_ATTACK_ACTION, fight);
			sm.addTransition(getAttackAction, GetAttackAction.HAS_KAMIKAZE_ACTION, kamikaze);
			sm.addTransition(getAttackAction, GetAttackAction.NO_ACTION, reinforcement);
			sm.addTransition(getAttackAction, GetAttackAction.GAME_OVER, gameOver);
			// GetAttackAction checks for the end of the game before each decision.
			foreach (GameState subMachineState in new GameState[]{fight, kamikaze}){
				sm.addTransition(subMachineState, GameState.WAIT, subMachineState);
				sm.addTransition(subMachineState, GameState.DONE, getAttackAction);
			}
			sm.addTransition(reinforcement, GameState.WAIT, reinforcement);
			sm.addTransition(reinforcement, GameState.DONE, nextPlayer);
			sm.addTransition(nextPlayer, GameState.DONE, getAttackAction);
			sm.addTransition(gameOver, GameState.WAIT, gameOver);
			return new GameState[]{getAttackAction, gameOver};
		}
		
		/// <summary>
		/// Main draws the end screen by itself; this state only stays, with no timeout.
		/// </summary>
		class GameOver : GameState{
			public GameOver(StateContext context):base("GameOver", context){}
			
			public override string proceed(){
				return WAIT;
			}
			
			public override float getTimeout(){
				return Mathf.Infinity;
			}
		}
	}
}
