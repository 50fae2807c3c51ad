/*
 * Moves the camera around a globe at the origin while keeping it aimed at target. While no
 * scripted move is running and Main's uiType is Game, dragging orbits the camera and pinch or
 * scroll zooms it. Otherwise LateUpdate advances the orbit or zoom set up by the last call to
 * setDesiredPosition, zoomOutToMax or zoomRestore. Those calls clear autoCameraControlCompleted,
 * and the update methods set it again when their movement ends, which hands control back to the
 * player. Positions are clamped away from the poles.
 */
using System;
using UnityEngine;

namespace WarOfDice
{
	
	public class CameraControl : MonoBehaviour
	{
		public static float DEFAULT_CAMEAR_SPEED = 0.05f;
		public static float MIN_CAMEAR_SPEED = 0.15f;
		public static float MAX_CAMEAR_SPEED = 0.5f;

		
		/// <summary>
		/// minDistance and maxDistance bound desiredDistance during manual zoom. desiredDistance is
		/// also the radius that setDesiredPosition and zoomRestore move to.
		/// </summary>
		public float maxDistance = 3.0f;
		public float minDistance = 2.0f;
		public float desiredDistance = 2.5f;
		public int zoomRate = 40;
		public float autoZoomSpeed = 1.0f;
		
		public Transform target;
		public bool autoCameraControlCompleted = true;

		enum ScriptCameraAction{Orbit, Zoom};
		private GameObjectMovementQueue orbitMovementQueue;
		private GameObjectMovement positionMovement;
		private ScriptCameraAction scriptCameraAction;
		private bool needInit = true;

		public void Init(){
		}

		private Vector3 clampCameraPosition(Vector3 pos){
			// prevent from touching the poles
			SphericalCoordinate posSphe = SphericalCoordinate.fromVector3(pos);
			// Theta is kept between 15 and 165 degrees, about 0.262 and 2.880 radians. For
			// example, a theta of 0.1 becomes 0.262 while radius and phi stay the same.
			double northThreshold = 15*Math.PI/180;
			double southThreshold = Math.PI - northThreshold;
			if(posSphe.getTheta() < northThreshold){
				posSphe = new SphericalCoordinate(posSphe.getR(), posSphe.getPhi(), northThreshold);
			}else if(posSphe.getTheta() > southThreshold){
				posSphe = new SphericalCoordinate(posSphe.getR(), posSphe.getPhi(), southThreshold);
			}else{
				// A position already in range is returned as it is, without a round trip through
				// spherical coordinates.
				return pos;
			}
			return posSphe.toVector3();
		}

		private void manualCameraControlUpdate(){
			// orbit camera move around globe
			Vector2 deltaMove = ControlUtils.getDragDelta();
			if(!Vector2.zero.Equals(deltaMove)){
				float speed = GameConfig.getCameraSpeed();
				Vector3 orbitRight = transform.TransformDirection(Vector3.right);
				orbitRight = orbitRight * deltaMove.x * speed;
				Vector3 orbitUp = transform.TransformDirection(Vector3.up);
				orbitUp = orbitUp * deltaMove.y * speed;
				
				// The camera moves opposite to the drag along its own right and up axes, scaled by
				// the configured camera speed.
				Vector3 pos = transform.position - orbitRight - orbitUp;
				pos = clampCameraPosition(pos);
				//			normalize the length to prevent scaling the globe
				pos = pos.normalized * transform.position.magnitude;
				// The position was rescaled to the old magnitude just above, so a drag never
				// changes the distance to the globe; only zoom does.
				transform.position = pos;
				// Passing -Vector3.forward as the up hint keeps the camera's roll consistent after
				// each move.
				transform.LookAt(target, - Vector3.forward);
			}


			// The mini-map cursor is updated on every manual-control frame, even when there was no
			// drag.
			target.gameObject.GetComponent<Main>().updateMiniMapCursor();

			// handles scrolling and pinch
			if(Input.GetAxis("Mouse ScrollWheel") != 0f || Input.touchCount >= 2){
				float pinchSpeed = getPinchSpeed();
				if(pinchSpeed != 0){
					// zoom keeping the same speed
					desiredDistance -= 
						(pinchSpeed * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance));
					// The step above is proportional to desiredDistance itself. At 2.5, with
					// zoomRate 40, pinch speed 0.1 and deltaTime 0.02, the distance drops by 0.2
					// to 2.3; the clamp then holds it between 2 and 3 by default.
					desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
					// The camera keeps its direction and moves to the new distance.
					transform.position = transform.position.normalized * desiredDistance;
				}
			}
		
		}

		/// <summary>
		/// This is how much the distance between two moving touches changed this frame, scaled by
		/// 0.01. Spreading the fingers gives a positive value, which zooms in. Without a pinch, the
		/// mouse wheel's axis is the speed, so scrolling up zooms in too.
		/// </summary>
		private float getPinchSpeed(){
			if(Input.touchCount >= 2){
				if(Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved){
					// v0 is the current separation of the two touches. v1 is their separation one
					// frame earlier, found by subtracting each touch's deltaPosition.
					Vector3 v0 = Input.GetTouch(0).position - Input.GetTouch(1).position;
					Vector3 v1 = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) -
						(Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					float zoomSpeed = (v0.magnitude - v1.magnitude);
					// Fingers moving apart from 100 to 130 pixels give 30 times 0.01, which is
					// 0.3.
					return zoomSpeed * 0.01f;
				}
			}
			// This line is also reached when two touches are present but not both moving; a zero
			// result means no zoom.
			return Input.GetAxis("Mouse ScrollWheel");
		}
		
		private void scriptCameraOrbitUpdate(){
			if(orbitMovementQueue != null && !orbitMovementQueue.hasFinished()){
				orbitMovementQueue.update();
				if(orbitMovementQueue.hasFinished()){
					// Control is handed back only when this update finishes the queue.
					autoCameraControlCompleted = true;
				}
			}
			// The camera is re-aimed every scripted frame so target stays centred while the orbit
			// moves it.
			transform.LookAt(target, - Vector3.forward);
		}
		
		private void scriptCameraZoomUpdate(){
			if(positionMovement != null && !positionMovement.ended){
				positionMovement.update();
				if(positionMovement.ended){
					autoCameraControlCompleted = true;
				}
			}
		}
		
		// camera control should be in LateUpdate
		// see http://docs.unity3d.com/Documentation/ScriptReference/MonoBehaviour.LateUpdate.html
		void LateUpdate ()
		{
			// On the first LateUpdate the camera is aimed at target once, before any other control
			// runs.
			if(needInit){
				transform.LookAt(target, - Vector3.forward);
				needInit = false;
			}
			// first check if automatic control is in the middle of execution
			if(autoCameraControlCompleted && Main.UIType.Game.Equals(target.gameObject.GetComponent<Main>().uiType)){
				// execute manual control
				manualCameraControlUpdate();
			}else{
				// scriptCameraAction defaults to Orbit, so before any scripted call a non-Game UI
				// runs the orbit branch, which only re-aims the camera.
				if(ScriptCameraAction.Orbit == scriptCameraAction){
					scriptCameraOrbitUpdate();
				}else if(ScriptCameraAction.Zoom == scriptCameraAction){
					scriptCameraZoomUpdate();
				}
			}

		}

		public void setDesiredPosition(Vector3 desiredPosition){
			desiredPosition = clampCameraPosition(desiredPosition);
			// camera cannot overlap the globe
			desiredPosition = desiredPosition.normalized * desiredDistance;
			// The orbit takes 2 seconds from the current position to the clamped direction at
			// desiredDistance. A new queue replaces any orbit still in progress.
			float movementTime = 2.0f;
			orbitMovementQueue = new GameObjectMovementQueue("camera");
			GameObjectFreeOrbitMovement freeOrbitMovement = new GameObjectFreeOrbitMovement(gameObject, 
				transform.position, desiredPosition, desiredDistance, movementTime);
			orbitMovementQueue.addMovement(freeOrbitMovement);
			orbitMovementQueue.start();
			// Manual input stays off from the next LateUpdate until the movement reports that it
			// has ended.
			autoCameraControlCompleted = false;
			scriptCameraAction = ScriptCameraAction.Orbit;
		}
		
		public void zoomOutToMax(){
			// Zooms along the current direction to maxDistance at autoZoomSpeed and leaves
			// desiredDistance unchanged, so zoomRestore can return to it.
			positionMovement = new GameObjectPositionMovement(gameObject, transform.position, 
				(transform.position.normalized * maxDistance), autoZoomSpeed);
			positionMovement.startMovement();
			autoCameraControlCompleted = false;
			scriptCameraAction = ScriptCameraAction.Zoom;
		}
		
		public void zoomRestore(){
			positionMovement = new GameObjectPositionMovement(gameObject, transform.position,
				(transform.position.normalized * desiredDistance), autoZoomSpeed);
			positionMovement.startMovement();
			autoCameraControlCompleted = false;
			scriptCameraAction = ScriptCameraAction.Zoom;
		}
		
		// calculating width of the camera view
		public float getViewWidth(float height)
		{
			// The height is multiplied by the camera's aspect ratio; with aspect 1.5, a height of
			// 2 gives 3.
			return camera.aspect * height;
		}
		// calculating height of the camera view at the given depth
		public float getViewHeight(float depth)
		{
			float fieldOfView = camera.fieldOfView;
			// This computes 2 * tan(fov / 2) * depth, with the field of view converted from
			// degrees to radians. A 60 degree field of view at depth 2 gives about 2.31.
			return Mathf.Tan(fieldOfView / 2 / 180 * Mathf.PI) * depth * 2;
		}
		
	}
	
}
