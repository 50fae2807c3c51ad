using System.Collections.Generic;

namespace WarOfDice{
	/// <summary>
	/// A group is a connected set of neighbouring areas with the same owner. Only the ownership
	/// passed in is read, so this also runs on the AI's copies of the board on worker threads.
	/// </summary>
	public class AreaGroupUtils{

		public static Dictionary<Area, int> getAreaGroupIds(Dictionary<Area, Player> ownership){
			Dictionary<Area, int> groupIds = new Dictionary<Area, int>();
			int nextId = 0;
			foreach (Area area in ownership.Keys){
				if (!groupIds.ContainsKey(area)){
					foreach (Area member in getGroup(ownership, area)){
						groupIds[member] = nextId;
					}
					nextId++;
				}
			}
			return groupIds;
		}

		/// <summary>
		/// Renumbers in place, because the tracker keeps this dictionary.
		/// </summary>
		public static void updateAreaGroupIds(Dictionary<Area, Player> ownership, Dictionary<Area, int> groupIds, Area changedArea){
			Dictionary<Area, int> newIds = getAreaGroupIds(ownership);
			groupIds.Clear();
			foreach (KeyValuePair<Area, int> entry in newIds){
				groupIds[entry.Key] = entry.Value;
			}
		}

		public static Dictionary<int, HashSet<Area>> getPlayerAreaGroups(Dictionary<Area, Player> ownership, Dictionary<Area, int> groupIds, Player player){
			Dictionary<int, HashSet<Area>> groups = new Dictionary<int, HashSet<Area>>();
			foreach (KeyValuePair<Area, Player> entry in ownership){
				if (entry.Value.Equals(player)){
					int groupId = groupIds[entry.Key];
					if (!groups.ContainsKey(groupId)){
						groups[groupId] = new HashSet<Area>();
					}
					groups[groupId].Add(entry.Key);
				}
			}
			return groups;
		}

		public static bool inSameGroup(Dictionary<Area, int> groupIds, Area area1, Area area2){
			return groupIds[area1] == groupIds[area2];
		}

		/// <summary>
		/// The areas reachable from area through areas of the same owner; area itself is not
		/// included.
		/// </summary>
		public static HashSet<Area> getConnectedAreas(Dictionary<Area, Player> ownership, Area area){
			HashSet<Area> connected = getGroup(ownership, area);
			connected.Remove(area);
			return connected;
		}

		private static HashSet<Area> getGroup(Dictionary<Area, Player> ownership, Area start){
			HashSet<Area> group = new HashSet<Area>();
			Queue<Area> queue = new Queue<Area>();
			group.Add(start);
			queue.Enqueue(start);
			while (queue.Count > 0){
				Area current = queue.Dequeue();
				foreach (Area neighbour in current.getNeighbours()){
					if (!group.Contains(neighbour) && ownership.ContainsKey(neighbour) && ownership[neighbour].Equals(ownership[start])){
						group.Add(neighbour);
						queue.Enqueue(neighbour);
					}
				}
			}
			return group;
		}
	}
}
