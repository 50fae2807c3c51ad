using UnityEngine;

namespace WarOfDice{
	public class ControlUtils{
		// A tenth of the pointer travel in pixels: a 500 px swipe turns a how-to-play page, and a
		// 100 px drag turns the globe by about 30 degrees at the lowest camera speed.
		private static float DRAG_SCALE = 0.1f;
		private static float lastFrameTime = -1;
		private static Vector2 lastDelta;
		private static Vector2 lastPointer;
		private static bool lastHeld;

		/// <summary>
		/// The pointer drag of this frame, y up, or zero when not dragging. Computed once a frame,
		/// because GUI code asks several times a frame.
		/// </summary>
		public static Vector2 getDragDelta(){
			if (Time.time == lastFrameTime){
				return lastDelta;
			}
			lastFrameTime = Time.time;
			lastDelta = Vector2.zero;
			if (Input.touchCount == 1){
				lastDelta = new Vector2(Input.GetTouch(0).deltaPosition.x * DRAG_SCALE, Input.GetTouch(0).deltaPosition.y * DRAG_SCALE);
			}else if (Input.GetMouseButton(0)){
				Vector2 pointer = (Vector2)Input.mousePosition;
				if (lastHeld){
					lastDelta = new Vector2((pointer.x - lastPointer.x) * DRAG_SCALE, (pointer.y - lastPointer.y) * DRAG_SCALE);
				}
				lastPointer = pointer;
			}
			lastHeld = Input.GetMouseButton(0);
			return lastDelta;
		}
	}
}
