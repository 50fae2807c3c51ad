/*
 * Returns the first attack it finds for its player. It scans its unlocked areas holding more than
 * one die and targets the first unlocked enemy neighbour with no more dice than the attacker. On
 * Easy, a target up to two dice stronger is also accepted with a 20% chance each time that check
 * is reached. think, reset and defeated do nothing and isThinking is always false, so each
 * decision reads the live tracker directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
	public class GreedyAI  : AI {
		public enum Difficulty{
			Easy, Normal
		}

		private Player player;
		private GameStateTracker gameStateTracker;
		private Difficulty difficulty;

		public GreedyAI(GameStateTracker gameStateTracker, Player player, Difficulty difficulty){
			this.gameStateTracker = gameStateTracker;
			this.player = player;
			this.difficulty = difficulty;
		}

		public void defeated(){}

		public void reset(){}

		public AttackAction getAttackAction() {
			
			List<Area> myAreas = gameStateTracker.getOccupiedAreas(player);
			List<Area> myAreasWithDice = new List<Area>();
			foreach(Area area in myAreas){
				if(area.isLocked){
					continue;
				}
				// One-die areas cannot attack, so they are never used as sources, and neither are
				// locked areas.
				if(gameStateTracker.getAreaPopulation(area) > 1){
					myAreasWithDice.Add(area);
				}
			}
			if(myAreasWithDice.Count == 0){
				return null;
			}
			// look for weak neighbour every where possible
			foreach(Area fromArea in myAreasWithDice){
				HashSet<Area> neighbours = fromArea.getNeighbours();
				foreach(Area neighbour in neighbours){
					if(neighbour.isLocked){
						continue;
					}
					// Both the neighbour and the source must have an owner; if either is missing,
					// the method throws instead of building an attack.
					if(!gameStateTracker.hasAreaOwner(neighbour)){
						throw new Exception("neighbour.player");
					}
					if(!gameStateTracker.hasAreaOwner(fromArea)){
						throw new Exception("area.player");
					}
					if(gameStateTracker.sameOwner(neighbour, fromArea)){
						continue;
					}
					// greedy 1-step hueristics
					if(gameStateTracker.getAreaPopulation(fromArea) >= gameStateTracker.getAreaPopulation(neighbour) ||
						(Difficulty.Easy.Equals(difficulty) && UnityEngine.Random.Range(0.0f, 1.0f) < 0.2f && 
						gameStateTracker.getAreaPopulation(fromArea) + 2 >= gameStateTracker.getAreaPopulation(neighbour))){
						return new AttackAction(fromArea, neighbour, 
							gameStateTracker.getAreaOwner(fromArea), gameStateTracker.getAreaOwner(neighbour));
					}
				}
			}
			return null;	
		}// getAttackAction

		public void think(){}
		public bool isThinking(){
			return false;
		}
	}
}
