/*
 * Holds the state shared by the game states of a machine run: the current player, the attacker and
 * defender areas with their dice results, and UI handles. It also keeps the run's event history
 * and the pool of active sub-machines. Its helpers read area ownership and population from the
 * game controller's tracker. They also lock and unlock the two areas in a fight and decide whether
 * the fight may skip its animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WarOfDice{
	public class StateContext{
		
		public enum HumanStatus {HasAttackAction,  HasKamikazeAction, NoAction, Deciding};
		
		public Player currentPlayer;
		public GameController gameController;
		public AreaController attacker;
		public Dictionary<Dice, int> attackerResult;
		public AreaController defender;
		public Dictionary<Dice, int> defenderResult;
		
		/// <summary>
		/// Starts as NoAction. isWaitingForHumanDecision is true only while this is Deciding.
		/// </summary>
		public HumanStatus humanStatus = StateContext.HumanStatus.NoAction;
		
		/// <summary>
		/// StateMachine.update reads the last event here to choose the next state, so each context
		/// holds the flow position of one machine.
		/// </summary>
		public StateMachineHistory history = new StateMachineHistory();
		
		/// <summary>
		/// Sub-machines keyed by the index StateMachine assigns. StateMachine.update removes an
		/// entry once that sub-machine stops running.
		/// </summary>
		public Dictionary<int, StateMachine> subMachinePool = new Dictionary<int, StateMachine>();
		
		public MiniMap miniMap;
		
		public Dictionary<Player, PlayerUI> playerUIs;
		
		public Dictionary<Player, Dictionary<AreaController, int>> reinforcementPlans;
			
		public int currentRound;
		
		public GameSpeed gameSpeed;
		
		public SingleMessageBoard messageBoard;
		
		public bool quickAnimation;
		
		public int numAttackActionsThisTurn;
		
		public StateContext(){
		}
		
		// copy constructor
		public StateContext(StateContext other){
			// Only these fields are copied. The copy keeps its own new history and empty
			// sub-machine pool, and leaves reinforcementPlans, currentRound and
			// numAttackActionsThisTurn at their defaults.
			this.currentPlayer = other.currentPlayer;
			this.gameController = other.gameController;
			this.attacker = other.attacker;
			this.attackerResult = other.attackerResult;
			this.defender = other.defender;
			this.defenderResult = other.defenderResult;
			this.humanStatus = other.humanStatus;
			this.miniMap = other.miniMap;
			this.playerUIs = other.playerUIs;
			this.messageBoard = other.messageBoard;
			this.gameSpeed = other.gameSpeed;
			this.quickAnimation = other.quickAnimation;
		}
		
		public bool hasMovingParts(){
			foreach (KeyValuePair<Area, AreaController> entry in gameController.areaControllers){
				if (entry.Value.hasMovingParts()){
					return true;
				}
			}
			return false;
		}
		
		public bool isAreaOwnerHuman(AreaController ac){
			return gameController.getGameStateTracker().getAreaOwner(ac.area).isHuman;
		}
		
		public int getAreaPopulation(Area area){
			return gameController.getGameStateTracker().getAreaPopulation(area);
		}
		
		public Player getAreaOwner(Area area){
			return gameController.getGameStateTracker().getAreaOwner(area);
		}
		
		/// <summary>
		/// Clears a leftover lock on either area, logging it, before checking the attacker. The
		/// result is true only when the attacker has at least 2 dice: a population of 1 gives
		/// false, but the locks are still cleared.
		/// </summary>
		public bool validateAttack(){
			if (attacker.area.isLocked){
				Debug.Log("attacker.area.isLocked, unlock manually");
				attacker.area.isLocked = false;
			}
			
			if (defender.area.isLocked){
				Debug.Log("defender.area.isLocked, unlock manually");
				defender.area.isLocked = false;
			}
			
			return getAreaPopulation(attacker.area) >= 2;
		}
		
		/// <summary>
		/// Checks in this order and throws on the first failure, before anything is changed:
		/// attacker already locked, attacker below 2 dice, defender already locked. Only after all
		/// three pass does it lock both areas and set quickAnimation.
		/// </summary>
		public void validateAndLockConflictAreas(){
			if (attacker.area.isLocked){
				throw new Exception("attacker area " + attacker.area + " is already locked");
			}
			if (getAreaPopulation(attacker.area) < 2){
				throw new Exception(attacker.area + " has less than 2 dice");
			}
			if (defender.area.isLocked){
				throw new Exception("Cannot rollDice in " + defender.area + " since it's locked");
			}
			lockConflictAreas();
			decideQuickAnimation();
		}
			
		private void lockConflictAreas(){
			Debug.Log("lock attacker " + attacker.area + " and defender " + defender.area);
			attacker.area.isLocked = true;
			defender.area.isLocked = true;
			// Area colors are updated only on a human turn or when gameSpeed is not above Fast.
			// The minimap is refreshed either way.
			if (currentPlayer.isHuman || this.gameSpeed <= GameSpeed.Fast){
				attacker.updateColor(true);
				defender.updateColor(true);
			} 
			miniMap.updateMap();	
		}
		
			
		public void unlockConflictAreas(){
			Debug.Log("unlock attacker " + attacker.area + " and defender " + defender.area);
			attacker.area.isLocked = false;
			defender.area.isLocked = false;		
			if (currentPlayer.isHuman || this.gameSpeed <= GameSpeed.Fast){
				attacker.updateColor(false);
				defender.updateColor(false);			
			}
			miniMap.updateMap();	
		}
		
		public bool hasLockedAreas(){
			foreach (AreaController areaController in gameController.areaControllers.Values){
				if (areaController.area.isLocked){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Ties go to the defender: totals of 12 against 12 return false.
		/// </summary>
		public bool attackerWins(){
			int attackerTotal = AreaController.getTotalNumber(attackerResult);
			int defenderTotal = AreaController.getTotalNumber(defenderResult);
			return attackerTotal > defenderTotal;
		}
		
		public bool isWaitingForHumanDecision(){
			return StateContext.HumanStatus.Deciding.Equals(humanStatus);
		}
		
		/// <summary>
		/// The game ends when one player is left in playerOrder or when no human player remains in
		/// it.
		/// </summary>
		public bool isGameFinished(){
			return gameController.playerOrder.Count == 1 || areAllHumanPlayersDefeated();
		}
		
		/// <summary>
		/// Returns null unless exactly one player remains and that player is human.
		/// </summary>
		public Player getWinnerHumanPlayer(){
			if (gameController.playerOrder.Count == 1 && gameController.playerOrder[0].isHuman)
				return gameController.playerOrder[0];
			
			return null;
		}
		
		public Player getCurrentHumanPlayer(){
			if (currentPlayer != null && currentPlayer.isHuman)
				return currentPlayer;
			return null;
		}
		
		/// <summary>
		/// Returns true when no human player is still in playerOrder, including when there are no
		/// human players at all.
		/// </summary>
		private bool areAllHumanPlayersDefeated(){
			foreach (Player player in gameController.getHumanPlayers()){
				if (gameController.playerOrder.Contains(player))
					return false;
			}
			return true;
		}
		
		// Test if the player3 will  watch the attack animation.
		// Player will skip animation if player sets animation to Faster and
		// it's AI player's turn or animation is set to Fast and attack doesn't involve
		// any human player
		
		public bool attackInvolvesHumanPlayer(){
			return isAreaOwnerHuman(attacker) || isAreaOwnerHuman(defender);
		}
		
		/// <summary>
		/// A human turn is never quick. Example: on an AI turn at Fast, an attack between two
		/// AI-owned areas sets true, while one involving a human area sets false.
		/// </summary>
		private void decideQuickAnimation(){
			quickAnimation = !currentPlayer.isHuman && 
				(gameSpeed == GameSpeed.Faster || 
					(gameSpeed == GameSpeed.Fast && !attackInvolvesHumanPlayer()));
		}

	}
}
