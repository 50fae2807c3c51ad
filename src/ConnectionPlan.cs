namespace WarOfDice{
	/// <summary>
	/// A searched state in which two of the player's groups are joined, with the size of its
	/// largest group and the chance of getting there.
	/// </summary>
	public class ConnectionPlan{
		public SearchAIState targetState;
		public int biggestGroupSize;
		public float probability;
		
		public ConnectionPlan(SearchAIState successState, Player player){
			this.targetState = successState;
			this.biggestGroupSize = successState.getBiggestAreaSize(player);
			this.probability = successState.existingProbability;
		}
	}
}
