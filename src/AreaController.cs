/*
 * Keeps the dice of one map area in step with the game state tracker and animates everything that
 * happens to them. The constructor derives two sets of slots from the area's ordered tiles: one
 * "normal" spot per tile, and spiral pillars of four for stacking. A die at list index i always
 * uses slot i, so dice are added at the end and removed from the end, and the rest keep their
 * places. Each method that changes the dice list also writes the area's population to the tracker,
 * and checkConsistency compares the two. diceObjectManager and setGameStateTracker must be
 * supplied before dice are added, moved, destroyed or recoloured. Animations are queued under
 * names, either in this area's movement collection or in each die's own, and update() advances
 * them each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace WarOfDice
{
	public class AreaController
	{
		/// <summary>
		/// The game model for this area; its capacity caps the dice list and its geoOrderedTiles
		/// feed every slot position.
		/// </summary>
		public Area area;
		/// <summary>
		/// The area's mesh; updateColor and blink animate its MeshRenderer colour, and the
		/// explosion sound plays from it.
		/// </summary>
		public GameObject areaObject;
		private GameObject dicePlanet;
		//non-geo
		private GameObjectMovementCollection movementCollection = new GameObjectMovementCollection ();
		/// <summary>
		/// Floating number pop-ups (roll results, totals, reinforcements), drawn from onGUI.
		/// </summary>
		private GUIMovementCollection guiMovementCollection = new GUIMovementCollection ();
		public DiceObjectManager diceObjectManager; //must be set by GameController
		/// <summary>
		/// One spot per tile for the first capacity tiles, half a die above the tile centre; die i
		/// lands here after a roll.
		/// </summary>
		private List<Vector3> diceNormalLocations;
		/// <summary>
		/// For each normal spot, three unit axes: [0] the outward radial, [1] along a tile edge,
		/// [2] their cross product.
		/// </summary>
		private List<Vector3[]> diceNormalLocationDirections;
		/// <summary>
		/// Pillar positions, four per pillar, filled whole, so this can hold more entries than
		/// capacity (capacity 10 gives 12).
		/// </summary>
		private List<Vector3> diceStackLocations;
		/// <summary>
		/// Order matters: index i owns normal and stack slot i, which is why destroy and redeploy
		/// take dice from the end.
		/// </summary>
		private List<Dice> diceList;
		/// <summary>
		/// Non-null only between turnAllDiceButOneToBombs and detonateBombs, which sets it back to
		/// null.
		/// </summary>
		private List<GameObject> bombs;
		/// <summary>
		/// Set by createBombTrap and cleared when attackedByBombTrap fires the trap.
		/// </summary>
		private bool hasBombTrap;
		private GameObject bombTrapIndicator;
		private GameStateTracker gameStateTracker;
		/// <summary>
		/// Slots are computed at once, so the tile list must be checked first: initDicePositions
		/// reads tiles 0 to capacity-1 and also reads slot 0, so capacity must be at least one.
		/// </summary>
		public AreaController (Area area, GameObject areaObject, GameObject dicePlanet)
		{
			this.area = area;
			this.areaObject = areaObject;
			this.dicePlanet = dicePlanet;
			diceList = new List<Dice> ();
			diceNormalLocations = new List<Vector3> ();
			diceNormalLocationDirections = new List<Vector3[]> ();
			//makes sure diceLocations.Count == area.capacity and the locations are clockwise if viewed from outside the planet
			if (area.geoOrderedTiles == null) {
				throw new Exception ("area.geoOrderedTiles == null");
			}
			if (area.geoOrderedTiles.Count < area.capacity) {
				throw new Exception ("Invalid area.geoOrderedTiles, area.getTiles().Count="
				+ area.getTiles ().Count + " area.capacity=" + area.capacity);
			}
			initDicePositions ();
			// The status label is anchored to the first pillar; initDicePositions always adds
			// those four positions before anything else.
			statusLabelGUI = new AreaStatusGUI (diceStackLocations.GetRange (0, 4));
		}
		
		
		
		/// <summary>
		/// Ping-pong speed that blink hands to the colour movement.
		/// </summary>
		public static float SELECTION_BLINK_SPEED = 2f; //blink speed when selected
		
		
		
		
		
		
		/// <summary>
		/// Speed of the rise from below the surface when a new die appears with animation.
		/// </summary>
		private static float DICE_EMERGING_SPEED = 0.05f;
		
		
		/// <summary>
		/// Puts the trap indicator on the third ordered tile, so the area needs at least three
		/// tiles; the flag is what getHasLandmine reports and what attackedByBombTrap consumes.
		/// </summary>
		public void createBombTrap ()
		{
			bombTrapIndicator = createBombTrap (area.geoOrderedTiles [2].getCenter ());
			hasBombTrap = true;
		}
		/// <summary>
		/// Spawns the Bomb prefab with its forward axis pointing outward along the position vector
		/// from the planet centre. It tints the child sphere and cylinder halfway from gray (0.5)
		/// to black, giving 0.25 per channel.
		/// </summary>
		private GameObject createBombTrap (Vector3 position)
		{
			GameObject bomb = (GameObject)MonoBehaviour.Instantiate (Resources.Load ("Bomb", typeof(GameObject)));
			bomb.transform.position = position;
			bomb.transform.rotation = Quaternion.LookRotation (position);
			GameObject bombBase = bomb.transform.FindChild ("Sphere").gameObject;
			bombBase.renderer.material.color = Color.Lerp (Color.gray, Color.black, 0.5f);
			GameObject pole = bombBase.transform.FindChild ("Cylinder").gameObject;
			pole.renderer.material.color = Color.Lerp (Color.gray, Color.black, 0.5f);
			return bomb;
		}
		
		/// <summary>
		/// Throws when the list and the tracker disagree. If both say zero, it logs and adds one
		/// die while updating the tracker, so the area ends with at least one die; this requires
		/// the area to have an owner.
		/// </summary>
		public void checkConsistency ()
		{
			//dice list and GameStateTracker must be consistent
			if (diceList.Count != gameStateTracker.getAreaPopulation (area)) {
				throw new Exception ("dice.Count(" + diceList.Count + ") != " +
			                     "gameStateTracker.getAreaPopulation(area)(" + gameStateTracker.getAreaPopulation (area) + ") in " + area);
			}
			
			if (diceList.Count == 0) {
				Debug.LogError (area + " has no dice. Add one dice to prevent errors from occurring");
				addOneDiceToArea (true, false);
			}
		}
		
		//called whenever answer is canceled
		public void resetMovingParts ()
		{
			//destroy all moving parts
			int numDiceBeforeReset = diceList.Count;
			// Every die goes back to the pool, then the same number is rebuilt at their stack
			// slots with fresh random faces.
			foreach (Dice dice in diceList) {
				diceObjectManager.returnDice (dice);
			}
			diceList.Clear ();
			//add one dice back to the stack location randomly
			for (int diceIndex = 0; diceIndex < numDiceBeforeReset; diceIndex++) {
				// New dice appear directly at stack slot i; createNewDice marks them as stacked.
				Dice newDice = createNewDice (diceIndex, diceStackLocations [diceIndex]);
				//rotate to some random number
				int randomNumber = UnityEngine.Random.Range (1, 7);
				newDice.rotateToNumber (randomNumber);
				diceList.Add (newDice);
			}
			// Drops all queued area-level animations, including any running colour change.
			movementCollection.clear ();
		}
		/// <summary>
		/// Needs two dice because one must stay. destroyDice removes from the end, so die 0
		/// survives and each removed die leaves a bomb at its current spot; for example 5 dice
		/// become 1 die and 4 bombs, with the owner unchanged.
		/// </summary>
		public void turnAllDiceButOneToBombs ()
		{
			//move other dice to bomb
			if (diceList.Count < 2) {
				throw new Exception ("Cannot turn dice to bombs. Not enough dice!");
			}
			//lets think of the last ones as bombs
			int numDiceToDestroy = diceList.Count - 1;
			List<Dice> diceToThrow = destroyDice (numDiceToDestroy);
			bombs = new List<GameObject> ();
			for (int i = 0; i < diceToThrow.Count; i++) {
				GameObject bomb = createBombTrap (diceToThrow [i].getGameObject ().transform.position);
				bombs.Add (bomb);
			}
		}
		/// <summary>
		/// Lobs every pending bomb onto the target in 1 second with a peak height of 5, all
		/// starting at once.
		/// </summary>
		public void throwBombsAtArea (AreaController targetArea)
		{
			if (bombs == null) {
				throw new Exception ("bombs == null");
			}
			float speed = 1f;// duration
			float height = 5f;
			// Bomb i lands on the target's normal location i, wrapping round when there are more
			// bombs than the target has slots.
			for (int i = 0; i < bombs.Count; i++) {
				// Each bomb gets its own name, so the flights are separate entries in the
				// collection.
				string movementName = "bomb" + i;
				GameObjectLobMovement move = new GameObjectLobMovement (bombs [i], speed, height,
				                                                        targetArea.diceNormalLocations [i % targetArea.diceNormalLocations.Count]);
				movementCollection.addMovement (movementName, move);
				movementCollection.startMovement (movementName);
			}
		}
		//do not trigger occupy method
		public List<Dice> destroyDice (int numDiceToDestroy, bool vanishEffect)
		{
			// These overloads keep the current owner and/or show the vanish effect; none of them
			// touches occupation logic.
			return destroyDice (numDiceToDestroy, gameStateTracker.getAreaOwner (area), vanishEffect);
		}
		public List<Dice> destroyDice (int numDiceToDestroy)
		{
			return destroyDice (numDiceToDestroy, gameStateTracker.getAreaOwner (area), true);
		}
		public List<Dice> destroyDice (int numDiceToDestroy, Player newOwner)
		{
			return destroyDice (numDiceToDestroy, newOwner, true);
		}
		/// <summary>
		/// Rules: you cannot destroy more dice than are held, and while dice remain the owner
		/// cannot change. Destroying every die without changing the owner only logs, leaving the
		/// tracker with zero for that owner.
		/// </summary>
		public List<Dice> destroyDice (int numDiceToDestroy, Player newOwner, bool vanishEffect)
		{
			if (diceList.Count < numDiceToDestroy) {
				throw new Exception ("Cannot destroy more dice than currently have");
			}
			if (diceList.Count == numDiceToDestroy && gameStateTracker.getAreaOwner (area).Equals (newOwner)) {
				//owner must be changed, or there will population of 0 for his player in gameStateTracker
				Debug.Log ("All dice destroyed but owner is unchanged");
			}
			if (diceList.Count > numDiceToDestroy && !gameStateTracker.getAreaOwner (area).Equals (newOwner)) {
				throw new Exception ("Cannot change owner without destroying all dice");
			}
			// With 6 dice and 2 to destroy, indexes 0 to 3 stay and 4 to 5 go, so the survivors
			// keep their slots.
			List<Dice> diceToStay = diceList.GetRange (0, diceList.Count - numDiceToDestroy);
			List<Dice> diceToDestroy = diceList.GetRange (diceList.Count - numDiceToDestroy, numDiceToDestroy);
			
			createDestroyEffect (diceToDestroy, vanishEffect);
			
			diceList = diceToStay;
			// Writes both owner and count, so an ownership change takes effect here.
			gameStateTracker.setPopulation (area, newOwner, diceList.Count);
			updateDiceNumberToUI ();
			return diceToDestroy;
		}
		/// <summary>
		/// The target keeps max(count minus twice the bomb count, 1) dice, under its own owner.
		/// With 8 dice and 3 bombs it keeps 2; with 4 dice and 3 bombs it keeps 1.
		/// </summary>
		public void detonateBombs (AreaController targetArea)
		{
			if (bombs == null) {
				throw new Exception ("bombs== null");
			}
			if (bombs.Count == 0) {
				throw new Exception ("bombs.Count == 0");
			}
			int dieToRetain = Math.Max (targetArea.diceList.Count - bombs.Count * 2, 1);
			targetArea.destroyDice (targetArea.diceList.Count - dieToRetain, gameStateTracker.getAreaOwner (targetArea.area));
			for (int i = 0; i < bombs.Count; i++) {
				string movementName = "BombExplosion" + i;
				// The explosion effect also destroys the bomb object; bombs is then nulled, so a
				// new turnAllDiceButOneToBombs is needed before throwing again.
				createBombExplosionEffect (bombs [i].transform.position, movementName, bombs [i]);
			}
			bombs = null;
			createBombExplosionSound ();
		}
		
		
		/// <summary>
		/// compute positions for the dice, from inner tiles to outer tiles, clicwise if viewed from outside planet.
		/// </summary>
		private void initDicePositions ()
		{
			//division into directions
			for (int i = 0; i < area.capacity; i++) {
				// Only the first capacity tiles get slots; their order sets which die sits where.
				Polygon tile = area.geoOrderedTiles [i];
				Vector3 tileCenter = tile.getCenter ();
				// Lifts the die half its width along the radial so it rests on the tile instead of
				// sinking into it.
				Vector3 inclinedDirection = tileCenter.normalized * Dice.DICE_SIZE.x * 0.5f; 
				diceNormalLocations.Add (tileCenter + inclinedDirection);
				
				Vector3[] coordinateSystem = new Vector3[3];
				coordinateSystem [0] = tileCenter.normalized;
				// The tile edge from vertex 1 to vertex 0 sets the die's in-plane orientation.
				Vector3 upDirection = tile.getVertices () [0].getVector3 () - tile.getVertices () [1].getVector3 ();
				coordinateSystem [1] = upDirection.normalized;
				
				Vector3 rightDirection = Vector3.Cross (coordinateSystem [0], coordinateSystem [1]);
				coordinateSystem [2] = rightDirection.normalized;
				
				diceNormalLocationDirections.Add (coordinateSystem);
			}
			//division for directions to stack
			diceStackLocations = new List<Vector3> ();
			// Four in-plane steps in slot 0's frame, each 1.1 die widths, leaving a small gap
			// between pillars.
			Vector3 centerOfOuterMapTile = diceNormalLocationDirections [0] [1].normalized * Dice.DICE_SIZE.x * 1.1f;
			Vector3 rightOfCenterOfOuterMapTile = diceNormalLocationDirections [0] [2].normalized * Dice.DICE_SIZE.x * 1.1f;
			Vector3 oppositeToCenterOfOuterMapTile = -diceNormalLocationDirections [0] [1].normalized * Dice.DICE_SIZE.x * 1.1f;
			Vector3 leftOfCenterOfOuterMapTile = -diceNormalLocationDirections [0] [2].normalized * Dice.DICE_SIZE.x * 1.1f;
			var fourDirections = new List<Vector3> ();
			fourDirections.Add (centerOfOuterMapTile);
			fourDirections.Add (rightOfCenterOfOuterMapTile);
			fourDirections.Add (oppositeToCenterOfOuterMapTile);
			fourDirections.Add (leftOfCenterOfOuterMapTile);
			
			int rounds = 0;
			int pillars = 0;
			int diceCountInserted = 0; //dice count inserted so far
			int sizeOfPillar = 4;
			
			// Pillars are built from the unit-length radial of slot 0, so stack heights are
			// measured from the unit sphere point in that direction.
			Vector3 outerCenterTile = diceNormalLocations [0];
			outerCenterTile = outerCenterTile.normalized;
			// The first pillar is four dice high, with centres at 0.5, 1.5, 2.5 and 3.5 die
			// widths.
			for (int heightIndex = 0; heightIndex < sizeOfPillar; heightIndex++) { //for the first four
				Vector3 diceLocation = moveVector3 (outerCenterTile, outerCenterTile, (heightIndex + 0.5f) * Dice.DICE_SIZE.x);
				diceStackLocations.Add (diceLocation);
				diceCountInserted++;
			}
			
			// Spiral walk: rounds 0 and 1 step one pillar, rounds 2 and 3 step two, and so on,
			// turning through the four directions. Capacity 8 stops after round 0 (8 positions);
			// capacity 10 needs round 1 too and gives 12.
			while (diceCountInserted < area.capacity) {
				if (rounds % 2 == 0) {
					//new pillar situation
					pillars++;
				}
				Vector3 directionForRoundsMod4 = fourDirections [rounds % 4];
				for (int pillarIndex = 0; pillarIndex < pillars; pillarIndex++) {
					outerCenterTile += directionForRoundsMod4; //determine next pillar center
					// Re-normalising after each step keeps the pillar base on the unit sphere, so
					// the spiral curves round the planet rather than running off along a tangent.
					outerCenterTile = outerCenterTile.normalized; //ensure the length is 1
					for (int heightIndex = 0; heightIndex < sizeOfPillar; heightIndex++) { //height move back and forth
						Vector3 diceLocation = moveVector3 (outerCenterTile, outerCenterTile, (heightIndex + 0.5f) * Dice.DICE_SIZE.x);
						diceStackLocations.Add (diceLocation);
						diceCountInserted++;
					}
				}
				rounds++; //prepare for the next direction
			}
		}
		/// <summary>
		/// Only the direction's orientation matters, because it is normalised; distance sets the
		/// length of the offset.
		/// </summary>
		public Vector3 moveVector3 (Vector3 target, Vector3 direction, float distance)
		{
			return target + direction.normalized * distance;
		}
		public void selectArea ()
		{			
			// Fades to the owner's selected colour; deselectArea fades back to the normal colour.
			updateColor (true);
		}
		public void deselectArea ()
		{			
			updateColor ();
		}
		
		
		//========================update==============================================
		public void update ()
		{
			// Per-frame: advances each die's own animations, then the area-level ones.
			foreach (Dice dice in diceList) {
				dice.update ();
			}
			movementCollection.update ();
		}
		private AreaStatusGUI statusLabelGUI;
		public void onGUI ()
		{
			// The status label is hidden when the area faces away from the camera or the setting
			// is off; pop-ups are always drawn.
			if (!isBlockedByPlanet () && GameConfig.getShowStatusInfo ()) {
				statusLabelGUI.onGUI (gameStateTracker, area);
			}
			guiMovementCollection.onGUI ();
		}
		/// <summary>
		/// Dice show when there is no fog of war, or when a human owns this area or a neighbour;
		/// the tutorial always shows them. Only renderers are toggled, so dice keep existing and
		/// moving.
		/// </summary>
		public void updateDiceVisibility ()
		{
			bool visible = false;
			if (!Maps.getCurrentMapConfig ().getHasFogOfWar ()) {
				visible = true;
			} else {
				visible = gameStateTracker.isAreaOrNeighbourOwnedByHumanPlayer (area);
			}
			if (TutorialController.IS_TUTORIAL) {
				visible = true;
			}
			foreach (Dice dice in diceList) {
				dice.getGameObject ().renderer.enabled = visible;
			}
		}
		
		//non-geo dice
		public Vector3 getDiceStackLocation ()
		{
			// The base of the first pillar.
			return diceStackLocations [0];
		}
		//non-geo dice
		public int getDiceCount ()
		{
			// Reads the tracker, not the dice list; checkConsistency is what keeps the two equal.
			return gameStateTracker.getAreaPopulation (area);
		}
		
		public void updateColor ()
		{
			updateColor (false);
		}
		/// <summary>
		/// Replaces any running "color" animation with a single fade. It starts from the mesh's
		/// current colour, so an interrupted blink or fade carries on smoothly. Unowned areas fade
		/// to the default colour.
		/// </summary>
		public void updateColor (bool selected)
		{
			movementCollection.stopMovement ("color");
			Color newColor;
			if (!gameStateTracker.hasAreaOwner (area)) {
				newColor = GameController.DEFAULT_COLOR;
			} else {	
				if (selected) {
					newColor = gameStateTracker.getAreaOwner (area).getAreaColorSelected ();
				} else {
					newColor = gameStateTracker.getAreaOwner (area).getAreaColor ();
				}
			}
			MeshRenderer mr = areaObject.GetComponent<MeshRenderer> ();
			float speed = 2;
			GameObjectColorMovement colorMove = new GameObjectColorMovement (
				areaObject, GameObjectColorMovement.ObjectType.Area, mr.material.color, newColor, speed);
			colorMove.isIndependent = true;
			colorMove.colorChangePattern = GameObjectColorMovement.ColorChangePattern.Once;
			movementCollection.addMovement ("color", colorMove);
			movementCollection.startMovement ("color");
		}
		/// <summary>
		/// Unlike updateColor, this assumes the area has an owner; it ping-pongs between the
		/// current and selected colours until another "color" movement replaces it.
		/// </summary>
		public void blink ()
		{
			movementCollection.stopMovement ("color");
			Color newColor = gameStateTracker.getAreaOwner (area).getAreaColorSelected ();
			MeshRenderer mr = areaObject.GetComponent<MeshRenderer> ();
			float speed = SELECTION_BLINK_SPEED;
			GameObjectColorMovement colorMove = new GameObjectColorMovement (
				areaObject, GameObjectColorMovement.ObjectType.Area, mr.material.color, newColor, speed);
			colorMove.colorChangePattern = GameObjectColorMovement.ColorChangePattern.PingPong;
			movementCollection.addMovement ("color", colorMove);
			movementCollection.startMovement ("color");
		}
		
		/// <summary>
		/// Returns true as soon as any die is moving; otherwise the area collection answers,
		/// queried with the "color" name.
		/// </summary>
		public bool hasMovingParts ()
		{
			foreach (Dice dice in diceList) {
				if (dice.isMoving ()) {
					return true;
				}
			}
			var colorList = new List<string> ();
			colorList.Add ("color");
			return movementCollection.isActive (colorList);
		}
		public List<Dice> getMovingDice ()
		{
			var movingDice = new List<Dice> ();
			foreach (Dice dice in diceList) {
				if (dice.isMoving ()) {
					movingDice.Add (dice);
				}
			}
			return movingDice;
		}
		public List<GameObjectMovementQueue> getMovingQueue ()
		{
			var colorList = new List<string> ();
			colorList.Add ("color");
			return movementCollection.getMovingQueues (colorList);
		}
		
		
		/// <summary>
		/// Uses the direction of the first pillar base as the point tested against the planet.
		/// </summary>
		public bool isBlockedByPlanet ()
		{
			return GeoUtils.isBlockedByPlanet (diceStackLocations [0].normalized);
		}
		
		/// <summary>
		/// Lob is a high arc; Flat follows an orbit that stays parallel to the surface.
		/// </summary>
		public enum DiceMovementTrajectory
		{
			Lob,Flat
		}
		
		//one step map changes, several steps gameStateTracker changes, one pet ae step dicemovement.	
		public void rollDiceAnimation (Dictionary<Dice, int> results)
		{
			float speed = 1f; //duratino
			float height = 5f;
			bool soundMade = false;
			// Each die is flagged as at its normal spot and lobbed there with random spin, then
			// turned to its result face; all three steps are queued under "roll" on the die's own
			// collection. Only the first die enumerated also gets the hit sound.
			foreach (var dicePair in results) {
				Dice dice = dicePair.Key;
				dice.dicePosition = Dice.DicePosition.Normal;
				GameObjectLobMovement lobMove = new GameObjectLobMovement (
					dice.getGameObject (), speed, height, dice.normalLocation);
				GameObjectRandomRotationMovement randomRotation = new GameObjectRandomRotationMovement (dice.getGameObject (), lobMove);
				GameObjectCompositeMovement compositeMove = new GameObjectCompositeMovement (dice.getGameObject (), new GameObjectMovement[] { lobMove, randomRotation });	
				
				dice.movementCollection.addMovement ("roll", compositeMove);
				if (!soundMade) {
					AudioMovement sound = new AudioMovement (dice.getGameObject (), "dice-hit-ground");
					dice.movementCollection.addMovement ("roll", sound);
					soundMade = true;
				}
				int number = dicePair.Value;
				Quaternion finalRotation = dice.getQuaternionForNumber (number);
		      
				// The start rotation is captured at the moment this is queued, and the end
				// rotation is the face for the rolled number.
				GameObjectMovement rot = new GameObjectRotationMovement (
					dice.getGameObject (), dice.getGameObject ().transform.rotation, finalRotation, 10f);         
					dice.movementCollection.addMovement ("roll", rot);       
				dice.movementCollection.startMovement ("roll");	
			}
		}
		//called when roll button is clicked
		public  Dictionary<Dice, int> rollDice ()
		{
			// Only assigns numbers; rollDiceAnimation, showDiceNumber and getTotalNumber each take
			// this result.
			Dictionary<Dice, int> results = new Dictionary<Dice, int> ();
			for (int i = 0; i < diceList.Count; i++) {
				Dice dice = diceList [i];
				int randomNumber = UnityEngine.Random.Range (1, 7);
				dice.number = randomNumber; //has to be changed at once, or many moves will be lost
				results [dice] = randomNumber;
			}
			return results;
		}
        //Must be called at once after dice rolled, and BEFORE updateDiceNumberToUI()
		public  static int getTotalNumber (Dictionary<Dice, int> diceNumbers)
		{
			// Sums the rolled values, for example faces 3, 5 and 6 give 14; an empty dictionary
			// gives 0.
			int totalNumber = 0;
			foreach (var dicePair in diceNumbers) {
				totalNumber += dicePair.Value;
			}
			return totalNumber;
		}
        //called after rolling dice
		public void showDiceNumber (Dictionary<Dice, int> diceNumbers)
		{
			// Shows one pop-up per die at its current position, plus a total at the first tile's
			// centre, in the owner's style.
			if (diceNumbers.Count == 0) {
				throw new Exception ("diceNumbers.Count is 0!");
			}
			foreach (var dicePair in diceNumbers) {
				int number = dicePair.Value;
				Dice dice = dicePair.Key;
				DiceNumberEffect numberEffect = DiceNumberEffect.createSingleDiceNumberEffect (number.ToString (), dice.getGameObject ().transform.position, gameStateTracker.getAreaOwner (area));
				guiMovementCollection.addMovement (numberEffect);
			}
			int totalNumber = getTotalNumber (diceNumbers);
			DiceNumberEffect totalEffect = DiceNumberEffect.createTotalDiceNumberEffect (totalNumber.ToString (), area.geoOrderedTiles [0].getCenter (), gameStateTracker.getAreaOwner (area));
			guiMovementCollection.addMovement (totalEffect);
		}
        //called when: normal dice deployed. Attack is victorious. During the game, normal dice deploy.
		public void updateDiceNumberToUI ()
		{
			// Refreshes the status label from the tracker's numbers.
			statusLabelGUI.updateStatus (gameStateTracker, area);
		}
		//for other methods which move and update the order of dice and update in game state tracker together.
		public void redeployOneDice (AreaController friendArea, bool soundEffect)
		{
			// The source must keep at least one die, both areas must share an owner, and the
			// target must be below capacity.
			if (diceList.Count < 2) {
				throw new Exception ("Cannot redepoy! Not enough dice. ");
			}
			if (!gameStateTracker.sameOwner (area, friendArea.area)) {
				throw new Exception ("Cannot redeploy! areas belong to differnet players");
			}
			if (friendArea.diceList.Count == friendArea.area.capacity) {
				throw new Exception ("Cannot redeploy more dice to " + friendArea + ". It already has max number of dice.");
			}
			// The last die moves, so the source's other dice keep their slots.
			Dice lastDice = diceList [diceList.Count - 1];
			friendArea.diceList.Add (lastDice);
			diceList = diceList.GetRange (0, diceList.Count - 1);
			// Both populations are written straight away; the owners stay the same.
			gameStateTracker.setPopulation (area, gameStateTracker.getAreaOwner (area), diceList.Count);		
			gameStateTracker.setPopulation (friendArea.area, gameStateTracker.getAreaOwner (friendArea.area), friendArea.diceList.Count);		
			
			//exchange location of die, since they are in different order. fastest and simplest. 
			int indexOfLastDice = friendArea.diceList.IndexOf (lastDice);
			lastDice.normalLocation = friendArea.diceNormalLocations [indexOfLastDice];
			lastDice.normalLocationDirections = friendArea.diceNormalLocationDirections [indexOfLastDice];
			lastDice.stackLocation = friendArea.diceStackLocations [indexOfLastDice];
			lastDice.stackLocationDirections = friendArea.diceNormalLocationDirections [0];
			
			// Animated from this controller, but the landing effect uses this area's owner colour,
			// which matches the friend's owner here.
			diceFlyToStackLocationLob (lastDice, soundEffect);
			updateDiceNumberToUI ();
			friendArea.updateDiceNumberToUI ();
		}
		
		//validations are made in moveAttackerDiceToDefeatedArea
		private void validateAttackerOccupyDefeatedArea (AreaController defeatedArea)
		{
			// Leftover defender dice are cleared without a vanish effect, and the tracker is given
			// the attacker's owner.
			if (defeatedArea.diceList.Count > 0) {
				Debug.LogError (defeatedArea.area + " shouldn't have any dice left, since it's defeated");
				//remove any remaining dice
				defeatedArea.destroyDice (defeatedArea.diceList.Count, gameStateTracker.getAreaOwner (area), false);
			}
			// At least two dice are needed, because one must stay behind.
			if (diceList.Count < 2) {
				throw new Exception (area + " doesn't have enough dice to occupy " + defeatedArea.area + ", dice.Count=" + diceList.Count);
			}
		}
		
		public void attackerOccupyDefeatedAreaQuick (AreaController defeatedArea)
		{
			validateAttackerOccupyDefeatedArea (defeatedArea);
			//only used to fix consistency of game state
			int numDiceToMove = Math.Min (defeatedArea.area.capacity, diceList.Count - 1);
			// Fresh dice are added to the defeated area (the tracker is updated per die) and the
			// same number are destroyed here quietly, with no flights; both areas are then
			// checked.
			defeatedArea.addDiceToArea (true, numDiceToMove, false, false);
			destroyDice (numDiceToMove, false);
			checkConsistency ();
			defeatedArea.checkConsistency ();
		}
		//used when attacker is victorious
		public void attackerOccupyDefeatedArea (AreaController defeatedArea)
		{ 
			validateAttackerOccupyDefeatedArea (defeatedArea);
			// Same count rule as the quick version, but the actual dice objects move across.
			int numDiceToMove = Math.Min (defeatedArea.area.capacity, diceList.Count - 1); 
			List<Dice> diceToStay = diceList.GetRange (0, diceList.Count - numDiceToMove);
			if (diceToStay.Count < 1) {
				throw new Exception ("Must keep at least 1 die");
			}
			// Moves the tail of this list to the defeated area, in order, so they take its first
			// slots.
			for (int i = diceToStay.Count; i < diceList.Count; i++) {
				defeatedArea.diceList.Add (diceList [i]);
			}
			diceList.Clear ();
			diceList.AddRange (diceToStay);
			if (diceList.Count == 0) {
				throw new Exception ("No dice left for " + area);
			}
			// The tracker is told of the win and of the attacker's owner; the consistency checks
			// below then verify its counts against both lists.
			gameStateTracker.attackerWins (area, defeatedArea.area, gameStateTracker.getAreaOwner (area));
			
			// Moved dice lob into their new slots with sound; the dice that stayed slide flat into
			// their compacted slots without sound.
			defeatedArea.allDiceBackToStackLocations (DiceMovementTrajectory.Lob, true);
			allDiceBackToStackLocations (DiceMovementTrajectory.Flat, false);
			
			updateDiceNumberToUI ();
			defeatedArea.updateDiceNumberToUI ();
			
			checkConsistency ();
			defeatedArea.checkConsistency ();
		}
		
		public void allDiceBackToStackLocations (DiceMovementTrajectory style, bool soundEffect)
		{
			// Reassigns slot i to die i, which compacts the positions after dice have been removed
			// or reordered.
			for (int diceIndex = 0; diceIndex < diceList.Count; diceIndex++) {
				Dice dice = diceList [diceIndex];
				dice.normalLocation = diceNormalLocations [diceIndex];
				dice.normalLocationDirections = diceNormalLocationDirections [diceIndex];
				dice.stackLocation = diceStackLocations [diceIndex];
				dice.stackLocationDirections = diceNormalLocationDirections [0];
				
				if (DiceMovementTrajectory.Lob.Equals (style)) {
					// Only the first die may play the stacking sound, so a group lands with one
					// sound.
					diceFlyToStackLocationLob (dice, diceIndex == 0 && soundEffect);
				} else if (DiceMovementTrajectory.Flat.Equals (style)) {
					diceFlyToStackLocationFlat (dice, diceIndex == 0 && soundEffect);
				} else {
					throw new Exception ("Invalid dice flight style " + style);
				}
			}
		}
		
		// flat move, all move trace is parallel to the geo plane
		public void diceFlyToStackLocationFlat (Dice die, bool soundEffect)
		{
			// Starts after a 1 second delay and orbits from the die's current position to its
			// stack slot. The die is turned to its current face, with optional sound and a landing
			// effect in the owner's colour, all under one name so they start together.
			float speed = 2f;
			float delay = 1f;
			die.dicePosition = Dice.DicePosition.Stack;
			string movementName = "flyToStackFlat";
			GameObjectFreeOrbitMovement move = new GameObjectFreeOrbitMovement (
				die.getGameObject (), die.getGameObject ().transform.position, die.stackLocation, delay,speed);
			die.movementCollection.addMovement (movementName, move);
			
			Quaternion finalRotation = die.getQuaternionForNumber (die.number);
			
			GameObjectMovement rot = new GameObjectRotationMovement (
				die.getGameObject (), die.getGameObject ().transform.rotation, finalRotation, 10f); 
			die.movementCollection.addMovement (movementName, rot);
			
			if (soundEffect) {
				AudioMovement sound = new AudioMovement (die.getGameObject (), "dice-stack");
				die.movementCollection.addMovement (movementName, sound);
			}
			DiceLandingEffect effect = new DiceLandingEffect (die, gameStateTracker.getAreaOwner (area).getColor ());
			effect.isIndependent = true;
			die.movementCollection.addMovement (movementName, effect);
			
			die.movementCollection.startMovement (movementName);	
		}
		//high arc move, dice move with big arc
		public void diceFlyToStackLocationLob (Dice dice, bool soundEffect)
		{
			// Same steps as the flat flight, but along a 1 second arc peaking at height 5.
			float speed = 1f;
			float height = 5f;
			dice.dicePosition = Dice.DicePosition.Stack;
			string movementName = "flyToStackHighArc";
			GameObjectLobMovement move = new GameObjectLobMovement (
				dice.getGameObject (), speed, height, dice.stackLocation);
			dice.movementCollection.addMovement (movementName, move);
			
			Quaternion finalRotation = dice.getQuaternionForNumber (dice.number);
			
			GameObjectMovement rot = new GameObjectRotationMovement (
				dice.getGameObject (), dice.getGameObject ().transform.rotation, finalRotation, 10f); 
			dice.movementCollection.addMovement (movementName, rot);
			
			if (soundEffect) {
				AudioMovement sound = new AudioMovement (dice.getGameObject (), "dice-stack");
				dice.movementCollection.addMovement (movementName, sound);
			}
			DiceLandingEffect effect = new DiceLandingEffect (dice, gameStateTracker.getAreaOwner (area).getColor ());
			effect.isIndependent = true;
			dice.movementCollection.addMovement (movementName, effect);
			
			dice.movementCollection.startMovement (movementName);
		}
		
		public void destroyAsDefender (Player attacker, bool showVanishEffect)
		{
			// Destroys every die and hands the area to the attacker in the tracker; the area must
			// already be locked.
			if (!area.isLocked) {
				throw new Exception (area + " should be locked at this point");
			}
			destroyDice (diceList.Count, attacker, showVanishEffect);
		}
		//bomb trap
		public bool getHasLandmine ()
		{
			// Reports whether a bomb trap is armed (createBombTrap).
			return hasBombTrap;
		}
		//non-geo
		public void attackedByBombTrap ()
		{
			// Fires once: the explosion at slot 0 removes the indicator, disarms the trap and
			// leaves one die. With only one die, nothing is destroyed. A computer-controlled
			// owner's AI is reset afterwards.
			if (!hasBombTrap) {
				throw new Exception ("Can't be attacked by landmine because no landmine is deployed");
			}
			if (diceList.Count < 1) {
				throw new Exception ("No dice to destroy");
			}
			createBombExplosionEffect (diceNormalLocations [0], "BombExplosion", bombTrapIndicator);
			bombTrapIndicator = null;
			hasBombTrap = false;
			createBombExplosionSound ();
            
			destroyDice (diceList.Count - 1);
			if (!gameStateTracker.getAreaOwner (area).isHuman) {
				gameStateTracker.getAreaOwner (area).advancedAI.reset ();
			}
		}
		
		/// <summary>
		/// Plays the named particle effect at pos and destroys the given bomb object; Unity carries
		/// out the destruction after the current update.
		/// </summary>
		private void createBombExplosionEffect (Vector3 pos, string effectName, GameObject bombObj)
		{
			string movementName = effectName;
			ParticleEffectMovement effect = new ParticleEffectMovement (pos, "MineExplosion");
			effect.isIndependent = true;
			movementCollection.addMovement (movementName, effect);
			movementCollection.startMovement (movementName);
			MonoBehaviour.Destroy (bombObj);
		}
		private void createBombExplosionSound ()
		{
			// A single fixed name, so a new explosion sound takes the same entry in the
			// collection.
			string movementName = "BombExplosionSound";
			AudioMovement explosionsound = new AudioMovement (areaObject, "ExplosionSound");
			explosionsound.isIndependent = true;
			movementCollection.addMovement (movementName, explosionsound);
			movementCollection.startMovement (movementName);
		}
		

		
		/// <summary>
		/// Half the attackers survive, rounded down, with a floor of 1: 7 gives 3, and both 1 and 0
		/// give 1.
		/// </summary>
		public static int numSurvivingAttackersIfDefeated (int totalNumAttackers)
		{
			//2->1, 3->1, 4->2, 5->2
			return Math.Max (1, (int)Math.Floor ((float)totalNumAttackers / 2));
		}
		
		
		//used in defender case, since the defender is destroyed
		public void destroyAsAttacker (bool showVanishEffect)
		{
			// For example, 7 attackers lose 4 and keep 3; the tracker is told of the survivors
			// only after the dice are removed, and the check then confirms the counts.
			int attackerNumBeforeLost = diceList.Count;
			//half of the attacking dice will be destroyed
			int attackerNumAfterLose = numSurvivingAttackersIfDefeated (attackerNumBeforeLost);
			destroyDice (attackerNumBeforeLost - attackerNumAfterLose, showVanishEffect);
			
			if (!gameStateTracker.getAreaOwner (area).isHuman) {
				gameStateTracker.getAreaOwner (area).advancedAI.reset ();
			}
			
			gameStateTracker.defenderWins (area, attackerNumAfterLose);
			checkConsistency ();
		}
		
		private void createDestroyEffect (List<Dice> diceToDestroy, bool vanishEffect)
		{
			// Each doomed die gets an effect in the owner's colour; the dice manager is passed
			// along with it.
			for (int i = 0; i < diceToDestroy.Count; i++) {
				Dice dice = diceToDestroy [i];
				string movementName = "destroyDie" + i;
				DiceDestroyEffect effect = new DiceDestroyEffect (dice, gameStateTracker.getAreaOwner (area).getColor (), vanishEffect, diceObjectManager);
				effect.isIndependent = true;
				movementCollection.addMovement (movementName, effect);
				movementCollection.startMovement (movementName);
			}
		}
		
		//used when: giveMapToSinglePlayer, setupMultiPlayer, backupAttackers, redeployOneDice, and increased by reinforcement cards.
		public void addDiceToArea (bool updateGameStateTracker, int count, bool showNumber, bool showAnimation)
		{
			// Requests past capacity are clamped after an error log: with capacity 8, 6 dice and
			// count 5, only 2 are added and the pop-up reads "+2".
			if (count + diceList.Count > area.capacity) {//exceeds capacity
				Debug.LogError ("Cannot add " + count + " dice to area (existing " + diceList.Count + "). Exceeds capacity (" + area.capacity + ")!");
				count = area.capacity - diceList.Count;
			}
			for (int i = 0; i < count; i++) {
				addOneDiceToArea (updateGameStateTracker, showAnimation);
			}
			if (showNumber) {
				Vector3 posToShow = area.geoOrderedTiles [0].getCenter ();
				if (!GeoUtils.isBlockedByPlanet (posToShow)) {
					DiceNumberEffect effect = DiceNumberEffect.createReinforcementDiceEffect ("+" + count, posToShow, gameStateTracker.getAreaOwner (area));
					guiMovementCollection.addMovement (effect);
				}
			}
			// When updateGameStateTracker is false, the caller must already have set the tracker's
			// population, or this check throws.
			checkConsistency ();
		}
		
		
		private Dice createNewDice (int index, Vector3 initLocation)
		{
			// Takes a die from the pool in the owner's colour and binds it to slot index.
			Dice newDice = diceObjectManager.checkoutDice (gameStateTracker.getAreaOwner (area), initLocation);
			newDice.normalLocation = diceNormalLocations [index];
			newDice.normalLocationDirections = diceNormalLocationDirections [index];
			newDice.stackLocation = diceStackLocations [index];
			newDice.stackLocationDirections = diceNormalLocationDirections [0];
			//so that the dice move again
			newDice.dicePosition = Dice.DicePosition.Stack;
			return newDice;
		}
		//used when. adding less than n dice to the area.
		public void addOneDiceToArea (bool updateGameStateTracker, bool showAnimation)
		{
			// The new die takes index equal to the current count, so it fills the next free stack
			// slot.
			if (diceList.Count + 1 > area.capacity) {
				throw new Exception ("Cannot add one more die to area. Exceeds capacity!");
			}
			
			if (!gameStateTracker.hasAreaOwner (area)) {
				throw new Exception ("Nobody owns " + area);
			}
			if (diceList.Count > diceStackLocations.Count) {
				throw new Exception ("dice.Count > diceStackLocations.Count");
			}
			int dieCount = diceList.Count;
			Vector3 toNextLocation = diceStackLocations [dieCount];
			// Starts one die width below its slot, toward the planet centre, so the die appears to
			// rise out of the surface.
			Vector3 fakeInitLocation = toNextLocation - toNextLocation.normalized * Dice.DICE_SIZE.x;
			
			Dice newDice = createNewDice (dieCount, fakeInitLocation);
			if (showAnimation) {
				GameObjectMovement move = new GameObjectPositionMovement (
					newDice.getGameObject (), fakeInitLocation, toNextLocation, DICE_EMERGING_SPEED);
				newDice.movementCollection.addMovement ("showUp", move);
				newDice.movementCollection.startMovement ("showUp");
			} else {
				//becomes visible
				newDice.getGameObject ().transform.position = toNextLocation;
			}
			// Gives the new die a random face from 1 to 6.
			int randomNumber = UnityEngine.Random.Range (1, 7);
			newDice.rotateToNumber (randomNumber);
			diceList.Add (newDice);
			//update game state
			if (updateGameStateTracker) {
				// Callers that set the population in bulk pass false here.
				gameStateTracker.addOneDice (area); 
			}

			updateDiceNumberToUI ();
		}
		
		public void setGameStateTracker (GameStateTracker gameStateTracker)
		{
			// Needed by almost every method here, so set it before dice are added or coloured.
			this.gameStateTracker = gameStateTracker;
		}
		
		private void drawCoordinateSystem (Vector3 location, Vector3[] directions)
		{
			// Debug aid: red for the outward normal, green for the edge direction, blue for their
			// cross product.
			createCylinderAtDirection (location, directions [0], Color.red);
			createCylinderAtDirection (location, directions [1], Color.green);
			createCylinderAtDirection (location, directions [2], Color.blue);
		}
		private void createCylinderAtDirection (Vector3 location, Vector3 direction, Color color)
		{
			// Unity's cylinder primitive is 2 units tall, so this scale gives a rod about 0.1
			// long, centred on location.
			GameObject obj = GameObject.CreatePrimitive (PrimitiveType.Cylinder);
			obj.transform.localScale = new Vector3 (0.002f, 0.05f, 0.002f);
			obj.transform.position = location;
			Quaternion quaternion = new Quaternion ();
			// Turns the cylinder's up axis onto direction.
			quaternion.SetFromToRotation (Vector3.up, direction);
			obj.transform.rotation = quaternion;
			obj.renderer.material.color = color;
		}
	}
}
