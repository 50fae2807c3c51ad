/*
 * Collects starting owners and dice counts area by area, then builds a GameStateTracker over them,
 * which derives the area group ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice {
	class GameStateTrackerBuilder {
		private Dictionary<Area, int> areaPopulation = new Dictionary<Area, int>();
		private Dictionary<Area, Player> areaOwnership = new Dictionary<Area, Player>();

		public GameStateTrackerBuilder () {			
		}
		
		public void setAreaPopulation (Area area, Player player, int population) {
			// Clamps to capacity, e.g. 9 dice for a capacity-6 area become 6.
			areaPopulation [area] = Mathf.Min (area.capacity, population);
			areaOwnership [area] = player;
		}

		public bool areaHasPlayer (Area area) 
		{
			return areaOwnership.ContainsKey (area);
		}

		public bool areaHasPopulation (Area area) 
		{
			return areaPopulation.ContainsKey (area);
		}

		public GameStateTracker build() {			
			// Hands over its own dictionaries, so later builder calls change the built tracker.
			return new GameStateTracker (areaOwnership, areaPopulation);
		}
	}
}
