using System;
using System.Collections.Generic;

namespace WarOfDice{
	/// <summary>
	/// The areas of one match and their continents (connected groups of areas, see
	/// ContinentMapLoader).
	/// </summary>
	public class ContinentMap : IMap{
		private List<Area> areas;
		private Dictionary<int, Area> areasById = new Dictionary<int, Area>();
		private List<List<Area>> continents;
		private System.Random random;

		public ContinentMap(List<Area> areas, List<List<Area>> continents, System.Random random){
			this.areas = areas;
			this.continents = continents;
			this.random = random;
			foreach(Area area in areas){
				areasById[area.getId()] = area;
			}
		}

		public List<Area> getAreas(){
			return areas;
		}

		public Area getAreaById(int id){
			Area area;
			areasById.TryGetValue(id, out area);
			return area;
		}

		/// <summary>
		/// Every player gets the same number of areas and 2.5 dice per area on average, at least
		/// one die in each and at least two in its first area. The first areas of playerOrder[0]
		/// and [1] border each other on Concentrated maps (the tutorial's scripted attack).
		/// Neutral areas get 1 to 3 dice. Ownership is inserted player by player, each player's
		/// first area first, so the tracker lists it first.
		/// </summary>
		public GameStateTracker initPlayersOnMap(List<Player> playerOrder, Player neutral){
			List<List<Area>> owned = Maps.getCurrentMapConfig().getMapType() == MapConfig.MapType.Concentrated && continents.Count > playerOrder.Count
				? concentrate(playerOrder.Count) : scatter(playerOrder.Count);
			int numAreas = int.MaxValue;
			foreach(List<Area> list in owned){
				numAreas = Math.Min(numAreas, list.Count);
			}
			GameStateTrackerBuilder builder = new GameStateTrackerBuilder();
			for(int p = 0; p < playerOrder.Count; p++){
				List<Area> list = owned[p].GetRange(0, numAreas);
				int[] dice = new int[numAreas];
				// In the tutorial every area starts with two dice, so the scripted computer attack
				// from the computer's first remaining area always has dice to attack with.
				int least = TutorialController.IS_TUTORIAL ? 2 : 1;
				for(int i = 0; i < numAreas; i++){
					dice[i] = least;
				}
				for(int extra = numAreas * 5 / 2 - numAreas * least; extra > 0;){
					int i = random.Next(numAreas);
					if(dice[i] < list[i].capacity){
						dice[i]++;
						extra--;
					}
				}
				for(int i = 1; i < numAreas && dice[0] < 2; i++){
					if(dice[i] > 1){
						dice[i]--;
						dice[0]++;
					}
				}
				for(int i = 0; i < numAreas; i++){
					builder.setAreaPopulation(list[i], playerOrder[p], dice[i]);
				}
			}
			foreach(Area area in areas){
				if(!builder.areaHasPlayer(area)){
					builder.setAreaPopulation(area, neutral, random.Next(1, 4));
				}
			}
			return builder.build();
		}

		/// <summary>
		/// Player i takes continent order[i] (the largest continents, order[1] bordering order[0]),
		/// breadth first from a start area, leaving at least one area of the smallest of these
		/// continents neutral. Continents are connected, so each player's cluster borders a neutral
		/// area of its own continent.
		/// </summary>
		private List<List<Area>> concentrate(int numPlayers){
			List<List<Area>> order = new List<List<Area>>(continents);
			shuffle(order);
			order.Sort((a, b) => b.Count.CompareTo(a.Count));
			Area start0 = null, start1 = null;
			for(int c = 1; c < order.Count && start0 == null; c++){
				foreach(Area area in order[0]){
					foreach(Area neighbour in area.getNeighbours()){
						if(start0 == null && order[c].Contains(neighbour)){
							start0 = area;
							start1 = neighbour;
							List<Area> swap = order[1];
							order[1] = order[c];
							order[c] = swap;
						}
					}
				}
			}
			int numAreas = int.MaxValue;
			for(int p = 0; p < numPlayers; p++){
				numAreas = Math.Min(numAreas, Math.Max(1, order[p].Count - 1));
			}
			List<List<Area>> owned = new List<List<Area>>();
			for(int p = 0; p < numPlayers; p++){
				List<Area> cluster = new List<Area> {p == 0 ? start0 : p == 1 ? start1 : order[p][0]};
				for(int i = 0; i < cluster.Count && cluster.Count < numAreas; i++){
					foreach(Area neighbour in cluster[i].getNeighbours()){
						if(cluster.Count < numAreas && order[p].Contains(neighbour) && !cluster.Contains(neighbour)){
							cluster.Add(neighbour);
						}
					}
				}
				owned.Add(cluster);
			}
			return owned;
		}

		/// <summary>
		/// Deals a random share of areas (as many as a continent has on average) to each player in
		/// turn, so each player's areas lie all over the planet.
		/// </summary>
		private List<List<Area>> scatter(int numPlayers){
			List<Area> shuffled = new List<Area>(areas);
			shuffle(shuffled);
			int numAreas = Math.Max(1, Math.Min(areas.Count / continents.Count, areas.Count / numPlayers));
			List<List<Area>> owned = new List<List<Area>>();
			for(int p = 0; p < numPlayers; p++){
				owned.Add(new List<Area>());
				for(int i = 0; i < numAreas; i++){
					owned[p].Add(shuffled[i * numPlayers + p]);
				}
			}
			return owned;
		}

		private void shuffle<T>(List<T> list){
			for(int i = list.Count - 1; i > 0; i--){
				int j = random.Next(i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
