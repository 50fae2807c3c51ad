using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// End-of-turn reinforcement of context.currentPlayer: as many dice as its largest connected
	/// group has areas. Waits for running fights first and for the new dice to settle after.
	/// </summary>
	public class BringReinforcement : GameState{
		bool reinforced;
		
		public BringReinforcement(StateContext context):base("BringReinforcement", context){}
		
		public override string proceed(){
			GameController gameController = context.gameController;
			if (isNewState()){
				reinforced = false;
			}
			if (reinforced){
				return gameController.hasMovingParts() ? WAIT : DONE;
			}
			if (context.subMachinePool.Count > 0 || context.hasLockedAreas() || gameController.hasMovingParts()){
				return WAIT;
			}
			Player player = context.currentPlayer;
			Dictionary<AreaController, int> plan = player.isHuman ? createUniformPlan(player) :
				player.reinforcementAI.generateWeightedRandomReinforcementPlan();
			if (context.reinforcementPlans == null){
				context.reinforcementPlans = new Dictionary<Player, Dictionary<AreaController, int>>();
			}
			context.reinforcementPlans[player] = plan;
			gameController.executeReinforcementPlan(plan);
			reinforced = true;
			return WAIT;
		}
		
		/// <summary>
		/// Each die goes to a uniformly random own area that still has room.
		/// </summary>
		Dictionary<AreaController, int> createUniformPlan(Player player){
			GameStateTracker tracker = context.gameController.getGameStateTracker();
			var plan = new Dictionary<AreaController, int>();
			int amount = tracker.getMaxNumConnectedAreas(player);
			for (int i = 0; i < amount; i++){
				var withRoom = new List<AreaController>();
				foreach (Area area in tracker.getPlayerAreas(player)){
					AreaController areaController = context.gameController.areaControllers[area];
					if (tracker.getAreaPopulation(area) + getPlanned(plan, areaController) < area.capacity){
						withRoom.Add(areaController);
					}
				}
				if (withRoom.Count == 0){
					break;
				}
				AreaController chosen = withRoom[UnityEngine.Random.Range(0, withRoom.Count)];
				plan[chosen] = getPlanned(plan, chosen) + 1;
			}
			return plan;
		}
		
		static int getPlanned(Dictionary<AreaController, int> plan, AreaController areaController){
			return plan.ContainsKey(areaController) ? plan[areaController] : 0;
		}
	}
}
