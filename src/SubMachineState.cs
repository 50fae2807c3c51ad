/*
 * Game state that owns a nested state machine and returns WAIT until it may finish; outside the
 * tutorial, human turns don't block and instead finish after a delay.
 */
using UnityEngine;

namespace WarOfDice {
	public abstract class SubMachineState : GameState {

		public StateMachine subMachine;

		public bool isBlocking;

		/// <summary>
		/// Seconds counted from startTime; at zero, a non-blocking state returns DONE on its first
		/// tick.
		/// </summary>
		public float delay = 0f;

		public int subMachineIdx;

		public SubMachineState (string id, StateContext context) : base (id, context) {

		}

		public StateMachine createSubMachine() {
			subMachine = getStateMachine();
			if ( context.currentPlayer.isHuman && !TutorialController.IS_TUTORIAL) {
				isBlocking = false;
			} else {
				isBlocking = true;
			}
			return subMachine;

		}

		protected abstract StateMachine getStateMachine ();

		public override string proceed() {
			
			if (isNewState()) {
				startTime = Time.time;
			}

			if ( !isBlocking ) {
				// non blocking
				if ( ( Time.time - startTime ) < delay ) {
					return WAIT;
				}
				return DONE;
			}

			// Blocking mode relies on createSubMachine having set subMachine first.
			if ( subMachine.isRunning() ) {
				return WAIT;
			}

			return DONE;
		}
	}
}
