/*
 * Runs the tutorial mission as a chain of states. First come intro messages that blink each side's
 * areas. Then the human makes two guided attacks and ends the turn, and reinforcements arrive. A
 * scripted AI attack and AI reinforcement follow, and neutral areas next to the AI are handed to
 * the human. After a final message, play hands over to the normal game machine. Static
 * TutorialController flags are switched in post-state actions to show the End Turn button and
 * allow or block area selection at each step.
 */
using UnityEngine;
using System.Linq;

namespace WarOfDice{
	public class TutorialStateMachine:StateMachine{
		GUISkin guiSkin;
		Player aiPlayer;
		Player humanPlayer;
		
		/// <summary>
		/// Passes null for the start and end states. createIntroductionGUIState later sets
		/// initState, and createNormalGameStateMachine sets finalState. Player 0 in playerOrder is
		/// taken as the human and player 1 as the AI.
		/// </summary>
		public TutorialStateMachine(GameController gameController, GUISkin guiSkin):base(new StateContext(), null, null) {
			this.context.gameController = gameController;
			this.guiSkin = guiSkin;
			this.humanPlayer = context.gameController.playerOrder[0];
			this.humanPlayer.setDisplayName("You");
			this.aiPlayer = context.gameController.playerOrder[1];
			this.aiPlayer.setDisplayName("AI");
			init();
		}
		
		public void init(){
			aiPlayer.advancedAI = new RandomAI(context.gameController.getGameStateTracker(), aiPlayer);
			
			TutorialController.SHOW_END_TURN_BTN = false;
			
			Armory.isLocked = false;
			
			GameState initState = createIntroductionGUIState();
			// initState here is the last intro message, not the welcome state. Its WAIT self-loop
			// keeps it active until the player has read it.
			addTransition(initState, GameState.WAIT, initState);
			
			GameState firstAttackState = createHumanPlayerSingleAttackState(initState);
			
			GameState promptSecondAttack = createPostFirstAttackMessageState(firstAttackState);
			
			// The second attack hangs off DONE of the message state shown after the first fight.
			GameState secondAttackState = createHumanPlayerSingleAttackState(promptSecondAttack);
			// After the second fight, the End Turn button is shown and area selection is disabled,
			// so ending the turn is the only action left.
			secondAttackState.postStateAction = delegate() {
				TutorialController.SHOW_END_TURN_BTN = true;
				TutorialController.AREA_SELECTION_ENABLED = false;
			};
			
			// GetAttackAction is reused to wait for the end of the turn. Its NO_ACTION result
			// leads to reinforcement, and its WAIT result loops while the prompt shows.
			GameState waitForEndTurnState = new GetAttackAction(context);
			addTransition(secondAttackState, GameState.DONE, waitForEndTurnState);
			
			TutorialMessageState promptEndTurnStage = new TutorialMessageState("PromptEndTurn", 
				getDefaultMessageTop(), getDefaultMessageWidth(), 0, 
				"Now tap the 'End Turn' button on the bottom right corner. You will get additional dice for reinforcement after each turn. ",
				guiSkin, false);

			// This prompt has no OK button, so it stays up until the player ends the turn.
			waitForEndTurnState.setGUIBehavior(promptEndTurnStage);
			
			addTransition(waitForEndTurnState, GameState.WAIT, waitForEndTurnState);
			// Area selection is turned back on once the end-turn wait is left.
			waitForEndTurnState.postStateAction = delegate() {
				TutorialController.AREA_SELECTION_ENABLED = true;
			};
			
			GameState bringReinforcementState = new BringReinforcement(context);
			addTransition(waitForEndTurnState, GetAttackAction.NO_ACTION, bringReinforcementState);
			addTransition(bringReinforcementState, GameState.WAIT, bringReinforcementState);
			
			GameState aiAttackState = createAIFirstAttackState(bringReinforcementState);
			
			// The normal game runs after the scripted AI sequence, and its final state ends this
			// machine.
			GameState normalGameState = createNormalGameStateMachine();
			addTransition(aiAttackState, GameState.DONE, normalGameState);
			
		}
		
		/// <summary>
		/// Wires parent DONE to a target-selection state with instructions. HAS_ATTACK_ACTION from
		/// that state leads to a blocking dice fight that loops on WAIT. The fight state is
		/// returned so the caller can attach its DONE.
		/// </summary>
		private GameState createHumanPlayerSingleAttackState(GameState parentState){
			GameState getHumanAction = createSelectAttackTargetMessageState();
			addTransition(parentState, GameState.DONE, getHumanAction);
			
			DiceFightSubMachineState diceFightState = new DiceFightSubMachineState("DiceFightSubMachineState", context);
			diceFightState.isBlocking = true;
			addTransition(getHumanAction, GetAttackAction.HAS_ATTACK_ACTION, diceFightState);
			addTransition(diceFightState, GameState.WAIT, diceFightState);
			
			return diceFightState;
		}
		
		
		/// <summary>
		/// Adds two explanatory messages after the first fight. The returned state loops on WAIT
		/// until both are dismissed.
		/// </summary>
		private GameState createPostFirstAttackMessageState(GameState parentState){
			TutorialMesageBuilder builder = new TutorialMesageBuilder(guiSkin, context);
			int defaultTop = getDefaultMessageTop();
			int defaultWidth = getDefaultMessageWidth();
			int defaultHeight = 0;
			builder.addMessage("attacker", defaultTop, defaultWidth, defaultHeight, 
				"You fight with the dice, and must get a greater sum to win. ");

			builder.addMessage("promptOneMoreAttack", defaultTop, defaultWidth, defaultHeight, 
				"You can attack as many times as you would like in one turn. Let's do one more. ");
				
			
			GameState state = builder.build();
			addTransition(parentState, GameState.DONE, state);
			addTransition(state, GameState.WAIT, state);
			return state;
		}
		
		/// <summary>
		/// createTransitionMap wires the normal game into this machine. Element 0 is where it
		/// starts, and element 1 becomes this machine's finalState.
		/// </summary>
		private GameState createNormalGameStateMachine(){
			GameState[] normalGameStateMachineParam = DicePlanetStateMachine.createTransitionMap(this, this.context);
			this.finalState = normalGameStateMachineParam[1];
			return normalGameStateMachineParam[0];
		}
		
		/// <summary>
		/// Builds the scripted section that runs after the human's reinforcement. It shows a
		/// message, then an AI dice fight, then an AI reinforcement message and the reinforcement
		/// itself. Two explanation messages follow that hand neutral areas to the human, and then a
		/// closing message. The closing message state is returned for the caller to link onward.
		/// </summary>
		private GameState createAIFirstAttackState(GameState bringReinforcement){
			TutorialMesageBuilder builder = new TutorialMesageBuilder(guiSkin, context);
			
			int defaultTop = getDefaultMessageTop();
			int defaultWidth = getDefaultMessageWidth();
			int defaultHeight = 0;
			builder.addMessage("aiAttack", defaultTop, defaultWidth, defaultHeight, "Now you've got your reinforcement. Your opponent will atttack you. ");
			GameState aiAttackMsgState = builder.build();
			addTransition(bringReinforcement, GameState.DONE, aiAttackMsgState);
			addTransition(aiAttackMsgState, GameState.WAIT, aiAttackMsgState);
			
			// Before the AI fight starts, the first area of each player becomes attacker and
			// defender with the AI as current player. validateAndLockConflictAreas throws if that
			// AI area has fewer than 2 dice or either area is locked.
			aiAttackMsgState.postStateAction = delegate() {
				Area aiArea = context.gameController.getGameStateTracker().getPlayerAreas(aiPlayer)[0];
				Area humanArea = context.gameController.getGameStateTracker().getPlayerAreas(humanPlayer)[0];
				context.attacker = context.gameController.areaControllers[aiArea];
				context.defender = context.gameController.areaControllers[humanArea];
				context.currentPlayer = aiPlayer;
				
				context.validateAndLockConflictAreas();
			};
			
			DiceFightSubMachineState aiDiceFight = new DiceFightSubMachineState("DiceFightSubMachineState", context);
			addTransition(aiAttackMsgState, GameState.DONE, aiDiceFight);
			addTransition(aiDiceFight, GameState.WAIT, aiDiceFight);
			
			builder = new TutorialMesageBuilder(guiSkin, context);
			
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("aiReinforcement", defaultTop, defaultWidth, defaultHeight, "Your opponent has decided to end his turn and will get reinforcement as well. ");
			
			GameState aiReinforcementMsgState = builder.build();
			addTransition(aiDiceFight, GameState.DONE, aiReinforcementMsgState);
			addTransition(aiReinforcementMsgState, GameState.WAIT, aiReinforcementMsgState);

			GameState bringReinforcementState = new BringReinforcement(context);
			addTransition(aiReinforcementMsgState, GameState.DONE, bringReinforcementState);
			addTransition(bringReinforcementState, GameState.WAIT, bringReinforcementState);
			
			// After the AI reinforcement, control passes back to the human, with the End Turn
			// button and area selection enabled.
			bringReinforcementState.postStateAction = delegate() {
				TutorialController.SHOW_END_TURN_BTN = true;
				TutorialController.AREA_SELECTION_ENABLED = true;
				context.currentPlayer = humanPlayer;
			};
			
			builder = new TutorialMesageBuilder(guiSkin, context);
			
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("explainReinforcementAmount", defaultTop, defaultWidth, defaultHeight, "The more areas you connect, the more reinforcement you get. ");
			builder.addMessage("explainAssignment", defaultTop, defaultWidth, defaultHeight, "All your areas have equal chance to receive reinforcement.");
			
			GameState hintAreaConnection = builder.build();
			
			
			// Neutral areas are converted when the area-connection hint is left, before the
			// closing message appears.
			hintAreaConnection.postStateAction = delegate() {
				turnNeutralAreasToFriendly();
			};
			addTransition(bringReinforcementState, GameState.DONE, hintAreaConnection);
			addTransition(hintAreaConnection, GameState.WAIT, hintAreaConnection);
			
			TutorialMesageBuilder fightToVictoryMsgBuilder = new TutorialMesageBuilder(guiSkin, context);
			
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			fightToVictoryMsgBuilder.addMessage("fightToVictory", defaultTop, defaultWidth, defaultHeight, "Now, destroy all your emenies. ");
			
			GameState fightToVictoryMsgState = fightToVictoryMsgBuilder.build();
			addTransition(hintAreaConnection, GameState.DONE, fightToVictoryMsgState);
			addTransition(fightToVictoryMsgState, GameState.WAIT, fightToVictoryMsgState);

			
			return fightToVictoryMsgState;
		}
		
		/// <summary>
		/// Wraps the weapon help sequence in a game state that reports DONE once that sequence
		/// reaches its exit.
		/// </summary>
		private GameState createAdvancedWeaponIntroductionState(){
			GUIStateMachine guiStateMachine = new AdvancedWeaponIntroductionStateMachine(guiSkin);
			GUIStateMachineState state = new GUIStateMachineState(guiStateMachine, context);
			return state;
		}
		
		
		/// <summary>
		/// Every neutral area with at least one AI-owned neighbour becomes the human's with 4 dice.
		/// The area is locked while its owner and dice are replaced, then unlocked. Neutral areas
		/// with no AI neighbour are left as they are.
		/// </summary>
		private void turnNeutralAreasToFriendly(){
			GameStateTracker gameStateTracker = context.gameController.getGameStateTracker();
			foreach (AreaController areaController in context.gameController.areaControllers.Values){
					if (gameStateTracker.areaIsOwnedByPlayer(areaController.area, GameController.NEUTRAL_PLAYER)){
						// must be neighbor with AI player
						bool hasAIAdjacentArea = false;
						foreach (Area neighbor in areaController.area.getNeighbours()){
							if (gameStateTracker.areaIsOwnedByPlayer(neighbor, aiPlayer)){
								hasAIAdjacentArea = true;
								break;
							}
						}
						if (hasAIAdjacentArea){
							areaController.area.isLocked = true;
							areaController.destroyAsDefender(humanPlayer, true);
							gameStateTracker.setPopulation(areaController.area, humanPlayer, 4);
							areaController.addDiceToArea(false, 4, true, true);
							areaController.area.isLocked = false;
						}
					}
			}
		}
		
		/// <summary>
		/// Builds the GetAttackAction state that loops on WAIT, with the two-step instructions
		/// attached as its GUI. The instructions have no OK button, so they stay until an attack is
		/// chosen.
		/// </summary>
		private GameState createSelectAttackTargetMessageState(){
			GameState getAttackActionState = new GetAttackAction(context);
			addTransition(getAttackActionState, GameState.WAIT, getAttackActionState);
			// Two ways to attack
			string message = "1. Touch the area with your green dice. You will attack from this area. "
				+ "\n2. Touch an adjacent area with red dice. This will be your target.";
			TutorialMessageState getAttackActionMessage = new TutorialMessageState("SelectFirstAttackTarget", 
				getDefaultMessageTop(), getDefaultMessageWidth(), 0, message, guiSkin, false);
			getAttackActionState.setGUIBehavior(getAttackActionMessage);
			return getAttackActionState;
		}
		
		/// <summary>
		/// Builds the intro chain and sets initState to its welcome state. Each following message
		/// blinks the areas it describes and stops the previous blinking. The last state's WAIT
		/// loop is added in init, which uses it as its starting point.
		/// </summary>
		private GameState createIntroductionGUIState(){
			TutorialMesageBuilder builder = new TutorialMesageBuilder(guiSkin, context);

			int defaultTop = getDefaultMessageTop();
			int defaultWidth = getDefaultMessageWidth();
			int defaultHeight = 0;
			builder.addMessage("welcome", defaultTop, defaultWidth, defaultHeight, "Welcome to the tutorial mission. Here you will learn the basic rules.");
			builder.addMessage("goal", defaultTop, defaultWidth, defaultHeight, "Your goal is simple: destroy all your enemies on the map! ");
			GameState welcomeMsgState = builder.build();
			addTransition(welcomeMsgState, GameState.WAIT, welcomeMsgState);
			this.initState = welcomeMsgState;
			
			builder = new TutorialMesageBuilder(guiSkin, context);
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("whereAmI", defaultTop, defaultWidth, defaultHeight, "You control green dice in this tutorial. ");
			GameState whereAmIMsgState = builder.build();
			whereAmIMsgState.preStateAction = delegate() {
				context.gameController.blinkHumanPlayerAreas(humanPlayer);
			};
			addTransition(welcomeMsgState, GameState.DONE, whereAmIMsgState);
			addTransition(whereAmIMsgState, GameState.WAIT, whereAmIMsgState);

			builder = new TutorialMesageBuilder(guiSkin, context);
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("whereIsEnemy", defaultTop, defaultWidth, defaultHeight, "Red is your enemy. ");
			GameState whereIsEnemyMsgState = builder.build();
			whereIsEnemyMsgState.preStateAction = delegate() {
					context.gameController.stopBlinking();
					context.gameController.blinkPlayerAreas(aiPlayer);
			};
			addTransition(whereAmIMsgState, GameState.DONE, whereIsEnemyMsgState);
			addTransition(whereIsEnemyMsgState, GameState.WAIT, whereIsEnemyMsgState);

			builder = new TutorialMesageBuilder(guiSkin, context);
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("whereIsEnemy", defaultTop, defaultWidth, defaultHeight, "Grey is neutral. Neutral dice don't attack others, but will defend themselves when being attacked. ");
			GameState neutral = builder.build();
			neutral.preStateAction = delegate() {
				context.gameController.stopBlinking();
				context.gameController.blinkPlayerAreas(GameController.NEUTRAL_PLAYER);
			};
			neutral.postStateAction = delegate() {
					context.gameController.stopBlinking();
			};
			addTransition(whereIsEnemyMsgState, GameState.DONE, neutral);
			addTransition(neutral, GameState.WAIT, neutral);

			builder = new TutorialMesageBuilder(guiSkin, context);
			defaultTop = getDefaultMessageTop();
			defaultWidth = getDefaultMessageWidth();
			defaultHeight = 0;
			builder.addMessage("minimap", defaultTop, defaultWidth, defaultHeight, "A minimap is shown on the bottom left. It gives you a quick view of your surroundings.");
			builder.addMessage("firstAttack", defaultTop, defaultWidth, defaultHeight, "Now, let's attack the red player.");
			// Leaving this state switches blinking back to the human's areas before the first
			// attack is chosen.
			GameState firstAttackMsg = builder.build();
			addTransition(neutral, GameState.DONE, firstAttackMsg);

			firstAttackMsg.postStateAction = delegate() {
				context.gameController.stopBlinking();
				context.gameController.blinkPlayerAreas(humanPlayer);
			};

			
			return firstAttackMsg;
		}
		
		private int getDefaultMessageTop(){
			return 20;
		}
		
		private int getDefaultMessageWidth(){
			// Message boxes take 70% of the original width, rounded: a width of 1000 gives 700.
			return Mathf.RoundToInt(GUIConfig.ORIGINAL_WIDTH * .7f);
		}
		
	}
}
