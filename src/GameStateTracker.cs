/*
 * Holds the board state: owner and dice count per area, plus each area's connected-group id kept
 * in step by AreaGroupUtils. setPopulation enforces capacity. On an owner change it refreshes
 * group ids and both players' cached largest group size. Every call also recomputes which areas
 * are owned by or border a human player. Queries index the dictionaries directly and expect the
 * area to be present. The copy constructor duplicates the three dictionaries, while both caches
 * start empty and refill on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace WarOfDice {
	public class GameStateTracker {		
		protected Dictionary<Area, Player> areaOwnership;
		protected Dictionary<Area, int> areaPopulation;
		// At the beginning, each area will connect to other areas (ownership).
		// Each contiguous area belongs to the same group, and each area group
		// has a unique group ID. Thus, maintain the mapping of area to
		// area group.
		private Dictionary<Area, int> areaGroupIds; 

		public GameStateTracker (Dictionary<Area, Player> areaOwnership, Dictionary<Area, int> areaPopulation) 
			: this(areaOwnership, areaPopulation, AreaGroupUtils.getAreaGroupIds (areaOwnership)) {					
		}

		/// <summary>
		/// Largest connected-group size per player, refreshed for both players on each owner change
		/// and filled lazily otherwise.
		/// </summary>
		private Dictionary<Player, int> maxNumConnectedAreasCache = new Dictionary<Player, int>();
		/// <summary>
		/// Per area, whether its owner or any neighbour's owner is human; rebuilt in full by every
		/// setPopulation call.
		/// </summary>
		private Dictionary<Area, bool> areaOrNeighbourOwnedByHumanPlayer = new Dictionary<Area, bool>();

		public GameStateTracker (Dictionary<Area, Player> areaOwnership, Dictionary<Area, int> areaPopulation, Dictionary<Area, int> areaGroupIds) {		  
			this.areaOwnership = areaOwnership;
			this.areaPopulation = areaPopulation;			
			this.areaGroupIds = areaGroupIds;			
		}

		/// <summary>
		/// Copies the three dictionaries so changes to the copy leave this tracker's state alone;
		/// Area and Player objects stay shared.
		/// </summary>
		public GameStateTracker (GameStateTracker other) 
			: this(new Dictionary<Area, Player>(other.areaOwnership), new Dictionary<Area, int>(other.areaPopulation), new Dictionary<Area, int>(other.areaGroupIds)) 
		{}


		public void attackerWins (Area fromArea, Area targetArea, Player attacker) {
			int prevNumDice = areaPopulation[fromArea];
			// The attacker moves all but one die, capped by the target's capacity: 5 dice into a
			// capacity-8 area leaves 4 there and 1 behind; into a capacity-3 area, 3 and 2.
			int targetPopulation = Mathf.Min(targetArea.capacity, prevNumDice-1);
			setPopulation (targetArea, attacker, targetPopulation);
			setPopulation (fromArea, attacker, prevNumDice - targetPopulation);
		}

		public void defenderWins (Area fromArea, int numSurvivingDice) {			
			setPopulation (fromArea, areaOwnership[fromArea], numSurvivingDice);
		}

		public void destroyDiceInArea (Area area) {
			// An emptied area goes to the neutral player.
			setPopulation (area, GameController.NEUTRAL_PLAYER, 0);
		}

		public void setPopulation (Area area, Player player, int population) {			
			if (population > area.capacity) {
				throw new Exception("population (" + population + ") > area.capacity (" + area.capacity + ")");
			}
			
			areaPopulation[area] = population;
			
			// Group ids and group-size caches depend only on ownership, so a pure dice count
			// change skips them.
			if (!areaOwnership.ContainsKey (area) || !areaOwnership [area].Equals (player)) {
				Player prevOwner = areaOwnership [area];
				
				areaOwnership [area] = player;			
				ownershipUpdated (area);
				
				// Both the losing and the gaining player's largest group may change.
				updateMaxNumConnectedAreas (prevOwner);				
				updateMaxNumConnectedAreas (player);
			}
			updateAreaOrNeighbourOwnedByHumanPlayer ();
		}

		private void ownershipUpdated (Area area) {
			AreaGroupUtils.updateAreaGroupIds (areaOwnership, areaGroupIds, area);
		}

		public Dictionary<int, HashSet<Area>> getPlayerAreaGroups (Player player) {
			return AreaGroupUtils.getPlayerAreaGroups(areaOwnership, areaGroupIds, player);
		}
		
		/// <summary>
		/// Unlike getOccupiedAreas, includes areas holding zero dice.
		/// </summary>
		public List<Area> getPlayerAreas (Player player) {			
			List<Area> areas = new List<Area> ();
			foreach (KeyValuePair<Area, Player> entry in areaOwnership) {
				if (entry.Value.Equals(player)) {
					areas.Add (entry.Key);
				}
			}
			return areas;
		}

		public bool inSameGroup (Area area1, Area area2) {						
			return AreaGroupUtils.inSameGroup (areaGroupIds, area1, area2);
		}

		public bool sameOwner (Area area1, Area area2) {
			return areaOwnership [area1].Equals (areaOwnership [area2]);
		}

		public bool hasAreaOwner (Area area) {
			return areaOwnership.ContainsKey (area);
		}

		public Player getAreaOwner (Area area) {
			return areaOwnership[area];
		}

		public bool areaIsOwnedByPlayer(Area area, Player player) {
			return areaOwnership[area].Equals(player);
		}

		/// <summary>
		/// Skips the capacity check and the caches; the owner is unchanged.
		/// </summary>
		public void addOneDice(Area area) {
			areaPopulation [area]++;
		}

		public bool playerOwnsArea (Player player, Area area) {
			return areaOwnership [area].Equals (player);
		}

		public List<Area> getOccupiedAreas(Player player) {
			List<Area> areas = new List<Area>();
			foreach (KeyValuePair <Area, int> entry in areaPopulation) {
				Area area = entry.Key;
				if (playerOwnsArea (player, area) && entry.Value > 0) {
					areas.Add (area);
				}
			}
			return areas;
		}

		public int getAreaPopulation (Area area) {
			return areaPopulation [area];
		}
		
		private void updateMaxNumConnectedAreas (Player player) {
			int maxConnectedAreas = 0;
			foreach (HashSet<Area> group in getPlayerAreaGroups (player).Values) {
				if (group.Count > maxConnectedAreas) {
					maxConnectedAreas = group.Count;
				}
			}
			maxNumConnectedAreasCache[player] = maxConnectedAreas;
		}

		public int getMaxNumConnectedAreas (Player player) {
			if (!maxNumConnectedAreasCache.ContainsKey (player)) {
				updateMaxNumConnectedAreas(player);
			}
			return maxNumConnectedAreasCache [player];			
		}

		public float getPopulationDensity (Player player) {
			int populationTotal = 0;
			int capacityTotal = 0;

			foreach (KeyValuePair <Area, int> entry in areaPopulation) {
				Area area = entry.Key;						
				if (playerOwnsArea(player, area)) {
					int population = entry.Value;
					if (population > 0) {
						populationTotal += population;
						capacityTotal += area.capacity;					
					}
				}
			}
			// Only areas holding dice count toward capacity: 3 of 8 and 8 of 8 give 11/16 =
			// 0.6875; with none, 0/0 in float gives NaN.
			float populationDensity = (float)populationTotal/capacityTotal;
			return populationDensity;
		}

		public HashSet<Area> getConnectedAreas (Area area) {
			return AreaGroupUtils.getConnectedAreas (areaOwnership, area);
		}

		/// <summary>
		/// Reads the owner of every neighbour, so each neighbour must have an ownership entry.
		/// </summary>
		public void updateAreaOrNeighbourOwnedByHumanPlayer () {
			foreach (Area area in areaOwnership.Keys) {
				if (getAreaOwner (area).isHuman) {
					areaOrNeighbourOwnedByHumanPlayer [area] = true;
				} else {
					bool containsHuman = false;
					foreach (Area otherArea in area.getNeighbours ()) {
						if (getAreaOwner (otherArea).isHuman) {
							areaOrNeighbourOwnedByHumanPlayer [area] = true;
							containsHuman = true;
							break;
						}
					}
					// Without this, an area whose human neighbour was lost would keep a stale
					// true.
					if (!containsHuman) {
						areaOrNeighbourOwnedByHumanPlayer [area] = false;
					}
				}
			}
		}

		public bool isAreaOrNeighbourOwnedByHumanPlayer (Area area) {
			// Fills the table on the first query for an unseen area.
			if (!areaOrNeighbourOwnedByHumanPlayer.ContainsKey (area)) {
				updateAreaOrNeighbourOwnedByHumanPlayer ();
			}
			return areaOrNeighbourOwnedByHumanPlayer [area];
		}
	}
}
