namespace WarOfDice{
	/// <summary>
	/// A computer player's attack planner. think() may finish on another thread, so callers poll
	/// isThinking() before asking for the next action; null means no more attacks this turn.
	/// </summary>
	public interface AI{
		void reset();
		void think();
		bool isThinking();
		AttackAction getAttackAction();
	}
}
