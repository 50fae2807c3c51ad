using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Spins an object randomly for as long as the movement it depends on is running.
	/// </summary>
	public class GameObjectRandomRotationMovement : GameObjectMovement{

		public float xRotationSpeed;
		public float yRotationSpeed;
		public float zRotationSpeed;

		public GameObjectMovement endedDependOn;

		public GameObjectRandomRotationMovement(GameObject gameObject,
			GameObjectMovement endedDependOn) : 
				base(gameObject, "GameObjectRandomRotationMovement"){

			this.endedDependOn = endedDependOn;
		}

		public override void startMovement(){
			base.startMovement();

			//rotate around x, y, z axis of current orientation
			//the larger value, the greater rotation angle
			System.Random rnd = new System.Random();
			// Up to 2000 degrees per second on each axis.
			xRotationSpeed = (float) (rnd.NextDouble() * 2000);
			yRotationSpeed = (float) (rnd.NextDouble() * 2000);
			zRotationSpeed = (float) (rnd.NextDouble() * 2000);
		}

		/**
		 * The actual physical depiction of total distance traveled or 
		 * which side of Area the dice has landed on should not be calculated,
		 * because it can be interpreted lots of different ways.
		 * We should just visualize the dice rolling.
		 */
		public override void update(){
			gameObject.transform.Rotate(
				xRotationSpeed * Time.deltaTime,
				yRotationSpeed * Time.deltaTime,
				zRotationSpeed * Time.deltaTime);
			// Has no end of its own; it ends on the frame its dependency ends.
			ended = endedDependOn.ended;
		}
	}
}
