using UnityEngine;

namespace WarOfDice{
	/**
	 * Abstract projectile lob movement where the acceleration is applied vertically 
	 * by a single magnitude.
	 * Due to each attacked area being on a surface of a sphere, user provides this 
	 * magnitude along with whether to make the lob more sinusoidal or conical shape.
	 * 
	 * We compute the duration as the sum of original thrust time untill it reaches the 
	 * highest point, and half the time to travel from middle to end.
	 * The time for middle to end is calculated based on the deal velocity calculation.
	 */
	public class GameObjectLobMovement : GameObjectMovement{
		/// <summary>
		/// Points outward from the sphere centre through the start position, so "vertical" means
		/// radial.
		/// </summary>
		private Vector3 verticalVelocity;
		private Vector3 verticalAcceleration;

		private Vector3 startPosition;
		private Vector3 endPosition;

		private float totalTravelTime;

		public GameObjectLobMovement(GameObject gameObject,
					 float verticalVelocityMagnitude,
					 float verticalAccelerationMagnitude,
					 Vector3 endPosition)
				: base(gameObject, "GameObjectLobMovement"){

			// Start is read at construction time, not when the movement starts, so build it after
			// earlier moves have run.
			this.startPosition = gameObject.transform.position;
			this.endPosition = endPosition;

			verticalVelocity = startPosition.normalized * verticalVelocityMagnitude;
			verticalAcceleration = verticalVelocity.normalized * verticalAccelerationMagnitude;

			// Time to reach the apex, v/a, e.g. 2 / 4 = 0.5 s.
			float firstHalfTravelTime = verticalVelocityMagnitude / verticalAccelerationMagnitude;
			// Fall time from the apex, sqrt(drop / (a/2)), where drop is the start-to-end radius
			// difference plus the apex height v²/(2a). Abs keeps the root real when the drop comes
			// out negative.
			float secondHalfTravelTime = Mathf.Sqrt(
				Mathf.Abs(
				(startPosition.magnitude - endPosition.magnitude +
					 verticalVelocityMagnitude * verticalVelocityMagnitude / (2 * verticalAccelerationMagnitude)) /
				(0.5f * verticalAccelerationMagnitude)));

			totalTravelTime = firstHalfTravelTime + secondHalfTravelTime;
			// A zero acceleration magnitude yields NaN or infinity here; NaN is reported as an
			// exception.
			if(float.IsNaN(totalTravelTime)){
				throw new System.Exception("firstHalfTravelTime: " + firstHalfTravelTime +
					", secondHalfTravelTime:" + secondHalfTravelTime);
			}
		}

		public override void update(){
			if(ended){
				return;
			}

			float timeElapsed = Time.time - startTime;

			//to avoid marginal differerece between end position and assigned position
			if(timeElapsed >= totalTravelTime){
				gameObject.transform.position = endPosition;
				ended = true;
				return;
			}

			Vector3 deltaS = verticalVelocity * timeElapsed -
				0.5f * verticalAcceleration * timeElapsed * timeElapsed;

			// The sideways part moves the start, scaled to the start radius, linearly toward the
			// end direction over the whole flight.
			Vector3 horizontalMovement =
				endPosition.normalized * startPosition.magnitude;
			horizontalMovement = horizontalMovement - startPosition;
			horizontalMovement = horizontalMovement / totalTravelTime;
			horizontalMovement = horizontalMovement * timeElapsed;

			Vector3 currentLocation = startPosition + deltaS + horizontalMovement;
			if(float.IsNaN(currentLocation.x)){
				Debug.Log("totalTravelTime:" +  totalTravelTime + ", deltaS:" + deltaS + 
					", horizontalMovement:" + horizontalMovement + 
					", currentLocation:" + currentLocation);
			}

			gameObject.transform.position = currentLocation;
		}
	}


}
