using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
	public class ReinforcementAI{
		Player player;
		GameController gameController;
		public ReinforcementAI(Player player, GameController gameController){
			this.player = player;
			this.gameController = gameController;
		}
		/// <summary>
		/// Builds a map from area to the number of new dice it gets, drawn at random with weights
		/// that favour areas bordering enemies.
		/// </summary>
		public Dictionary<AreaController, int> generateWeightedRandomReinforcementPlan(){
			List<AreaController> areaControllers = getAIPlayerAreas(player);
			Dictionary<AreaController, int> areaWeights = getReinforcementAreaWeight(areaControllers, player);
			Dictionary<AreaController, int> areaReinforcement = randomReinforcementWithWeight(areaControllers, areaWeights, player);
			
			return areaReinforcement;
		}
		private Dictionary<AreaController, int> randomReinforcementWithWeight(List<AreaController> areas, 
			Dictionary<AreaController, int> areaWeights, Player player){
			// Only computer players with a non-negative id may be reinforced.
			if(player.getId() < 0 || player.isHuman){
				throw new Exception("player.getId() < 0 || player.isHuman");
			}
			int reinforceCount = gameController.getGameStateTracker().getMaxNumConnectedAreas(player);
			Debug.Log(player + " gets at most " + reinforceCount + " new dice");
			System.Random rnd = new System.Random();
			Dictionary<AreaController, int> areaReinforcement = new Dictionary<AreaController, int>();
			for(int i = 0; i < reinforceCount; i++){
				// accumulate weight, if the sum is larger than random generated number, select the area
				int accWeight = 0;
				Dictionary<int, AreaController> weightedReinforceArea = new Dictionary<int, AreaController>();
				foreach(KeyValuePair<AreaController, int> pair in areaWeights){
					AreaController areaController = pair.Key;
					int plannedDice = areaReinforcement.ContainsKey(areaController)? areaReinforcement[areaController]: 0;
					// check if there is space to add new dice
					if(gameController.getGameStateTracker().getAreaPopulation(areaController.area) + plannedDice 
						   >= areaController.area.capacity){
						// area already filled with dice
						continue;
					}
					int weight = pair.Value;
					accWeight += weight;
					weightedReinforceArea[accWeight] = areaController;
				}
				// if no area needs to be reinforced, end
				if(accWeight == 0){
					Debug.Log("Can't convert all resource to dice, not enough space");
					break;
				}
				// otherwise generate a random number
				int randomWeight = rnd.Next(0, accWeight);
				List<int> weights = new List<int>(weightedReinforceArea.Keys);
				weights.Sort();
				AreaController selectedArea = null;
				foreach(int w in weights){
					if(randomWeight < w){
						selectedArea = weightedReinforceArea[w];
						break;
					}
				}
				if(selectedArea == null){
					throw new Exception("selectedArea == null");
				}
				if(areaReinforcement.ContainsKey(selectedArea)){
					// double check the boundary condition
					if(areaReinforcement[selectedArea] + selectedArea.getDiceCount() < selectedArea.area.capacity){
						areaReinforcement[selectedArea] ++;
					}else{
						throw new Exception("areaReinforcement[selectedArea] + selectedArea.dice.Count < selectedArea.area.capacity");
					}
				}else{
					if(selectedArea.getDiceCount() < selectedArea.area.capacity){
						areaReinforcement[selectedArea] = 1;
					}else{
						throw new Exception("selectedArea.dice.Count >= selectedArea.area.capacity");
					}
				}
			}
			return areaReinforcement;
		}
		
		/// <summary>
		/// Each area starts at weight 1 and gains 100 for each die on every neighbouring area of
		/// another player (not the neutral one, id -1). Areas far from enemies keep a small chance
		/// of being picked.
		/// </summary>
		private Dictionary<AreaController, int>  getReinforcementAreaWeight(List <AreaController> areas, Player player){
			Dictionary<AreaController, int> areaWeights = new Dictionary<AreaController, int>();
			foreach(AreaController areaController in areas){
				// encourage AI to put dice in its area neighbouring with the enemy
				// influnced by the enemy area dice count
				int areaWeight = 1;
				
				foreach(Area neighbour in areaController.area.getNeighbours()){
					if(!gameController.getGameStateTracker().areaIsOwnedByPlayer(neighbour, player) && 
					   gameController.getGameStateTracker().getAreaOwner(neighbour).getId() >= 0){
						// put strong weight on the enemy neighbours
						areaWeight += (gameController.getGameStateTracker().getAreaPopulation(neighbour)*100);
					}
				}
				areaWeights[areaController] = areaWeight;
			}
			return areaWeights;
		}
		private List<AreaController> getAIPlayerAreas(Player player){
			List<AreaController> areaControllers = new List<AreaController>();
			foreach(AreaController ac in gameController.areaControllers.Values){
				if(gameController.getGameStateTracker().areaIsOwnedByPlayer(ac.area, player)){
					areaControllers.Add(ac);
				}
			}
			return areaControllers;
		}
	}
}
