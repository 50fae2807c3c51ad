/*
 * Acts as a queue entry with no object of its own: once more than timeDelay seconds have passed
 * since the first queue started, it starts the second queue and ends.
 */
using UnityEngine;

namespace WarOfDice{
	public class MovementDelayedFuse : GameObjectMovement{
		private GameObjectMovementQueue first;
		private GameObjectMovementQueue second;
		private float timeDelay;

		public MovementDelayedFuse(GameObjectMovementQueue first,
					 GameObjectMovementQueue second,
					 float timeDelay) : base(null, "MovementDelayedFuse"){
			this.first = first;
			this.second = second;
			this.timeDelay = timeDelay;
		}

		public override void startMovement(){
			base.startMovement();
		}

		public override void update(){
			if((Time.time - first.startTime) > timeDelay){
				// The hasStarted check keeps a queue that is already running from being restarted.
				if(!second.hasStarted()){
					second.start();
				}
				ended = true;
			}
		}
	}
}
