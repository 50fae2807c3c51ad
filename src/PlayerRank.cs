using System;
using UnityEngine;


namespace WarOfDice{
	public class PlayerRank{
		
		public string mapName;
		public string name;
		
		public int maxNumPlayers;
		public PromotionCriteria promotionCriteria;
		
		public PlayerRank lowerRank;
		public PlayerRank higherRank;
		
		public PlayerRank(string mapName, string name, 
			int maxNumPlayers, PromotionCriteria promotionCriteria){
			this.mapName = mapName;
			this.name = name;
			
			this.maxNumPlayers = maxNumPlayers;
			this.promotionCriteria = promotionCriteria;
		}
		
		public PlayerRank setHigherRank(PlayerRank higherRank){
			this.higherRank = higherRank;
			higherRank.lowerRank = this;
			return higherRank;
		}
		
		/// <summary>
		/// The lowest rank is always held; any other rank is held once the rank below meets its
		/// promotion criteria.
		/// </summary>
		public bool hasReachedThisRank(){
			if (lowerRank == null){
				return true;
			}
			return lowerRank.promotionCriteria.canPromoteToNextRank();
		}
		
		/// <summary>
		/// Returns 1 only if other is found below this rank in the chain; anything not found,
		/// including ranks above, gives -1. Ranks match as the same rank object, because names
		/// repeat on every map.
		/// </summary>
		private int compareTo(PlayerRank other){
			if (this == other){
				return 0;
			}
			
			for (PlayerRank currRank = lowerRank; currRank != null; currRank = currRank.lowerRank){
				if (currRank == other){
					return 1;
				}
			}
			return -1; 
		}
		
		
		public bool greaterOrEqualTo(PlayerRank other){
			return compareTo(other) >= 0;
		}
		
		public override string ToString(){
			return "Rank(map:" + mapName + ", name:" + name + ", maxNumPlayers:" + maxNumPlayers + ")";
		}
		
		
	}
}
