/*
 * Turns an object from the rotation it has when the movement starts to finalRotation, with
 * rotationSpeed giving the fraction of the turn completed per second.
 */
using UnityEngine;

namespace WarOfDice{
	public class GameObjectRotationMovement : GameObjectMovement{
		public Quaternion initialRotation;
		public Quaternion finalRotation;
		public float rotationSpeed;

		public GameObjectRotationMovement(GameObject gameObject,
			Quaternion initialRotation, Quaternion finalRotation,
			float rotationSpeed) : base(gameObject, "GameObjectRotationMovement"){

			this.finalRotation = finalRotation;
			this.rotationSpeed = rotationSpeed;
		}

		/// <summary>
		/// initialRotation is taken from the object at start time, so the turn begins from wherever
		/// earlier movements left it.
		/// </summary>
		public override void startMovement(){
			base.startMovement();
			initialRotation = gameObject.transform.rotation;
		}

		public override void update(){
			if(ended){
				return;
			}

			float timeElapsed = Time.time - startTime;
			// rotationSpeed 2 finishes in 0.5 seconds, at which point the rotation is set exactly
			// to finalRotation.
			float timeFraction = timeElapsed * rotationSpeed;

			if(timeFraction >= 1.0f){
				ended = true;
				this.gameObject.transform.rotation = finalRotation;
				return;
			}

			gameObject.transform.rotation = Quaternion.Lerp(
				initialRotation, finalRotation, timeFraction);
		}
	}
}
