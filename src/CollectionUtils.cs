using System.Collections.Generic;

namespace WarOfDice{
	public class CollectionUtils{
		private static System.Random random = new System.Random();

		/// <summary>
		/// Exactly n distinct elements in random order. Uses System.Random, so it is safe on the
		/// map loading thread.
		/// </summary>
		public static List<T> randomSubset<T>(List<T> list, int n){
			List<T> candidates = new List<T>(list);
			List<T> subset = new List<T>();
			for (int i = 0; i < n; i++){
				int index = random.Next(candidates.Count);
				subset.Add(candidates[index]);
				candidates.RemoveAt(index);
			}
			return subset;
		}
	}
}
