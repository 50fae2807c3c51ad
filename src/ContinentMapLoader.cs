using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Builds a random map on the planet tiling: the tiles are cut into areas of the current map's
	/// size range (from the maps text), and the areas are grouped into continents, one for each
	/// player plus the rest neutral. Runs on the loading worker thread.
	/// </summary>
	public class ContinentMapLoader{
		private Dictionary<string, int[]> areaSizes = new Dictionary<string, int[]>();
		private int[] defaultSizes;
		private System.Random random = new System.Random();

		/// <summary>
		/// Each line that is not empty or a '#' comment reads "name minTiles maxTiles".
		/// </summary>
		public ContinentMapLoader(string mapsText){
			foreach(string line in mapsText.Split('\n')){
				string[] fields = line.Split(new char[] {' ', '\t', '\r'}, StringSplitOptions.RemoveEmptyEntries);
				if(fields.Length < 3 || fields[0].StartsWith("#")){
					continue;
				}
				areaSizes[fields[0]] = new int[] {int.Parse(fields[1]), int.Parse(fields[2])};
				if(defaultSizes == null){
					defaultSizes = areaSizes[fields[0]];
				}
			}
		}

		/// <summary>
		/// Groups the areas into numContinents continents: connected groups of whole areas of
		/// about equal area count. On Concentrated maps each player starts on a continent of its own.
		/// </summary>
		public IMap randomMap(int numContinents, LoadingBar loadingBar){
			Dictionary<int, Polygon> tiles = new BuckyBall3(loadingBar).getTiles();
			int[] sizes;
			if(!areaSizes.TryGetValue(Maps.getCurrentMap(), out sizes)){
				sizes = defaultSizes;
			}
			List<List<Polygon>> groups = cutIntoGroups(tiles, sizes[0], sizes[1]);
			List<Area> areas = new List<Area>();
			foreach(List<Polygon> group in groups){
				Area area = new Area(areas.Count);
				foreach(Polygon tile in group){
					area.addTile(tile);
				}
				areas.Add(area);
			}
			foreach(Area area in areas){
				area.updateAreaBorder();
			}
			foreach(Area area in areas){
				area.calculateBorderLoop();
				area.orderTilesByLocations();
			}
			List<List<Area>> continents = createContinents(areas, numContinents);
			loadingBar.finishTask("generateMap");
			return new ContinentMap(areas, continents, random);
		}

		/// <summary>
		/// Grows connected groups of random target size, each from the free tile with the most
		/// taken neighbours so that no free pockets are left behind. Then, until nothing changes,
		/// groups below minTiles join the neighbour group they share the most edges with, and
		/// whatever a group encloses joins that group, so every group has one outline.
		/// </summary>
		private List<List<Polygon>> cutIntoGroups(Dictionary<int, Polygon> tiles, int minTiles, int maxTiles){
			int numTiles = tiles.Count;
			int[] groupOf = new int[numTiles];
			for(int t = 0; t < numTiles; t++){
				groupOf[t] = -1;
			}
			List<List<Polygon>> groups = new List<List<Polygon>>();
			int free = numTiles;
			while(free > 0){
				Polygon next = null;
				int best = -1;
				int offset = random.Next(numTiles);
				for(int k = 0; k < numTiles; k++){
					Polygon tile = tiles[(k + offset) % numTiles];
					int score = groupOf[tile.getId()] < 0 ? countNeighbours(tile, groupOf, g => g >= 0) : -1;
					if(score > best){
						next = tile;
						best = score;
					}
				}
				int id = groups.Count;
				List<Polygon> group = new List<Polygon>();
				groups.Add(group);
				int target = random.Next(minTiles, maxTiles + 1);
				while(next != null && group.Count < target){
					group.Add(next);
					groupOf[next.getId()] = id;
					free--;
					// The next tile is the free neighbour most surrounded by the group.
					next = null;
					best = -1;
					foreach(Polygon member in group){
						foreach(Polygon candidate in member.getNeighbours()){
							int score = countNeighbours(candidate, groupOf, g => g == id) * 8 + random.Next(8);
							if(groupOf[candidate.getId()] < 0 && score > best){
								next = candidate;
								best = score;
							}
						}
					}
				}
			}
			for(bool changed = true; changed;){
				changed = false;
				for(int id = 0; id < groups.Count; id++){
					if(groups[id] != null && groups[id].Count < minTiles){
						Dictionary<int, int> shared = new Dictionary<int, int>();
						int target = -1;
						foreach(Polygon tile in groups[id]){
							foreach(Polygon neighbour in tile.getNeighbours()){
								int g = groupOf[neighbour.getId()];
								if(g != id){
									shared[g] = shared.ContainsKey(g) ? shared[g] + 1 : 1;
									if(target < 0 || shared[g] > shared[target]){
										target = g;
									}
								}
							}
						}
						merge(groups, groupOf, id, target);
						changed = true;
					}
				}
				for(int id = 0; id < groups.Count; id++){
					if(groups[id] != null && absorbEnclosed(tiles, groups, groupOf, id)){
						changed = true;
					}
				}
			}
			groups.RemoveAll(g => g == null);
			return groups;
		}

		private static int countNeighbours(Polygon tile, int[] groupOf, Predicate<int> match){
			int count = 0;
			foreach(Polygon neighbour in tile.getNeighbours()){
				if(match(groupOf[neighbour.getId()])){
					count++;
				}
			}
			return count;
		}

		private static void merge(List<List<Polygon>> groups, int[] groupOf, int from, int to){
			foreach(Polygon tile in groups[from]){
				groupOf[tile.getId()] = to;
			}
			groups[to].AddRange(groups[from]);
			groups[from] = null;
		}

		/// <summary>
		/// Splits the tiles outside the group into connected parts. All but the largest part are
		/// enclosed by the group, and the whole groups inside them are merged into it.
		/// </summary>
		private static bool absorbEnclosed(Dictionary<int, Polygon> tiles, List<List<Polygon>> groups, int[] groupOf, int id){
			int[] part = new int[tiles.Count];
			List<List<Polygon>> parts = new List<List<Polygon>>();
			foreach(Polygon start in tiles.Values){
				if(groupOf[start.getId()] == id || part[start.getId()] > 0){
					continue;
				}
				List<Polygon> members = new List<Polygon>();
				parts.Add(members);
				part[start.getId()] = parts.Count;
				members.Add(start);
				for(int i = 0; i < members.Count; i++){
					foreach(Polygon neighbour in members[i].getNeighbours()){
						if(groupOf[neighbour.getId()] != id && part[neighbour.getId()] == 0){
							part[neighbour.getId()] = parts.Count;
							members.Add(neighbour);
						}
					}
				}
			}
			if(parts.Count < 2){
				return false;
			}
			parts.Sort((a, b) => b.Count.CompareTo(a.Count));
			for(int p = 1; p < parts.Count; p++){
				foreach(Polygon tile in parts[p]){
					int g = groupOf[tile.getId()];
					if(g != id){
						merge(groups, groupOf, g, id);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Seeds are spread out (each the area farthest from the seeds before it); then the
		/// continents take turns adding one random neighbouring free area until none is left, which
		/// keeps their area counts close.
		/// </summary>
		private List<List<Area>> createContinents(List<Area> areas, int numContinents){
			Dictionary<Area, int> continentOf = new Dictionary<Area, int>();
			List<List<Area>> continents = new List<List<Area>>();
			List<List<Area>> frontiers = new List<List<Area>>();
			Area seed = areas[random.Next(areas.Count)];
			while(seed != null && continents.Count < numContinents){
				continentOf[seed] = continents.Count;
				continents.Add(new List<Area> {seed});
				frontiers.Add(new List<Area>(seed.getNeighbours()));
				seed = null;
				float farthest = -1;
				foreach(Area area in areas){
					float nearest = float.MaxValue;
					foreach(List<Area> continent in continents){
						nearest = Math.Min(nearest, Vector3.Distance(area.geoOrderedTiles[0].getCenter(), continent[0].geoOrderedTiles[0].getCenter()));
					}
					if(!continentOf.ContainsKey(area) && nearest > farthest){
						seed = area;
						farthest = nearest;
					}
				}
			}
			for(bool grown = true; grown;){
				grown = false;
				for(int c = 0; c < continents.Count; c++){
					List<Area> frontier = frontiers[c];
					while(frontier.Count > 0){
						int index = random.Next(frontier.Count);
						Area area = frontier[index];
						frontier.RemoveAt(index);
						if(!continentOf.ContainsKey(area)){
							continentOf[area] = c;
							continents[c].Add(area);
							frontier.AddRange(area.getNeighbours());
							grown = true;
							break;
						}
					}
				}
			}
			return continents;
		}
	}
}
