namespace WarOfDice{
	/// <summary>
	/// A kamikaze on a copied context: all attacking dice but one become bombs, fly to the target
	/// and explode there. Building it has no side effects.
	/// </summary>
	public class DiceKamikazeMachine : StateMachine{
		
		public DiceKamikazeMachine(StateContext ctx):base(ctx, null, null){
			GameState toBombs = new DelegateState("TurnDiceToBombs", ctx, () => {
				ctx.attacker.turnAllDiceButOneToBombs();
				return GameState.DONE;
			});
			GameState throwBombs = new ThrowBombsToEnemy(ctx);
			GameState detonate = new DelegateState("DetonateBombs", ctx, () => {
				ctx.attacker.detonateBombs(ctx.defender);
				return GameState.DONE;
			});
			GameState explosion = new WaitForSomeTime(ctx, 1f);
			GameState finish = new DelegateState("FinishKamikaze", ctx, () => {
				ctx.unlockConflictAreas();
				return GameState.DONE;
			});
			
			addTransition(toBombs, GameState.DONE, throwBombs);
			addTransition(throwBombs, GameState.WAIT, throwBombs);
			addTransition(throwBombs, GameState.DONE, detonate);
			addTransition(detonate, GameState.DONE, explosion);
			addTransition(explosion, GameState.WAIT, explosion);
			addTransition(explosion, GameState.DONE, finish);
			initState = toBombs;
			finalState = finish;
		}
	}
}
