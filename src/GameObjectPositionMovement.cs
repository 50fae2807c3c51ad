/*
 * Moves an object in a straight line from start to end at constant speed, snapping to end once the
 * distance covered reaches the full length.
 */
using UnityEngine;

namespace WarOfDice{
	/**
	 * Move from start to end location with given speed.
	 */
	public class GameObjectPositionMovement : GameObjectMovement{
		
		private Vector3 start;
		private Vector3 end;
		private float speed;
		private float journeyLength;

		public GameObjectPositionMovement(GameObject gameObject,
		                               Vector3 start, Vector3 end, float speed)
				: base(gameObject, "GameObjectPositionMovement"){
				
			this.start = start;
			this.end = end;
			this.speed = speed;
			journeyLength = Vector3.Distance(start, end);
		}
		
		public override void startMovement(){
			base.startMovement();
			
			// A zero journeyLength would make the fraction infinite or undefined, so equal points
			// end immediately.
			if(start.Equals(end)){
				this.ended = true;
			}
		}
		
		public override void update(){
			if(ended){
				return;
			}

			float distCovered = (Time.time - startTime) * speed;
			// At speed 2 over a length of 4 the move takes 2 seconds; after 1 second the object
			// sits at the midpoint.
			float fractionOfJourney = distCovered / journeyLength;
			if(fractionOfJourney >= 1.0f){
				gameObject.transform.position = end;
				ended = true;
				return;
			}

			gameObject.transform.position = Vector3.Lerp(
						start,
						end,
						fractionOfJourney);
		}
	}
}
