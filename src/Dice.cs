/*
 * Wraps one die GameObject with the state needed to orient and animate it: a choice between two
 * sets of reference directions, the face number last requested, and a collection of named movement
 * queues. getQuaternionForNumber turns a number from 1 to 6 into a rotation built from the active
 * direction set, and rotateToNumber applies that rotation to the object. update advances the
 * movement collection only while it still holds queues. The class also works as an equality
 * comparer that treats two Dice as equal when they wrap the same Unity object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace WarOfDice{
	public class Dice : EqualityComparer<Dice>{

		public static Dictionary<Player, GameObject> PLAYER_DICE =
			new Dictionary<Player, GameObject>();

		public static float DICE_SIZE_X_DEFAULT = .05f;
		/// <summary>
		/// Built once from DICE_SIZE_X_DEFAULT during static initialization, so changing the
		/// default later leaves this vector unchanged.
		/// </summary>
		public static Vector3 DICE_SIZE =
			new Vector3(DICE_SIZE_X_DEFAULT, DICE_SIZE_X_DEFAULT, DICE_SIZE_X_DEFAULT);

		private GameObject diceGameObject;

		//used for verification
		public Vector3 normalLocation;
		public Vector3 stackLocation;

		/// <summary>
		/// Each direction array must hold at least three vectors, because getQuaternionForNumber
		/// reads indices 0 to 2 of whichever array dicePosition selects.
		/// </summary>
		public Vector3[] normalLocationDirections;
		public Vector3[] stackLocationDirections;

		public GameObjectMovementCollection movementCollection =
			new GameObjectMovementCollection();

		public enum DicePosition{Normal, Stack}
		public DicePosition dicePosition = DicePosition.Stack;

		public int number = 1;

		public Dice(GameObject diceGameObject){
			this.diceGameObject = diceGameObject;
		}

		/// <summary>
		/// Chooses the direction set from dicePosition, stores number, then builds the rotation
		/// from a forward vector and an up vector taken from that set; for number 2, forward is
		/// directions[0] and up is directions[1]. Any number outside 1 to 6 throws, but only after
		/// number has already been stored.
		/// </summary>
		public Quaternion getQuaternionForNumber(int number){
			Vector3[] directions = null;
			if(DicePosition.Normal.Equals(dicePosition)){
				directions = normalLocationDirections;
			}else if(DicePosition.Stack.Equals(dicePosition)){
				directions = stackLocationDirections;
			}
			else{
				throw new System.Exception("Invalid diePosition " + dicePosition);
			}

			this.number = number;
			if(number == 1){
				return Quaternion.LookRotation(-directions[1], directions[2]);
			}else if(number == 2){
				return Quaternion.LookRotation(directions[0], directions[1]);
			}else if(number == 3){
				return Quaternion.LookRotation(directions[1], directions[2]);
			}else if(number == 4){
				return Quaternion.LookRotation(-directions[0], directions[1]);
			}else if(number == 5){
				return Quaternion.LookRotation(directions[2], directions[0]);
			}else if(number == 6){
				return Quaternion.LookRotation(-directions[1], -directions[0]);
			}

			throw new System.Exception("Invalid die number " + number);
		}

		public void rotateToNumber(int number){
			diceGameObject.transform.rotation = getQuaternionForNumber(number);
		}

		private void drawUpDirection(){
			//localScale goes after rotation and position domain is seprated
			GameObject up = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
			up.transform.localScale = new Vector3(0.002f, 0.05f, 0.002f);
			up.transform.position = diceGameObject.transform.position * 1.05f;
			//align by forward axis
			up.transform.rotation = Quaternion.LookRotation(diceGameObject.transform.up);
		}

		/// <summary>
		/// Equality and hashing both use the wrapped object's instance ID, so they agree: two Dice
		/// around the same GameObject compare equal and hash alike.
		/// </summary>
		public override bool Equals(Dice d1, Dice d2){
			return d1.getGameObject().GetInstanceID() ==
				d2.getGameObject().GetInstanceID();
		}

		public override int GetHashCode(Dice d){
			return d.getGameObject().GetInstanceID();
		}

		public void update(){
			if(isMoving()){
				movementCollection.update();
			}
		}

		public GameObject getGameObject(){
			return diceGameObject;
		}

		public bool isMoving(){
			return movementCollection.isActive();
		}

	}
}
