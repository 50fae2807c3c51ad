/*
 * Moves an object over a sphere of the given radius by interpolating the spherical angles of start
 * and end. Progress is the angle covered so far measured against the central angle between the two
 * points. Once progress reaches journeyCompleteThreshold, the object snaps to end.
 */
using UnityEngine;

namespace WarOfDice{
	/**
	 * Moves a Dice object along the surface of a sphere
	 * with the given radius, from start to end.
	 */
	public class GameObjectFreeOrbitMovement : GameObjectMovement{
		
		private Vector3 start;
		private Vector3 end;
		private SphericalCoordinate startSC;
		private SphericalCoordinate endSC;
		private float radius;
		private float speed;
		private float centralAngle;
		
		public float journeyCompleteThreshold = 0.99f;
		
		public GameObjectFreeOrbitMovement(GameObject gameObject,
		                               Vector3 start, Vector3 end, float radius, float speed)
				: base(gameObject, "GameObjectFreeOrbitMovement"){
				
			this.start = start;
			this.end = end;
			this.radius = radius;
			this.speed = speed;
			startSC = SphericalCoordinate.fromVector3(start);
			endSC = SphericalCoordinate.fromVector3(end);

			// A negative angle is rejected. A zero angle, when start equals end, is handled by
			// startMovement ending the movement at once, so update never divides by it.
			centralAngle = GeoUtils.calculateCentralAngle(start, end);
			if(centralAngle < 0f){
				throw new System.Exception("Unexpected centralAngle " + centralAngle);
			}
		}
		
		public override void startMovement(){
			base.startMovement();
			
			if(start.Equals(end)){
				this.ended = true;
			}
		}

		public override void update(){
			if(ended){
				return;
			}

			float timeElapsed = Time.time - startTime;
			float angleCovered = speed * timeElapsed;
			float percentComplete  = angleCovered / centralAngle;
			
			// Snapping at 0.99 of the arc places the object exactly at end instead of leaving it
			// on the last interpolated point.
			if(percentComplete >= journeyCompleteThreshold){
				this.gameObject.transform.position = end;
				this.ended = true;
				return;
			}
				
			// DeltaAngle takes the shorter signed difference, so a phi of 350 degrees heading to
			// 10 moves +20 degrees across the wrap rather than -340. Each delta is scaled by
			// progress and converted to radians before being added.
			float phiDelta = Mathf.DeltaAngle(startSC.getPhiDegree(), endSC.getPhiDegree());
			
			SphericalCoordinate currentSC = startSC.addPhi(
				phiDelta * Mathf.Deg2Rad * percentComplete);
				
			float thetaDelta = Mathf.DeltaAngle(startSC.getThetaDegree(), endSC.getThetaDegree());
			
			currentSC = currentSC.addTheta(
				thetaDelta * Mathf.Deg2Rad * percentComplete);
			
			Vector3 newLocation = currentSC.toVector3();
			
			// Normalizing and rescaling keeps the point on the requested radius, whatever
			// magnitude the angle interpolation produces.
			this.gameObject.transform.position = newLocation.normalized * radius;
		}

	}
}
