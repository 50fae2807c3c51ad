/*
 * Slides two GUIState areas at once. The outgoing state moves off screen while the incoming one
 * moves from off screen to its resting left/top, both by the same distance per frame, taken from
 * elapsed time times a speed in pixels per second. The constructor snaps the old state to its
 * resting x and places the new one just outside the side it enters from. update moves both, sets
 * ended once neither moved, and copies that flag into both states.
 */
using System;
using UnityEngine;

namespace WarOfDice
{
	public class GUIStateTransitionAnimation
	{
		public GUIState oldState;
		public GUIMoveDirection oldStateMoveDirection;
		public GUIState newState;
		public GUIMoveDirection newStateMoveDirection;
		private float movementSpeed;
		public bool ended = false;
		private float lastUpdateTime;

		public GUIStateTransitionAnimation(GUIState oldState, GUIMoveDirection oldStateMoveDirection, GUIState newState, GUIMoveDirection newStateMoveDirection, float movementSpeed)
		{
			this.oldState = oldState;
			this.oldStateMoveDirection = oldStateMoveDirection;
			this.oldState.currentX = this.oldState.left;
			this.newState = newState;
			this.newStateMoveDirection = newStateMoveDirection;
			// The incoming state accepts only Left, Right or Down. Left starts it at the right
			// screen edge, Right starts it one width left of the screen, and Down starts it one
			// height above it.
			if (newStateMoveDirection == GUIMoveDirection.Left)
			{
				this.newState.currentX = GUIConfig.ORIGINAL_WIDTH;				
			}
			else if (newStateMoveDirection == GUIMoveDirection.Right)
			{
				this.newState.currentX = -this.newState.width;
			}
			else if (newStateMoveDirection == GUIMoveDirection.Down)
			{
				this.newState.currentY = - this.newState.height;
			}
			else
			{
				throw new Exception("Invalid newStateMoveDirection" + newStateMoveDirection);
			}
			
			this.movementSpeed = movementSpeed;
			this.ended = false;
			this.lastUpdateTime = Time.time;
		}
		
		public enum GUIMoveDirection
		{
			/// <summary>
			/// The old state supports Left, Right and Up, and the new state supports Left, Right
			/// and Down. Any other direction throws, from the constructor or from update.
			/// </summary>
			Right, Left, Up, Down
		}
		
		public void update()
		{
			float movementDelta = getMovementDelta();
			bool oldStateStatus;
			if (oldStateMoveDirection == GUIMoveDirection.Left)
			{
				oldStateStatus = moveOldStateLeft(movementDelta);
			}
			else if (oldStateMoveDirection == GUIMoveDirection.Right)
			{
				oldStateStatus = moveOldStateRight(movementDelta);
			}
			else if (oldStateMoveDirection == GUIMoveDirection.Up)
			{
				oldStateStatus = moveOldStateUp(movementDelta);
			}
			else
			{
				throw new Exception("Invalid oldStateMoveDirection" + oldStateMoveDirection);
			}
			
			bool newStateStatus;
			if (newStateMoveDirection == GUIMoveDirection.Left)
			{
				newStateStatus = moveNewStateLeft(movementDelta);
			}
			else if (newStateMoveDirection == GUIMoveDirection.Right)
			{
				newStateStatus = moveNewStateRight(movementDelta);
			}
			else if (newStateMoveDirection == GUIMoveDirection.Down)
			{
				newStateStatus = moveNewStateDown(movementDelta);
			}			
			else
			{
				throw new Exception("Invalid newStateMoveDirection" + newStateMoveDirection);
			}
			
			// Each mover returns true while still moving and false once clamped to its end
			// position, so ended turns true only on the frame both have arrived.
			ended = !oldStateStatus && !newStateStatus;
			
			this.oldState.setAnimationFinished(this.ended);
			this.newState.setAnimationFinished(this.ended);
		}
		
		private float getMovementDelta()
		{
			// A second call within the same frame returns zero, so calling update twice in one
			// frame does not double the step.
			if (Time.time == lastUpdateTime)
			{
				return 0;
			}
			// For example, 0.02 s since the last update at speed 1500 gives a 30-pixel step.
			float movementDelta = (Time.time - lastUpdateTime) * movementSpeed;
			lastUpdateTime = Time.time;
			return movementDelta;
		}
		
		private bool moveOldStateLeft(float movementDelta)
		{
			bool oldStateStatus;
			// Finished once the right edge would reach x = 0. The state is then parked fully off
			// screen at -width.
			if (oldState.currentX + oldState.width - movementDelta <= 0)
			{
				oldState.currentX = -oldState.width;
				oldStateStatus = false;
			}
			else
			{
				oldState.currentX -= (int) movementDelta;
				oldStateStatus = true;
			}
			return oldStateStatus;
		}
		
		private bool moveOldStateUp(float movementDelta)
		{
			bool oldStateStatus;
			if (oldState.currentY + oldState.height - movementDelta <= 0)
			{
				oldState.currentY = -oldState.height;
				oldStateStatus = false;
			}
			else
			{
				oldState.currentY -= (int) movementDelta;
				oldStateStatus = true;
			}
			return oldStateStatus;
		}
		
		
		private bool moveOldStateRight(float movementDelta)
		{
			bool oldStateStatus;
			if (oldState.currentX + movementDelta - GUIConfig.ORIGINAL_WIDTH >= 0)
			{
				oldState.currentX = GUIConfig.ORIGINAL_WIDTH;
				oldStateStatus = false;
			}
			else
			{
				oldState.currentX += (int)movementDelta;
				oldStateStatus = true;
			}
			return oldStateStatus;
		}
		
		private bool moveNewStateLeft(float movementDelta)
		{
			bool newStateStatus;
			// Stops when the next step would reach or pass the resting left, then snaps exactly to
			// it so no overshoot remains.
			if (newState.currentX - newState.left - movementDelta <= 0)
			{
				newState.currentX = newState.left;
				newStateStatus = false;
			}
			else
			{				
				newState.currentX -= (int)movementDelta;
				newStateStatus = true;
			}
			return newStateStatus;
		}
		
		private bool moveNewStateRight(float movementDelta)
		{
			bool newStateStatus;
			if (newState.currentX + movementDelta - newState.left >= 0)
			{
				newState.currentX = newState.left;
				newStateStatus = false;
			}
			else
			{				
				newState.currentX += (int)movementDelta;
				newStateStatus = true;
			}
			return newStateStatus;
		}
		
		private bool moveNewStateDown(float movementDelta)
		{
			bool newStateStatus;
			if (newState.currentY + movementDelta - newState.top >= 0)
			{
				newState.currentY = newState.top;
				newStateStatus = false;
			}
			else
			{				
				newState.currentY += (int)movementDelta;
				newStateStatus = true;
			}
			return newStateStatus;
		}
	}
}
