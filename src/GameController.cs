/*
 * Builds and drives one match. init loads a random map and creates players with fixed colors. It
 * also builds a dice object pool covering them plus the shared neutral player and shuffles turn
 * order outside the tutorial. It then places players on the map to get the GameStateTracker and
 * binds three AIs per player to it. The caller then fills areaControllers, calls
 * populateDataToAreaControllers to hand over tracker and pool, and loadDice to show starting dice.
 * Later calls fan out over every area controller for updates, moving-part checks, blinking and
 * consistency checks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace WarOfDice {
    public class GameController {
        private GameObject dicePlanet;
        private ContinentMapLoader mapLoader;
        private Color[] PLAYER_COLORS;
        private Color[] PLAYER_DICE_DOT_COLORS;
        public static Color DEFAULT_COLOR = Color.grey;
        /// <summary>
        /// Shared by every instance; id -1 keeps it apart from player ids 0..numPlayers-1, and it
        /// is never in players or playerOrder.
        /// </summary>
        public static Player NEUTRAL_PLAYER = new Player(-1, DEFAULT_COLOR, Color.black, "Neutral");

        /// <summary>
        /// Keyed by player id; keeps eliminated players, unlike playerOrder.
        /// </summary>
        public Dictionary<int, Player> players;
        /// <summary>
        /// Turn order; removeDeadPlayers shrinks it and randomPlayerOrder rebuilds it from players.
        /// </summary>
        public List<Player> playerOrder;
        private DiceObjectManager diceObjectManager;
        public IMap map;
        public Dictionary<Area, AreaController> areaControllers;

        private List<Player> humanPlayers;
        private int numPlayers;
        
        private GameStateTracker gameStateTracker;
        private LoadingBar loadingBar;

        private System.Random random = new System.Random ();

        public GameController (GameObject dicePlanet, int numPlayers, string mapsText, LoadingBar loadingBar) {            
            this.dicePlanet = dicePlanet;
            TutorialController.AREA_SELECTION_ENABLED = true;
            TutorialController.SHOW_END_TURN_BTN = true;
            
            this.numPlayers = numPlayers;
            this.loadingBar = loadingBar;
            init (mapsText);
        }

        private void init (string mapsText) {	
            mapLoader = new ContinentMapLoader (mapsText);
            initColor ();

            // Two more continents than players are asked of the map loader, e.g. 4 players
            // give 6.
            int numContinents = numPlayers+2;
            map = mapLoader.randomMap (numContinents, loadingBar);

            playerOrder = new List<Player> ();
            players = new Dictionary<int, Player> ();

			List<string> randomComputerNames = CollectionUtils.randomSubset (new List<string>(Player.COMPUTER_PLAYER_NAMES), numPlayers);
			
			for (int i = 0; i < numPlayers; i++) {                                
				// Player i takes the i-th name of the random subset and the i-th colors.
				Player player = new Player(i, PLAYER_COLORS[i], PLAYER_DICE_DOT_COLORS[i], randomComputerNames[i]);            
				players[i] = player;
				playerOrder.Add (player);
			}
            
			// A copy, so adding the neutral player leaves turn order untouched.
			List<Player> allPlayers = new List<Player>(playerOrder);
			allPlayers.Add (NEUTRAL_PLAYER);
			diceObjectManager = new DiceObjectManager (allPlayers, dicePlanet);

            if (!TutorialController.IS_TUTORIAL) {
                randomPlayerOrder ();
            }

            // Runs after the shuffle, since the map receives playerOrder as it stands.
            gameStateTracker = map.initPlayersOnMap (playerOrder, NEUTRAL_PLAYER);
			
			// Placed after the tracker exists because each AI is bound to it; the neutral player
			// is not in players and gets none.
			foreach (Player player in this.players.Values) {
				player.advancedAI = new StrategyAI (gameStateTracker, player);

				player.greedyAI = new GreedyAI(gameStateTracker, player, Maps.getCurrentMapConfig().getGreedyAIDifficulty());
                player.reinforcementAI = new ReinforcementAI(player, this);
            }

            loadingBar.finishTask("initPlayers");		
        }

        public void populateDataToAreaControllers () {
            // Needs areaControllers filled and init done; every controller gets the same tracker
            // and dice pool.
            foreach (AreaController areaController in areaControllers.Values) {
                areaController.setGameStateTracker(gameStateTracker);
                areaController.diceObjectManager = diceObjectManager;                
            }
        }
        
        public void loadDice () {
            foreach (Player player in players.Values) {
                loadDice (player);
            }

            // The neutral player is not in players, so its areas are loaded separately.
            loadDice (NEUTRAL_PLAYER);
        }

        private void loadDice (Player player) {
            foreach (Area area in gameStateTracker.getOccupiedAreas(player)) {
                if (!gameStateTracker.areaIsOwnedByPlayer(area, player)) {
                    throw new Exception (player + " is not adding dice to his own area " + area);
                }

                // Only areas with at least one die reach here, each getting its full tracker
                // population.
                int population = gameStateTracker.getAreaPopulation(area);
                areaControllers[area].addDiceToArea (false, population, false, true);
            }
        }

        private void initColor () {
            // Indexed by player id and paired by index with the dot colors; eight entries, so at
            // most eight players.
            PLAYER_COLORS = new Color[] {
                new Color(46/255.0f,204/255.0f,113/255.0f,1), // 2ECC71 green
                new Color (231/255.0f, 76/255.0f, 60/255.0f, 1), // E74C3C red
                new Color (52/255.0f, 152/255.0f, 219/255.0f, 1), // 3498DB blue
                new Color (155 / 255.0f, 89 / 255.0f, 182 / 255.0f, 1), // 9B59B6 purple                
                new Color (241 / 255.0f, 196 / 255.0f, 15 / 255.0f, 1), // F1C40F yellow
				new Color (230 / 255.0f, 126 / 255.0f, 34 / 255.0f, 1), // E67E22 orange
				new Color (204 / 255.0f, 238 / 255.0f, 255 / 255.0f, 1), // CCEEFF white
				new Color (52 / 255.0f, 73 / 255.0f, 94 / 255.0f, 1) // 34495E black
			};


            PLAYER_DICE_DOT_COLORS = new Color[] {
                Color.black,
                Color.white,
                Color.white,                
                Color.black,
                Color.black,
                Color.black,
				Color.black,
				Color.white
            };
		}	

        // It is possible that multiple players are controlled by human.
        public List<Player> getHumanPlayers () {
            return this.humanPlayers;
        }

        public void setHumanPlayers (Player player) {
            List<Player> players = new List<Player> ();
            players.Add (player);
            setHumanPlayers (players);
        }
        /// <summary>
        /// Stores the given list itself, after flagging each player as human.
        /// </summary>
        public void setHumanPlayers (List<Player> players) {
            foreach (Player player in players) {
                player.isHuman = true;
            }
            this.humanPlayers = players;
        }

        public void update () {
            foreach (AreaController areaController in areaControllers.Values) {
                areaController.update ();
            }                           
        }

        public bool hasMovingParts () {
            // Stops at the first controller still moving.
            foreach (AreaController areaController in areaControllers.Values) {
                if (areaController.hasMovingParts ()) {
                    return true;
                }
            }
            return false;        
        }

        public List<AreaController> getMovingAreaControllers () {
            List<AreaController> movingAreaControllers = new List<AreaController> ();
            foreach (AreaController areaController in areaControllers.Values) {
                if (areaController.hasMovingParts ()) {
                    movingAreaControllers.Add (areaController);
                }
            }
            return movingAreaControllers;
        }

        public void removeDeadPlayers () {
            // Collected first, since removing from playerOrder while enumerating it would throw;
            // players keeps dead entries.
            List<Player> deadPlayers = new List<Player> ();
            foreach (Player player in playerOrder) {
                if (gameStateTracker.getOccupiedAreas (player).Count == 0) {                
                    deadPlayers.Add (player);
                }
            }
            foreach (Player player in deadPlayers) {
                playerOrder.Remove (player);
            }
        }

        /// <summary>
        /// Draws without replacement. With players A, B, C, the first draw picks one of three, the
        /// next one of the remaining two, and the last takes what is left, so each order is equally
        /// likely.
        /// </summary>
        public void randomPlayerOrder () {
            playerOrder = new List<Player> ();
            List<Player> candidatePlayers = new List<Player>(players.Values);
            for (int i = 0; i < players.Count; i++) {
                int index = random.Next(candidatePlayers.Count);
                Player player = candidatePlayers[index];
                playerOrder.Add (player);
                candidatePlayers.RemoveAt (index);
            }
        }

        public void executeReinforcementPlan (Dictionary<AreaController, int> plan) {
            // Each value is the number of dice added to that controller's area.
            foreach (KeyValuePair<AreaController, int> entry in plan) {
                entry.Key.addDiceToArea (true, entry.Value, /* isReinforcement = */ true, true);
            }
        }

        public GameStateTracker getGameStateTracker () {
            return gameStateTracker;
        }

        public void consistencyCheck () {
            foreach (AreaController areaController in areaControllers.Values) {
                areaController.checkConsistency ();
            }
        }

        public void updateDiceVisibility () {
            foreach (AreaController areaController in areaControllers.Values) {
                areaController.updateDiceVisibility ();
            }
        }

        public void stopBlinking () {
            foreach (AreaController areaController in areaControllers.Values) {
                areaController.updateColor ();
            }
        }

        public void blinkHumanPlayerAreas (Player player) {
			// Computer players' areas never blink here.
			if (!player.isHuman) {		
				return;
			}
			blinkPlayerAreas (player);
        }
		
        public void blinkPlayerAreas (Player player) {
            foreach (AreaController areaController in areaControllers.Values) {								
                // Compares owners with Equals, matching the tracker's other ownership checks.
                if (gameStateTracker.getAreaOwner (areaController.area).Equals (player)) {
                    areaController.blink ();
                }
            }
        }
    }
}
