/*
 * Per-map settings fixed at construction: fog of war, concentrated or scattered layout, whether
 * areas get more dice, and the greedy AI's difficulty and probability. Maps builds one per
 * configured map. GameController reads the difficulty when creating each player's GreedyAI.
 */
using UnityEngine;

namespace WarOfDice {
	public class MapConfig {
		public enum MapType {Concentrated, Scattered}

		private bool hasFogOfWar;
		private MapType mapType;

		private bool moreDicePerArea;
		
		private GreedyAI.Difficulty greedyAIDifficulty;
		private float greedyAIProb;
		
		public MapConfig (bool hasFogOfWar, MapType mapType, bool moreDicePerArea, GreedyAI.Difficulty greedyAIDifficulty, float greedyAIProb) {
			this.hasFogOfWar = hasFogOfWar;
			this.mapType = mapType;
			this.moreDicePerArea = moreDicePerArea;

			this.greedyAIDifficulty = greedyAIDifficulty;
			this.greedyAIProb = greedyAIProb;
		}

		public GreedyAI.Difficulty getGreedyAIDifficulty () {
			return greedyAIDifficulty;
		}

		public float getGreedyAIProb () {
			return greedyAIProb;
		}

		public bool getHasFogOfWar () {
			return hasFogOfWar;
		}

		public MapType getMapType () {
			return mapType;
		}
		
		public bool getMoreDicePerArea () {
			return moreDicePerArea;
		}
	}
}
