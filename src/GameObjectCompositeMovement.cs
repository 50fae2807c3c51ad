/*
 * Runs several movements side by side on one object, starting them together and ending only when
 * every nested movement has ended. createMoveWithRandomRotation pairs a straight position move
 * with a random spin whose end is tied to that move, so the object tumbles while travelling and
 * stops spinning when it arrives.
 */
using UnityEngine;

namespace WarOfDice{
	/**
	 * Movement represented by a collection of other movements.
	 * Movement duration depends on the duration of nested movements.
	 * It will be finished when all nested movements end.
	 */
	public class GameObjectCompositeMovement : GameObjectMovement{

		public GameObjectMovement[] movements;

		public GameObjectCompositeMovement(GameObject gameObject, params GameObjectMovement[] movements)
			: base(gameObject, "GameObjectCompositeMovement"){

			this.movements = movements;
		}

		/// <summary>
		/// With no nested movements, started stays false and update does nothing, so the composite
		/// never ends by itself.
		/// </summary>
		public override void startMovement(){
			if(movements == null || movements.Length == 0){
				this.started = false;
			
			}else{
				foreach(GameObjectMovement movement in movements){
					movement.startMovement();
				}
				this.started = true;
			}
		}

		public override void update(){
			// Assumes ended is true, then resets it to false for any nested movement still
			// running, so the first update after all have ended leaves it true. Nested movements
			// that have already ended are no longer updated.
			if(!ended && movements != null && movements.Length > 0){
				ended = true;
				foreach(GameObjectMovement movement in movements){
					if(!movement.ended){
						movement.update();
						ended = false;
					}
				}
			}
		}

		/**
		 * Composite of GameObjectRandomRotationMovement and GameObjectPositionMovement.
		 */
		public static GameObjectMovement createMoveWithRandomRotation(GameObject gameObject,
		                                                              Vector3 start, Vector3 end,
		                                                              float speed){
		                                                              
		 	GameObjectMovement movement = new GameObjectPositionMovement(gameObject, start, end, speed);
		 	GameObjectMovement rotationMovement =  new GameObjectRandomRotationMovement(gameObject, movement);
			
			return new GameObjectCompositeMovement(gameObject, new GameObjectMovement[]{movement, rotationMovement});
		}

		
	}
}
