using System.Collections.Generic;

namespace WarOfDice
{
	/// <summary>
	/// Maps each search state to the probability of reaching it.
	/// </summary>
	public class SearchAIOutcome{
		public Dictionary<SearchAIState, float> outcomes; // map of search AI state -> probability of that state
		
		public SearchAIOutcome(){
			outcomes = new Dictionary<SearchAIState, float>();
		}
		
		// return self
		public SearchAIOutcome add(SearchAIState newState, float probability){
			return this;
		}
	}
}
