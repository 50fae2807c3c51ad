using UnityEngine;

namespace WarOfDice{
	/**
	 * Abstract class representing movement of game object.
	 * Each GameObjectMovement which is added to GameObjectMovementQueue
	 * is executed in a FIFO manner.
	 * 
	 * Each movement should be continuously executable in a way that
	 * it is agnostic to other movements in a same GameObjectMovementQueue.
	 * i.e. movement length cannot be inferred from start and end positions,
	 * because end position depends on previous movement.
	 */
	public abstract class GameObjectMovement{
		/// <summary>
		/// Null for movements that drive no single object, such as fuses and particle effects.
		/// </summary>
		public GameObject gameObject;

		public bool started;
		public bool ended;
		public float startTime;
		/// <summary>
		/// An independent movement is taken out of its queue and run in parallel by
		/// GameObjectMovementCollection.
		/// </summary>
		public bool isIndependent;
		private string name;

		/// <summary>
		/// Only subclasses that call base.update() use this timeout.
		/// </summary>
		public float timeout = 2f;

		public GameObjectMovement(GameObject gameObject, string name) {
			this.gameObject = gameObject;
			this.name = name;
		}

		public virtual void startMovement(){
			started = true;
			// Resets ended, so calling this again restarts the movement from the current time.
			ended = false;
			startTime = Time.time;
		}

		public virtual void update(){
			if(Time.time - startTime > timeout){
				Debug.Log(name + " timed out, set ended = true");
				ended = true;
			}
		}

		public virtual void OnGUI(){

		}
	}
}
