/*
 * Makes a random attack decision on each call. With probability about one half, it picks one of
 * its areas holding more than one die at random and attacks a random neighbour it does not own;
 * otherwise it returns null. Dice counts are never compared, so it may attack a much stronger
 * area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
	public class RandomAI : AI {

		private Player player;
		private GameStateTracker gameStateTracker;
		private System.Random random = new System.Random();

		public RandomAI(GameStateTracker gameStateTracker, Player player){
			this.gameStateTracker = gameStateTracker;
			this.player = player;
		}

		public void defeated(){}

		public void reset(){}

		public AttackAction getAttackAction(){
			// find all areas with more than 1 dice
			List<Area> myAreas = gameStateTracker.getOccupiedAreas(player);
			List<Area> myAreasWithDice = new List<Area>();
			foreach(Area area in myAreas){
				if(gameStateTracker.getAreaPopulation(area) > 1){
					myAreasWithDice.Add(area);
				}
			}
			// With no eligible area, the method returns before drawing any random number.
			if(myAreasWithDice.Count == 0){
				Debug.Log(player + " is not able to attack (insufficient dice)");
				return null;
			}
			float attackThreshold = (float)random.NextDouble(); // float in uniform distribution
			Debug.Log("attackThreshold:" + attackThreshold);
			if(attackThreshold > 0.5f){
				// RandomAI decide to attack
				Debug.Log("RandomAI decided to attack");
				int choosedAreaIdx = random.Next(myAreasWithDice.Count);
				Area choosedSourceArea = myAreasWithDice[choosedAreaIdx];
				HashSet<Area> neighbours = choosedSourceArea.getNeighbours();
				List<Area> possibleTargetArea = new List<Area>();
				foreach(Area neighbour in neighbours){
					// if can be attacked
					if(!gameStateTracker.areaIsOwnedByPlayer(neighbour, player)){
						possibleTargetArea.Add(neighbour);
					}
				}
				// The source is chosen before targets are checked. If that source has no foreign
				// neighbour, the whole call returns null even when another area could attack.
				if(possibleTargetArea.Count == 0){
					Debug.Log("no neighbour to attack");
					return null;
				}
				Area targetArea = possibleTargetArea[random.Next(possibleTargetArea.Count)];

				return new AttackAction(choosedSourceArea, targetArea, 
					gameStateTracker.getAreaOwner(choosedSourceArea), gameStateTracker.getAreaOwner(targetArea));
			}
			return null;
		}// getAttackAction

		public void think(){}
		public bool isThinking(){
			return false;
		}

	}
}
