/*
 * Runs one game scene. Start builds a loading bar and a game initializer, and each Update and
 * OnGUI call first polls waitingForGameInitialization, which builds the area controllers, state
 * machine, minimap, player UIs and message board once the initializer is ready. Update then waits
 * until the human players are known (the first player in the tutorial, otherwise those picked in
 * ChoosePlayerUI), turns short touches into area selections, advances the game state machine and
 * animates fireworks. Selections are routed by the current weapon, and attack choices are handed
 * to the state machine through its shared context. OnGUI draws the board and controls, then copies
 * the menu state's UI type into uiType, which the next Update reads to decide whether touches
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice {
    public class Main : MonoBehaviour {
        /// <summary>
        /// Game is the only value under which Update handles touches, area selection, the game
        /// state machine and fireworks; any other value stops Update after the menu and weapon
        /// state machines have updated.
        /// </summary>
        public enum UIType{Game, Pause};
        AudioClip touchAudioClip;
        GUIMovementCollection guiMovementCollection = new GUIMovementCollection();
        GameInitializer gameInitializer;
        GameController gameController;
        public GameObject cameraObject;
        /// <summary>
        /// The area currently highlighted as the source of an attack or redeployment, or null when
        /// nothing is selected; selectArea and deselectLastSelectedArea keep it in step with
        /// Area.isSelected, the controller highlight and the minimap.
        /// </summary>
        Area lastSelectedArea;
        public GUISkin guiSkin;
        StateMachine stateMachine;
        MiniMap miniMap;
        Dictionary<Player, PlayerUI> playerUIs;
        Texture2D menuBtnTexture;
        Texture2D doneBtnTexture;
        /// <summary>
        /// Touch tracking filled in by updateTouchState: the last pointer position, the pixel
        /// distance the pointer has moved since it was pressed, and whether the button was down on
        /// this frame.
        /// </summary>
        Vector2 lastTouchPosition;
        float totalTouchMovement;
        bool lastFrameTouched;
        GUIGameMenuStateMachine guiGameMenuStateMachine;
        WeaponSelectionGUIStateMachine weaponSelectionGUIStateMachine;
        List<FireworkEffect> fireworks = new List<FireworkEffect>();
        SingleMessageBoard messageBoard;
        /// <summary>
        /// Set once the one-time scene setup in waitingForGameInitialization has run, so that setup
        /// happens only on the first ready poll.
        /// </summary>
        bool gameInitialized;
        LoadingBar loadingBar;
        ChoosePlayerUI choosePlayerUI;
        /// <summary>
        /// Guards the victory rewards, because drawGameFinishedUI runs on every OnGUI call while
        /// the end panel is visible.
        /// </summary>
        bool achievementUpdated;
        /// <summary>
        /// True only when exactly one human player was chosen; wins with two or more humans grant
        /// no achievements or coins.
        /// </summary>
        bool countAchievements;
        /// <summary>
        /// The ad is shown during loading and after a win, and hidden when play starts, before the
        /// review popup and when the scene is destroyed.
        /// </summary>
        AdControllerInterface loadingTimeAdController;
        /// <summary>
        /// Overwritten at the end of every OnGUI call from the menu state machine's current state.
        /// </summary>
        public Main.UIType uiType;
        void Start () {
            MainUI.INITIAL_UI = MainUI.InitialUI.Play;
            // Keeps the screen awake for the whole match, since turns by computer players can run
            // with no touch input.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Debug.Log("Start main scene");
            GUIConfig.guiSkin = guiSkin;
            String title = TutorialController.IS_TUTORIAL ? "Creating Tutorial" : "Creating Game";
            Color color = new Color(0.20392157f, 0.59607846f, 0.85882354f, 1.0f);
            // The bar is 70 percent of the reference GUI width; with a reference width of 1000 it
            // would be 700 wide.
            loadingBar = new LoadingBar(title, (int)(GUIConfig.ORIGINAL_WIDTH * 0.7f), 60, GUIConfig.ORIGINAL_HEIGHT / 2, color, Color.grey);
            guiGameMenuStateMachine = new GUIGameMenuStateMachine(guiSkin);
            // Until this initializer reports ready, Update does nothing and OnGUI only draws the
            // loading bar; the tutorial always uses two players.
            gameInitializer = new GameInitializer(getNumPlayers(), gameObject, loadingBar);
            menuBtnTexture = (Texture2D)Resources.Load("menu");
            doneBtnTexture = (Texture2D)Resources.Load("next_player");
            touchAudioClip = Resources.Load("touch") as AudioClip;
            gameInitialized = false;
            // Shown while the game is being created and hidden in Update once the human players
            // are set.
            loadingTimeAdController = new AdMobController();
            if (loadingTimeAdController != null) {
                loadingTimeAdController.show();
            }
        }

        void Update () {
            // Returns true while loading; the first call after the initializer is ready also
            // performs the one-time scene setup.
            if (waitingForGameInitialization()) {
                return;
            }
            // Created lazily because it needs gameController.playerOrder, which exists only after
            // initialization; OnGUI also treats a null value as not ready to draw players.
            if (choosePlayerUI == null) {
                choosePlayerUI = new ChoosePlayerUI(gameController.playerOrder, guiSkin);
            }
            // The game controller is updated every frame, even while the player choice is still
            // open.
            gameController.update();
            // A null list of human players means the player choice has not been made yet; this
            // block runs every frame until it is set.
            if (gameController.getHumanPlayers() == null) {
                if (TutorialController.IS_TUTORIAL) {
                    // In the tutorial the first player in turn order becomes the human, and the
                    // camera is moved to that player's first occupied area.
                    Player player = gameController.playerOrder[0];
                    gameController.setHumanPlayers(player);
                    selectAreaMoveCamera(gameController.getGameStateTracker().getOccupiedAreas(player)[0]);
                    if (loadingTimeAdController != null) {
                        loadingTimeAdController.hide();
                    }
                }
                else if (choosePlayerUI.done) {
                    gameController.setHumanPlayers(choosePlayerUI.getHumanPlayers());
                    // The " (You)" suffix is appended once, since this branch is never reached
                    // again after the human players are set.
                    foreach (Player player in gameController.getHumanPlayers()) {
                        player.setDisplayName(player.getDisplayName() + " (You)");
                    }
                    countAchievements = gameController.getHumanPlayers().Count == 1;
                    if (loadingTimeAdController != null) {
                        loadingTimeAdController.hide();
                    }
                    // Ownership flags and dice visibility depend on which players are human, so
                    // they are recomputed only now.
                    gameController.getGameStateTracker().updateAreaOrNeighbourOwnedByHumanPlayer();
                    gameController.updateDiceVisibility();
                    GameReview.recordGamePlayed();
                }
                else {
                    // The rest of the frame waits until the player choice is done.
                    return;
                }
            }
            // Created lazily because it needs the state machine's context, which exists only after
            // initialization.
            if (weaponSelectionGUIStateMachine == null) {
                weaponSelectionGUIStateMachine = new WeaponSelectionGUIStateMachine(guiSkin, stateMachine.context);
            }
            guiGameMenuStateMachine.update();
            weaponSelectionGUIStateMachine.update();
            // Past this check nothing runs while paused, so the game state machine and the
            // fireworks also stop advancing.
            if (!UIType.Game.Equals(uiType)) {
                return;
            }
            updateTouchState();
            // Set each frame: true only while a short touch is held down with the mouse button or
            // at least one finger.
            weaponSelectionGUIStateMachine.getContext().exitSelection = isShortTouch() && (Input.GetMouseButton(0) || Input.touchCount > 0);
            // A tap during a computer player's turn only shows a wait message; the message is
            // re-sent on every frame the touch is held.
            if (isShortTouch() && lastFrameTouched && !stateMachine.context.currentPlayer.isHuman) {
                messageBoard.showMessage(stateMachine.context.currentPlayer.getDisplayName() + "'s turn, please wait");
            }
            // A touch that moved 10 pixels or more in total counts as a drag, probably a camera
            // pan, and never selects an area; nor does any touch while the tutorial has area
            // selection turned off.
            if (UIType.Game.Equals(uiType) && stateMachine.context.isWaitingForHumanDecision() && totalTouchMovement < 10.0f && weaponSelectionGUIStateMachine.selectionCompleted() && (!TutorialController.IS_TUTORIAL || TutorialController.AREA_SELECTION_ENABLED)) {
                // Selection is skipped until the weapon choice is complete, so a tap on the weapon
                // picker does not also select an area.
                selectionUpdate();
            } try {
                stateMachine.update();
            }
            catch (Exception e) {
                // Before the error is rethrown, every state machine history is logged and time is
                // frozen by setting timeScale to 0, so the game stops where it failed.
                displayStateMachineHistory(stateMachine);
                Time.timeScale = 0.0f;
                throw e;
            }
            // Indexed loop over fireworks that createVictoryEffect adds and prunes from OnGUI.
            for ( var j = 0; j < fireworks.Count; j++) {
                fireworks[j].update();
            }
        }

        void OnDestroy () {
            // Hides the ad when the scene is unloaded, for example after returning to the main
            // menu.
            if (loadingTimeAdController != null) {
                loadingTimeAdController.hide();
            }
        }

        void updateTouchState () {
            // While the tutorial has area selection turned off, the touch state is frozen at its
            // last values.
            if (TutorialController.IS_TUTORIAL && !TutorialController.AREA_SELECTION_ENABLED) {
                return;
            }
            if (Input.GetMouseButton(0)) {
                if (lastFrameTouched) {
                    // Adds the pixel distance since the last frame. A press at (100,100) that
                    // moves to (104,103) and then to (110,111) adds 5 and then 10, giving 15,
                    // which makes it a drag rather than a short touch.
                    totalTouchMovement += Vector2.Distance((Vector2)Input.mousePosition, lastTouchPosition);
                }
                else {
                    // A new press starts the total at 0; movement counts from the next frame.
                    totalTouchMovement = 0;
                }
                lastTouchPosition = (Vector2)Input.mousePosition;
                lastFrameTouched = true;
            }
            else {
                // On release the total is kept, so getTouchedArea on the frame the button comes up
                // still sees how far that touch moved.
                lastFrameTouched = false;
            }
        }

        bool waitingForGameInitialization () {
            // No initializer yet means nothing can be drawn except the loading bar.
            if (gameInitializer == null) {
                return true;
            }
            if (gameInitializer.isInitialized()) {
                if (!gameInitialized) {
                    // The setup order matters: area controllers must exist before data and dice
                    // are loaded, the state machine before its context fields are filled, and the
                    // area count before PlayerUI is built. Each phase is timed with one stopwatch
                    // that is reset between phases.
                    gameController = gameInitializer.getGameController();
                    System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                    watch.Start();
                    AreaCreator areaCreator = new AreaCreator(gameObject, gameController.map);
                    Material material = Maps.getCurrentMapMaterial();
                    gameController.areaControllers = areaCreator.createAreaControllers(material);
                    gameController.populateDataToAreaControllers();
                    gameController.loadDice();
                    watch.Stop();
                    Debug.Log("Took " + watch.ElapsedMilliseconds + " milliseconds to create areas and load dice");
                    watch.Reset();
                    watch.Start();
                    if (TutorialController.IS_TUTORIAL) {
                        this.stateMachine = new TutorialStateMachine(gameController, guiSkin);
                    }
                    else {
                        this.stateMachine = new DicePlanetStateMachine(gameController);
                    }
                    watch.Stop();
                    Debug.Log("Took " + watch.ElapsedMilliseconds + " milliseconds to create stateMachine");
                    watch.Reset();
                    watch.Start();
                    miniMap = gameInitializer.getMiniMap();
                    miniMap.initGraphics();
                    miniMap.updateMap();
                    // The minimap, player UIs, current player and message board are all handed to
                    // the state machine through its shared context.
                    stateMachine.context.miniMap = miniMap;
                    watch.Stop();
                    Debug.Log("Took " + watch.ElapsedMilliseconds + " milliseconds to create miniMap");
                    watch.Reset();
                    watch.Start();
                    playerUIs = new Dictionary<Player, PlayerUI>();
                    foreach (Player player in gameController.players.Values) {
                        // Each PlayerUI gets the total number of areas; the same object is stored
                        // both in the dictionary and on the player.
                        PlayerUI playerUI = new PlayerUI(gameController.getGameStateTracker(), player, gameController.areaControllers.Count);
                        playerUIs[player] = playerUI;
                        player.playerUI = playerUI;
                    }
                    stateMachine.context.playerUIs = playerUIs;
                    watch.Stop();
                    Debug.Log("Took " + watch.ElapsedMilliseconds + " milliseconds to create playerUI");
                    // The first player in turn order starts the game.
                    stateMachine.context.currentPlayer = gameController.playerOrder[0];
                    // Colours and dice visibility are refreshed for every area only after the
                    // current player is set and all data is loaded.
                    foreach (AreaController areaController in gameController.areaControllers.Values) {
                        areaController.updateColor();
                        areaController.updateDiceVisibility();
                    }
                    watch.Reset();
                    watch.Start();
                    messageBoard = SingleMessageBoard.createGameMessageBoard(guiSkin.label);
                    stateMachine.context.messageBoard = messageBoard;
                    watch.Stop();
                    Debug.Log("Took " + watch.ElapsedMilliseconds + " milliseconds to create messageBoard");
                    gameInitialized = true;
                    achievementUpdated = false;
                }
                // Once setup has run, every later call returns false straight away.
                return false;
            }
            else {
                return true;
            }
        }

        int getNumPlayers () {
            // The tutorial always uses two players; otherwise the count comes from the game
            // configuration.
            return TutorialController.IS_TUTORIAL ? 2 : GameConfig.getNumPlayers();
        }

        Area getTouchedArea () {
            // Acts only on the frame the button is released, casting a ray from the main camera
            // through the pointer.
            if (Input.GetMouseButtonUp(0)) {
                RaycastHit hit = new RaycastHit();
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit)) {
                    String hitObjectName = hit.transform.gameObject.name;
                    Area area = getAreaByName(hitObjectName);
                    if (area != null) {
                        return area;
                    }
                }
                // A release that hits no area deselects the current source only if the touch was
                // short; a drag, such as a camera pan, keeps the selection.
                if (isShortTouch()) {
                    deselectLastSelectedArea(true);
                }
            }
            return null;
        }

        bool isShortTouch () {
            // The 10-pixel threshold matches the check in Update that decides whether a touch may
            // select an area.
            return totalTouchMovement < 10.0f;
        }

        void selectionUpdate () {
            Area area = getTouchedArea();
            if (area == null) {
                return;
            }
            // Locked areas ignore taps entirely.
            if (area.isLocked) {
                return;
            }
            // Rule: a stored selection always belongs to the current human player. Breaking it
            // throws instead of continuing with another player's area.
            if (lastSelectedArea != null && !areaBelongsToCurrentHumanPlayer(lastSelectedArea)) {
                throw new Exception("Should not have selected other player's area");
            }
            if (area.getId() == -1) {
                throw new Exception("Selected area cannot have id=-1!");
            }
            WeaponType weaponType = weaponSelectionGUIStateMachine.getContext().currentWeapon;
            // Attack and Kamikaze share source-then-target selection; any weapon type not listed
            // here is ignored.
            if (WeaponType.Attack.Equals(weaponType) || WeaponType.Kamikaze.Equals(weaponType)) {
                sourceTargetSelectionUpdate(area, weaponType);
            }
            else if (WeaponType.Trap.Equals(weaponType)) {
                trapSelectionUpdate(area);
            }
            else if (WeaponType.Redeploy.Equals(weaponType)) {
                redeploySelectionUpdate(area);
            }
        }

        void useWeapon (WeaponType weaponType) {
            // Spends one unit of the weapon, then falls back to Attack so the next tap is a normal
            // attack.
            Armory.useWeapon(weaponType);
            weaponSelectionGUIStateMachine.getContext().currentWeapon = WeaponType.Attack;
        }

        void sourceTargetSelectionUpdate (Area area, WeaponType weaponType) {
            if (areaBelongsToCurrentHumanPlayer(area)) {
                // A source needs more than one die; with a population of 1 the area cannot attack.
                // Tapping another of the player's own areas replaces the source through
                // selectArea.
                if (gameController.getGameStateTracker().getAreaPopulation(area) > 1) {
                    selectArea(area);
                    markAllAttackTargets(area);
                    messageBoard.showMessage("Select target");
                }
                else {
                    messageBoard.showMessage("Selected area has insufficient population");
                }
            }
            else {
                if (lastSelectedArea != null) {
                    // A target is accepted only if it borders the source and the source still has
                    // more than one die. For example, a source of 3 next to the tapped enemy area
                    // starts the attack.
                    if (area.getNeighbours().Contains(lastSelectedArea) && gameController.getGameStateTracker().getAreaPopulation(lastSelectedArea) > 1) {
                        attackerTargetSelected(area, weaponType);
                    }
                    else if (isShortTouch()) {
                        // Allow attacker deselection if the area does not have the target as neighbour. Allowing to deselect any time 
                        // would be too confusing when user wants to select a different target to attack
                        deselectLastSelectedArea(true);
                    }
                }
                else {
                    messageBoard.showMessage("Select your area first");
                }
            }
        }

        void trapSelectionUpdate (Area area) {
            if (areaBelongsToCurrentHumanPlayer(area)) {
                // Only an area without a landmine, and only while at least one trap is in the
                // armory; otherwise the tap silently does nothing.
                if (!gameController.areaControllers[area].getHasLandmine() && Armory.getWeaponAmount(WeaponType.Trap) > 0) {
                    messageBoard.showMessage("A bomb trap is deployed successfully");
                    gameController.areaControllers[area].createBombTrap();
                    useWeapon(WeaponType.Trap);
                }
            }
            else {
                messageBoard.showMessage("Bomb trap can only be set in your own area");
            }
        }

        void redeploySelectionUpdate (Area area) {
            if (areaBelongsToCurrentHumanPlayer(area)) {
                // Redeployment takes two taps: the first picks a source with more than one die,
                // and the second picks a destination among the player's own areas.
                if (lastSelectedArea == null) {
                    AreaController sourceAreaController = gameController.areaControllers[area];
                    if (sourceAreaController.getDiceCount() > 1) {
                        selectArea(sourceAreaController.area);
                        markAllRedeploymentTargets(sourceAreaController.area);
                        messageBoard.showMessage("Select target");
                    }
                    else {
                        messageBoard.showMessage("Not enough dice to redeploy from");
                    }
                }
                else {
                    AreaController currentDestAreaController = gameController.areaControllers[area];
                    AreaController sourceAreaController = gameController.areaControllers[lastSelectedArea];
                    if (currentDestAreaController.Equals(sourceAreaController)) {
                        //this is to prevent sending dice to itself, result in no dice left in that area
                        deselectLastSelectedArea(false);
                        return;
                    }
                    // A destination already at capacity is refused without changing the selection.
                    if (currentDestAreaController.getDiceCount() >= currentDestAreaController.area.capacity) {
                        messageBoard.showMessage("Cannot add more dice to this area");
                    }
                    else if (areaBelongsToCurrentHumanPlayer(lastSelectedArea) && gameController.getGameStateTracker().getConnectedAreas(area).Contains(lastSelectedArea)) {
                        // All dice but one leave the source, capped by the free room at the
                        // destination. With a source of 6 and a destination of 5 out of capacity
                        // 8, 5 dice would be sent, but 5 + 5 = 10 is more than 8, so 3 are sent,
                        // leaving 3 and 8.
                        int diceCountToSend = sourceAreaController.getDiceCount() - 1;
                        if (currentDestAreaController.getDiceCount() + diceCountToSend > currentDestAreaController.area.capacity) {
                            diceCountToSend = currentDestAreaController.area.capacity - currentDestAreaController.getDiceCount();
                        }
                        for ( var j = 0; j < diceCountToSend; j++) {
                            sourceAreaController.redeployOneDice(currentDestAreaController, false);
                        }
                        deselectLastSelectedArea(false);
                        useWeapon(WeaponType.Redeploy);
                        messageBoard.showMessage("Redeployment successful");
                    }
                }
            }
            else {
                // A short tap on another player's area cancels the pending redeployment.
                if (isShortTouch()) {
                    deselectLastSelectedArea(true);
                }
            }
        }

        void attackerTargetSelected (Area area, WeaponType weaponType) {
            // Both checks restate the rules already applied by sourceTargetSelectionUpdate: the
            // target belongs to another player and borders the source.
            if (areaBelongsToCurrentHumanPlayer(area)) {
                throw new Exception("areaBelongsToCurrentHumanPlayer(area)");
            }
            if (!area.getNeighbours().Contains(lastSelectedArea)) {
                throw new Exception("!area.getNeighbours().Contains(lastSelectedArea)");
            }
            // The attacker controller is read before deselectLastSelectedArea sets
            // lastSelectedArea to null.
            AreaController attackAreaController = gameController.areaControllers[lastSelectedArea];
            if (attackAreaController.hasMovingParts()) {
                // not allow attack while the attacking area still has moving parts
                return;
            }
            // Attacker, defender and humanStatus are left in the shared context for the state
            // machine to act on in its next update.
            stateMachine.context.attacker = attackAreaController;
            stateMachine.context.defender = gameController.areaControllers[area];
            deselectLastSelectedArea(false);
            if (WeaponType.Attack.Equals(weaponType)) {
                stateMachine.context.humanStatus = StateContext.HumanStatus.HasAttackAction;
                messageBoard.showMessage(string.Empty);
            }
            else if (WeaponType.Kamikaze.Equals(weaponType)) {
                stateMachine.context.humanStatus = StateContext.HumanStatus.HasKamikazeAction;
                // Only Kamikaze spends a weapon here; a plain attack costs nothing.
                useWeapon(WeaponType.Kamikaze);
                messageBoard.showMessage(string.Empty);
            }
            else {
                throw new Exception("Invalid weaponType: " + weaponType);
            }
            audio.PlayOneShot(touchAudioClip);
        }

        void deselectLastSelectedArea (bool showMessage) {
            // Does nothing when no area is selected.
            if (lastSelectedArea != null) {
                Debug.Log("deselectLastSelectedArea");
                // Repaints every area to clear the blinking target marks, then removes the source
                // highlight and refreshes the minimap.
                cancelAllTargetIndicators();
                gameController.areaControllers[lastSelectedArea].deselectArea();
                lastSelectedArea.isSelected = false;
                miniMap.updateMap();
                lastSelectedArea = null;
                if (showMessage) {
                    messageBoard.showMessage("Selection cancelled");
                }
            }
        }

        void selectArea (Area area) {
            if (area != null) {
                // Target marks are cleared first, so callers must mark targets after selecting.
                // Choosing a different area silently drops the old one, while choosing the same
                // area again keeps it selected.
                cancelAllTargetIndicators();
                if (lastSelectedArea != null && !lastSelectedArea.Equals(area)) {
                    deselectLastSelectedArea(false);
                }
                gameController.areaControllers[area].selectArea();
                area.isSelected = true;
                miniMap.updateMap();
                lastSelectedArea = area;
                audio.PlayOneShot(touchAudioClip);
            }
        }

        void selectAreaMoveCamera (Area area) {
            // Only sets the camera's desired position to the area's dice stack; the area itself is
            // not selected.
            Vector3 cameraPos = gameController.areaControllers[area].getDiceStackLocation();
            cameraObject.GetComponent<CameraControl>().setDesiredPosition(cameraPos);
        }

        Area getAreaByName (String areaName) {
            // Area objects are named "area" followed by the id, so "area12" gives id 12; any other
            // hit object gives null. A name such as "areaX" makes int.Parse throw a
            // FormatException.
            if (!areaName.StartsWith("area")) {
                return null;
            }
            int id = int.Parse(areaName.Replace("area", String.Empty));
            return gameController.map.getAreaById(id);
        }

        void displayStateMachineHistory(StateMachine stateMachine) {
            // Logs each named history of the state machine; used when its update throws.
            foreach (KeyValuePair<String, StateMachineHistory> pair in stateMachine.getAllHistory()) {
                Debug.Log(pair.Key + ":\n" + pair.Value.ToString());
            }
        }

        void drawPlayerStatus () {
            List<Player> playerList = new List<Player>();
            // Rotates turn order so the current player comes first. With order A, B, C, D and C
            // current (index 2), j runs from 2 to 5, giving indexes 2, 3, 0, 1, which is C, D, A,
            // B.
            int currentPlayerIndex = gameController.playerOrder.IndexOf(stateMachine.context.currentPlayer);
            for ( var j = currentPlayerIndex; j < gameController.playerOrder.Count + currentPlayerIndex; j++) {
                playerList.Add(gameController.playerOrder[j % gameController.playerOrder.Count]);
            }
            // One style is shared and changed row by row, so every row sets its font size and
            // weight again before its name label.
            GUIStyle style = new GUIStyle(guiSkin.label);
            int xPos = 10;
            int yPos = 15;
            int width = 400;
            int height = 415;
            var rect = new Rect(xPos, yPos, width, height);
            GUILayout.BeginArea(rect);
            GUILayout.BeginVertical();
            for ( var index = 0; index < playerList.Count; index++) {
                int iconSize = 30;
                // The first row gets a "Moving Now:" header and a 40-pixel icon, the second a
                // "Next:" header, and the rest no header and 30-pixel icons.
                if (index == 0) {
                    style.fontSize = 20;
                    style.fontStyle = FontStyle.Bold;
                    GUILayout.Label("Moving Now:", style);
                    iconSize = 40;
                }
                else if (index == 1) {
                    style.fontSize = 20;
                    style.fontStyle = FontStyle.Normal;
                    GUILayout.Label("Next:", style);
                }
                GUILayout.BeginHorizontal();
                Player player = playerList[index];
                PlayerUI playerUI = playerUIs[player];
                var imageStyle = new GUIStyle(guiSkin.label);
                imageStyle.stretchHeight = true;
                imageStyle.stretchWidth = true;
                GUILayout.Space(20f);
                if (player.isHuman) {
                    GUILayout.Label(playerUI.getHumanIcon(), imageStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize));
                }
                else {
                    GUILayout.Label(playerUI.getComputerIcon(), imageStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize));
                }
                GUILayout.Space(5f);
                if (index == 0) {
                    style.fontSize = 18;
                    style.fontStyle = FontStyle.Bold;
                }
                else {
                    style.fontSize = 16;
                    style.fontStyle = FontStyle.Normal;
                }
                style.alignment = TextAnchor.MiddleLeft;
                style.richText = true;
                int nameWidth = 200;
                // Each row shows the player's name and the size of that player's largest group of
                // connected areas.
                string playerStr = player.getDisplayName() + ": " + gameController.getGameStateTracker().getMaxNumConnectedAreas(player);
                GUILayout.Label(playerStr, style, GUILayout.Width(nameWidth), GUILayout.Height(iconSize));
                GUILayout.Space(5f);
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        public void OnGUI () {
            GUIConfig.onGUI();
            GUI.skin = guiSkin;
            // While loading, only the loading bar is drawn.
            if (waitingForGameInitialization()) {
                loadingBar.onGUI();
                return;
            }
            // Areas are drawn in depth order so that areas nearer the camera side draw over
            // farther ones.
            foreach (AreaController areaController in sortedAreaControllerByGUIOrder()) {
                areaController.onGUI();
            }
            int miniMapHeight = 130;
            int miniMapWidth = miniMapHeight * 2;
            int margin = 5;
            // The minimap is 260 by 130, drawn at the bottom left with a margin of 5.
            GUI.DrawTexture(new Rect(10, GUIConfig.ORIGINAL_HEIGHT - miniMapHeight - margin, miniMapWidth, miniMapHeight), miniMap.getTexture());
            // Until Update has created the player choice UI, only the areas and the minimap are
            // drawn.
            if (choosePlayerUI == null) {
                return;
            }
            if (gameController.getHumanPlayers() == null) {
                choosePlayerUI.onGui();
                return;
            }
            drawPlayerStatus();
            foreach (Player player in gameController.playerOrder) {
                player.guiMovementCollection.onGUI();
            }
            guiMovementCollection.onGUI();
            // Once the game is finished, the end panel replaces the weapon picker, buttons,
            // message board and menu.
            if (stateMachine.context.isGameFinished()) {
                drawGameFinishedUI();
                return;
            }
            // The weapon picker appears only while the human is to decide, no sub-machine is
            // running and nothing on the board is moving; changing the weapon clears the target
            // marks.
            if (stateMachine.context.isWaitingForHumanDecision() && stateMachine.context.subMachinePool.Count == 0 && !gameController.hasMovingParts()) {
                weaponSelectionGUIStateMachine.onGUI();
                if (weaponSelectionGUIStateMachine.isActionChanged()) {
                    cancelAllTargetIndicators();
                }
            }
            stateMachine.onGUI();
            if (UIType.Game.Equals(uiType)) {
                drawMenuButton();
                drawEndTurnButton();
            }
            messageBoard.onGUI();
            guiGameMenuStateMachine.onGUI();
            // Update reads this value on the next frame, so a menu opened here stops touch
            // handling from the following frame on.
            uiType = guiGameMenuStateMachine.currentState.uiType;
        }

        List<AreaController> sortedAreaControllerByGUIOrder () {
            List<KeyValuePair<AreaController, float>> dotList = new List<KeyValuePair<AreaController, float>>();
            foreach (AreaController areaController in gameController.areaControllers.Values) {
                Vector3 diceStackLocation = areaController.getDiceStackLocation();
                // Each dice stack is projected onto the unit vector toward the camera position,
                // and areas are sorted in ascending order. With the camera at (0,0,10), stacks at
                // z = -2 and z = 3 give -2 and 3, so the z = 3 stack is drawn later, on top.
                Vector3 cameraNormalized = Camera.main.transform.position.normalized;
                dotList.Add(new KeyValuePair<AreaController, float>(areaController, Vector3.Dot(diceStackLocation, cameraNormalized)));
            }
            dotList.Sort((firstPair, nextPair) => {
                return firstPair.Value.CompareTo(nextPair.Value);
            } );
            var result = new List<AreaController>();
            foreach (KeyValuePair<AreaController, float> pair in dotList) {
                result.Add(pair.Key);
            }
            return result;
        }

        void showRoundId () {
            // Shows the round number and the id of the last recorded state near the top right, but
            // only after the history has at least one event.
            if (stateMachine.context.history.getLastEvent() != null) {
                int xPos = GUIConfig.ORIGINAL_WIDTH - 150;
                int yPos = 70;
                int width = 150;
                int height = 30;
                var guiStyle = new GUIStyle(guiSkin.label);
                guiStyle.fontSize = 12;
                int round = stateMachine.context.currentRound;
                String stateId = stateMachine.context.history.getLastEvent().getState().getId();
                GUI.Label(new Rect(xPos, yPos, width, height), "Round " + round + ": " + stateId, guiStyle);
            }
        }

        void markAllAttackTargets (Area selectedArea) {
            if (selectedArea == null) {
                return;
            }
            foreach (Area currArea in selectedArea.getNeighbours()) {
                // Only neighbours with a different owner blink as attack targets.
                if (!gameController.getGameStateTracker().sameOwner(currArea, selectedArea)) {
                    gameController.areaControllers[currArea].blink();
                }
            }
        }

        void markAllRedeploymentTargets (Area selectedArea) {
            if (selectedArea == null) {
                return;
            }
            HashSet<Area> connectedAreas = gameController.getGameStateTracker().getConnectedAreas(selectedArea);
            foreach (Area area in connectedAreas) {
                // Connected areas blink only if they still have room below their capacity.
                if (gameController.getGameStateTracker().getAreaPopulation(area) < area.capacity) {
                    gameController.areaControllers[area].blink();
                }
            }
        }

        void cancelAllTargetIndicators () {
            // Repainting every area with its normal colour is how blinking target marks are
            // cleared.
            foreach (AreaController areaController in gameController.areaControllers.Values) {
                areaController.updateColor();
            }
        }

        public void drawEndTurnButton () {
            var btnStyle = new GUIStyle(guiSkin.button);
            btnStyle.fontSize = 30;
            btnStyle.alignment = TextAnchor.MiddleCenter;
            // End Turn is offered only while the human is to decide and no sub-machine is running,
            // and the tutorial can hide it. Pressing it clears the selection and sets humanStatus
            // to NoAction for the state machine.
            if (stateMachine.context.isWaitingForHumanDecision() && stateMachine.context.subMachinePool.Count == 0) {
                if (TutorialController.IS_TUTORIAL && !TutorialController.SHOW_END_TURN_BTN) {
                    return;
                }
                int buttonWidth = 180;
                int buttonHeight = 70;
                int xPos = GUIConfig.ORIGINAL_WIDTH - buttonWidth - 10;
                int yPos = GUIConfig.ORIGINAL_HEIGHT - buttonHeight - 10;
                if (GUI.Button(new Rect(xPos, yPos, buttonWidth, buttonHeight), "End Turn", btnStyle)) {
                    deselectLastSelectedArea(false);
                    stateMachine.context.humanStatus = StateContext.HumanStatus.NoAction;
                    messageBoard.showMessage(string.Empty);
                }
            }
            else if (!stateMachine.context.currentPlayer.isHuman && !TutorialController.IS_TUTORIAL) {
                int buttonWidth = 280;
                int buttonHeight = 100;
                int xPos = GUIConfig.ORIGINAL_WIDTH - buttonWidth - 10;
                int yPos = GUIConfig.ORIGINAL_HEIGHT - buttonHeight - 10;
                GUILayout.BeginArea(new Rect(xPos, yPos, buttonWidth, buttonHeight));
                GUILayout.BeginVertical();
                GUIStyle speedLabelStyle = new GUIStyle(guiSkin.label);
                speedLabelStyle.alignment = TextAnchor.MiddleLeft;
                speedLabelStyle.fontSize = 25;
                GUILayout.Label("Game Speed: " + GameConfig.getGameSpeed(), speedLabelStyle);
                string btnStr = string.Empty;
                // The button text depends on the current speed: Normal or Fast shows "Speed Up",
                // Faster shows "Slow Down", and any other value shows "Change Speed".
                if (GameSpeed.Normal.Equals(GameConfig.getGameSpeed()) || GameSpeed.Fast.Equals(GameConfig.getGameSpeed())) {
                    btnStr = "Speed Up";
                }
                else if (GameSpeed.Faster.Equals(GameConfig.getGameSpeed())) {
                    btnStr = "Slow Down";
                }
                else {
                    btnStr = "Change Speed";
                }
                if (GUILayout.Button(btnStr, btnStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true))) {
                    GameConfig.useNextGameSpeedOption();
                }
                GUILayout.EndVertical();
                GUILayout.EndArea();
            }
        }

        void drawMenuButton () {
            int buttonWidth = 120;
            int buttonHeight = 70;
            int xPos = GUIConfig.ORIGINAL_WIDTH - buttonWidth - 10;
            int yPos = 10;
            var btnStyle = new GUIStyle(guiSkin.button);
            btnStyle.fontSize = 30;
            btnStyle.alignment = TextAnchor.MiddleCenter;
            if (GUI.Button(new Rect(xPos, yPos, buttonWidth, buttonHeight), "Menu", btnStyle)) {
                // The selection is cleared first so no highlight is left on the board behind the
                // menu.
                deselectLastSelectedArea(false);
                guiGameMenuStateMachine.goToState(GUIMenuState.NAME);
            }
        }

        public void updateMiniMapCursor () {
            // Safe to call before setup, when the minimap does not exist yet.
            if (miniMap != null) {
                miniMap.updateCursor();
            }
        }

        void drawGameFinishedUI () {
            int width = 450;
            int height = 250;
            // Centres a 450 by 250 panel; with a 1280 by 720 reference this puts it at (415, 235).
            int xPos = (GUIConfig.ORIGINAL_WIDTH - width) / 2;
            int yPos = (GUIConfig.ORIGINAL_HEIGHT - height) / 2;
            GUILayout.BeginArea(new Rect(xPos, yPos, width, height), guiSkin.box);
            GUILayout.BeginVertical();
            GUIStyle labelStyle = new GUIStyle(guiSkin.label);
            labelStyle.alignment = TextAnchor.UpperCenter;
            labelStyle.wordWrap = true;
            labelStyle.richText = true;
            labelStyle.padding.top = 10;
            labelStyle.padding.left = 10;
            labelStyle.padding.right = 10;
            // A human winner gets the victory panel; otherwise the defeat panel is shown.
            Player humanPlayer = stateMachine.context.getWinnerHumanPlayer();
            if (humanPlayer != null) {
                labelStyle.fontSize = 30;
                GUILayout.Label("Congratulations! You've defeated all your enemies. ", labelStyle);
                if (!TutorialController.IS_TUTORIAL) {
                    GUILayout.FlexibleSpace();
                    GUILayout.Label("<color=#d35400>+" + Armory.getVictoryAward(Maps.getCurrentMap(), GameConfig.getNumPlayers()) + " Coins</color>", labelStyle);
                }
                // Called every frame while the victory panel is visible, which keeps the fireworks
                // topped up.
                createVictoryEffect();
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Victory!", GUILayout.Height(80), GUILayout.Width(200))) {
                    gameEndReturnToMainMenu();
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                // Coins and achievements are granted only on the first frame, only outside the
                // tutorial and only with a single human player; the ad is shown once at the same
                // time.
                if (!achievementUpdated) {
                    if (!TutorialController.IS_TUTORIAL && countAchievements) {
                        Achievements.updateAchievementsGameWinCount(Maps.getCurrentMap(), GameConfig.getNumPlayers());
                        Armory.changeBankBalance(Armory.getVictoryAward(Maps.getCurrentMap(), GameConfig.getNumPlayers()));
                    }
                    achievementUpdated = true;
                    loadingTimeAdController.show();
                }
            }
            else {
                labelStyle.fontSize = 50;
                GUILayout.Label("You are defeated", labelStyle);
                GUILayout.FlexibleSpace();
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Exit", GUILayout.Height(80), GUILayout.Width(200))) {
                    gameEndReturnToMainMenu();
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        void gameEndReturnToMainMenu () {
            // When a review popup is due, the ad is hidden and the main menu scene loads only
            // after the popup's action runs; otherwise it loads at once.
            bool shouldShowPopup = GameReview.shouldShowReviewPopup();
            Debug.Log("GameReview.shouldShowReviewPopup() = " + shouldShowPopup);
            if (shouldShowPopup) {
                var popup = new ReviewPopup();
                popup.show();
                this.loadingTimeAdController.hide();
                popup.postPopupAction = () => {
                    Application.LoadLevel("MainUI");
                }
                ;
            }
            else {
                Application.LoadLevel("MainUI");
            }
        }

        void createVictoryEffect () {
            var endedFireworks = new List<FireworkEffect>();
            // Ended fireworks are collected first and removed afterwards, since removing from the
            // list while iterating over it with foreach would throw.
            foreach (FireworkEffect firework in fireworks) {
                if (firework.ended) {
                    endedFireworks.Add(firework);
                }
            }
            foreach (FireworkEffect firework in endedFireworks) {
                fireworks.Remove(firework);
            }
            System.Random r = new System.Random();
            int maxFireworkCount = 10;
            if (fireworks.Count < maxFireworkCount) {
                Color[] colors = { Color.red, Color.green, Color.blue, Color.yellow };
                // The bound of 10 minus the current count is re-read after each add, so from 7
                // live fireworks this loop adds two and ends at 9; repeated calls keep filling it
                // up to 10.
                for ( var j = 0; j < (maxFireworkCount - fireworks.Count); j++) {
                    // The start point is a random direction scaled to unit length, and the colour
                    // is white blended 30 to 90 percent toward red, green, blue or yellow.
                    Vector3 fireworkStartPosition = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
                    fireworkStartPosition = fireworkStartPosition.normalized;
                    int randomIndex = r.Next(colors.Length);
                    Color randomColor = Color.Lerp(Color.white, colors[randomIndex], UnityEngine.Random.Range(0.3f, 0.9f));
                    FireworkEffect effect = new FireworkEffect(fireworkStartPosition, fireworkStartPosition, randomColor, UnityEngine.Random.Range(0.0f, 1.0f));
                    effect.startMovement();
                    fireworks.Add(effect);
                }
            }
        }

        bool areaBelongsToCurrentHumanPlayer (Area area) {
            // Compares the area's owner with the context's current human player through Equals.
            return gameController.getGameStateTracker().getAreaOwner(area).Equals(stateMachine.context.getCurrentHumanPlayer());
        }
    }
}
