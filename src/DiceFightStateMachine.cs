/*
 * Runs one dice fight as a chain of states sharing ctx: roll both areas' dice, wait until no part
 * moves, show the numbers, pause, resolve the winner, wait for the dice to settle, then unlock and
 * refresh the board. A WAIT result loops a state onto itself and DONE moves to the next one. Quick
 * mode skips the roll animations and the number display.
 */
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// One dice fight on a copied context: roll, show the numbers, resolve, let the dice settle,
	/// unlock. Building it has no side effects.
	/// </summary>
	public class DiceFightStateMachine : StateMachine{
		
		public DiceFightStateMachine(StateContext ctx):base(ctx, null, null){
			AreaController attacker = ctx.attacker;
			AreaController defender = ctx.defender;
			// Copied once, so every step of this fight uses the same speed even if the context's
			// flag changes later.
			bool quick = ctx.quickAnimation;
			
			// The results are stored on ctx, which is how they reach the number display and the
			// resolve step.
			GameState roll = new DelegateState("RollDice", ctx, () => {
				ctx.attackerResult = attacker.rollDice();
				ctx.defenderResult = defender.rollDice();
				if (!quick){
					attacker.rollDiceAnimation(ctx.attackerResult);
					defender.rollDiceAnimation(ctx.defenderResult);
				}
				return GameState.DONE;
			});
			// Returns WAIT, and so loops on itself, while either area's dice are still moving from
			// the roll.
			GameState showNumbers = new DelegateState("ShowDiceNumbers", ctx, () => {
				if (attacker.hasMovingParts() || defender.hasMovingParts()){
					return GameState.WAIT;
				}
				if (!quick){
					attacker.showDiceNumber(ctx.attackerResult);
					defender.showDiceNumber(ctx.defenderResult);
				}
				return GameState.DONE;
			});
			// Gives one second to read the numbers, or none in quick mode.
			GameState readNumbers = new WaitForSomeTime(ctx, quick ? 0f : 1f);
			GameState resolve = new DelegateState("ResolveFight", ctx, () => {
				if (ctx.attackerWins()){
					defender.destroyAsDefender(ctx.getAreaOwner(attacker.area), !quick);
					if (quick){
						attacker.attackerOccupyDefeatedAreaQuick(defender);
					} else {
						attacker.attackerOccupyDefeatedArea(defender);
					}
					// Checked after the occupation, so the trap goes off once the attacker holds
					// the area.
					if (defender.getHasLandmine()){
						defender.attackedByBombTrap();
					}
				} else {
					attacker.destroyAsAttacker(!quick);
					if (!quick){
						attacker.allDiceBackToStackLocations(AreaController.DiceMovementTrajectory.Flat, true);
						defender.allDiceBackToStackLocations(AreaController.DiceMovementTrajectory.Flat, false);
					}
				}
				return GameState.DONE;
			});
			GameState settle = new DelegateState("WaitForDice", ctx, () =>
				attacker.hasMovingParts() || defender.hasMovingParts() ? GameState.WAIT : GameState.DONE);
			GameState finish = new DelegateState("FinishFight", ctx, () => {
				ctx.unlockConflictAreas();
				// unlock recolours only on human turns or at speeds up to Fast.
				defender.updateColor();
				ctx.gameController.removeDeadPlayers();
				ctx.gameController.updateDiceVisibility();
				return GameState.DONE;
			});
			
			addTransition(roll, GameState.DONE, showNumbers);
			addTransition(showNumbers, GameState.WAIT, showNumbers);
			addTransition(showNumbers, GameState.DONE, readNumbers);
			addTransition(readNumbers, GameState.WAIT, readNumbers);
			addTransition(readNumbers, GameState.DONE, resolve);
			addTransition(resolve, GameState.DONE, settle);
			addTransition(settle, GameState.WAIT, settle);
			addTransition(settle, GameState.DONE, finish);
			// finish has no outgoing transition and is set as the final state.
			initState = roll;
			finalState = finish;
		}
	}
}
