/*
 * Runs its movements one at a time in insertion order: start starts the head, and each update
 * first moves past a head that has ended, then updates the new head. Nothing runs until start is
 * called, and the queue reports finished once it is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WarOfDice{
	/*
	 * Each queue represents GameObjectMovements that need to complete sequentially
	 */
	public class GameObjectMovementQueue {

		private Queue<GameObjectMovement> movementQueue;

		public string name;

		private bool started;
		public float startTime;

		public GameObjectMovementQueue(string name){
			this.name = name;
			movementQueue = new Queue<GameObjectMovement>();
		}

		public void addMovement(GameObjectMovement movement){
			movementQueue.Enqueue(movement);
		}

		public bool hasFinished(){
			return movementQueue.Count == 0;
		}

		public void start(){
			started = true;
			startTime = Time.time;

			// Skipping a head that has already started avoids resetting its start time if start is
			// called again.
			if(!hasFinished() && !movementQueue.Peek().started){
				movementQueue.Peek().startMovement();
			}
		}

		public bool hasStarted(){
			return started;
		}

		public void update(){
			if(!hasStarted() || hasFinished()){
				return;
			}

			if(movementQueue.Count > 0){
				// Advancing before updating gives the next movement its first update in the same
				// frame the previous one is seen to have ended.
				if(movementQueue.Peek().ended){
					nextMovement();
				}

				if(movementQueue.Count > 0){
					movementQueue.Peek().update();
				}
			}
		}

		public void OnGUI(){
			if(movementQueue.Count > 0){
				movementQueue.Peek().OnGUI();
			}
		}

		public GameObjectMovement getCurrentMovement(){
			return movementQueue.Count > 0 ? movementQueue.Peek() : null;
		}

		/// <summary>
		/// Drops the head, then also discards any following movements that have already started and
		/// ended, and starts the first remaining one if it has not started yet.
		/// </summary>
		public void nextMovement(){
			if(movementQueue.Count == 0){
				return;
			}
			movementQueue.Dequeue();

			while(movementQueue.Count > 0 && 
			(movementQueue.Peek().started && movementQueue.Peek().ended)){
				movementQueue.Dequeue();

				if(movementQueue.Count == 0){
					//all queued movements have completed
					return;
				}
			}

			if(movementQueue.Count > 0 && !movementQueue.Peek().started){
				movementQueue.Peek().startMovement();
			}
		}
	}
}
