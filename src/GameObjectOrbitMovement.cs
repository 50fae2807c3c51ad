/*
 * Moves an object along the straight chord from start to end, pushing each point out to a radius
 * blended between the start and end distances from origin. Progress is distance along the chord
 * divided by its length, and the object snaps to end once progress reaches
 * journeyCompleteThreshold.
 */
using UnityEngine;

namespace WarOfDice{
	/**
	 * Orbit is an arc between start and end where radius gradually changes
	 * from start to end.
	 */
	public class GameObjectOrbitMovement : GameObjectMovement{
		
		private Vector3 start;
		private Vector3 end;
		private Vector3 origin;
		private float speed;
		private float journeyLength;
		
		private float startRadius;
		private float endRadius;

		public float journeyCompleteThreshold = 1.0f;
		
		public GameObjectOrbitMovement(GameObject gameObject,
	                               Vector3 start, Vector3 end, Vector3 origin, float speed)
				: base(gameObject, "GameObjectOrbitMovement"){
				
			this.start = start;
			this.end = end;
			this.origin = origin;
			this.speed = speed;
			journeyLength = Vector3.Distance(start, end);
			
			this.startRadius = Vector3.Distance(start, origin);
			this.endRadius = Vector3.Distance(end, origin);
		}
		
		public override void startMovement(){
			base.startMovement();
			
			// Equal points give a zero journey length, so ending here keeps update from dividing
			// by it.
			if(start.Equals(end)){
				this.ended = true;
			}
		}
		
		public override void update(){
			if(ended){
				return;
			}
				
			float distCovered = (Time.time - startTime) * speed;
			float fractionOfJourney = distCovered / journeyLength;
			if(fractionOfJourney >= journeyCompleteThreshold){
				gameObject.transform.position = end;
				ended = true;
				return;
			}
			
			
			Vector3 chordPoint = Vector3.Lerp(start,
				   end,
				   fractionOfJourney);
			
			// With startRadius 1 and endRadius 1.2, the point halfway through sits at radius 1.1
			// along the normalized chord direction.
			float radius = (1 - fractionOfJourney) * startRadius +
				fractionOfJourney * endRadius;
			
			gameObject.transform.position = chordPoint.normalized * radius;
		}
	}
}
