/*
 * Accumulates drag deltas from ControlUtils into a scroll position: updateY adds the vertical
 * delta and updateX subtracts the horizontal one.
 */
using UnityEngine;

namespace WarOfDice
{
	internal class ScrollPositionTracker{
		
		public Vector2 scrollPosition = new Vector2 (0, 0);
		
		public void updateY () {
			Vector2 delta = ControlUtils.getDragDelta();
			scrollPosition.y += delta.y;
		}
		
		public void updateX () {
			Vector2 delta = ControlUtils.getDragDelta();
			scrollPosition.x -= delta.x;
		}
	}

}
