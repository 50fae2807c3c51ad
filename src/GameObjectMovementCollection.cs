/*
 * Holds the movements of one object as named queues, each running its movements in order, plus a
 * list of independent movements that run alongside them. Callers add movements to a queue by name
 * and then start it. Each update drops queues that have emptied, moves any independent movement
 * found at the head of a queue into the side list, and advances the rest. The collection counts as
 * active while any queue remains, and isActive and getMovingQueues can also ignore queues whose
 * names contain given substrings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WarOfDice{
	public class GameObjectMovementCollection{

		//movement queues for which all fused movements happen one after another
		private Dictionary<string, GameObjectMovementQueue> movementQueues;
		//independent movements that can occur anytime during animation
		private List<GameObjectMovement> independentMovements;

		public GameObjectMovementCollection(){
			movementQueues = new Dictionary<string, GameObjectMovementQueue>();
			independentMovements = new List<GameObjectMovement>();
		}

		/// <summary>
		/// Adding under an unknown name creates the queue unstarted; it runs only after
		/// startMovement is called with that name.
		/// </summary>
		public void addMovement(string queueName, GameObjectMovement movement){
			if(!movementQueues.ContainsKey(queueName)){
				movementQueues[queueName] = new GameObjectMovementQueue(queueName);
			}
			movementQueues[queueName].addMovement(movement);
		}

		/// <summary>
		/// Uses the dictionary indexer, so starting a name that was never added throws
		/// KeyNotFoundException; getQueue behaves the same way.
		/// </summary>
		public void startMovement(string queueName){
			movementQueues[queueName].start();
		}

		public void update(){
			// Finished queues are collected and removed after the loop, because removing from a
			// Dictionary while enumerating it throws.
			List<string> toRemove = new List<string>();

			foreach(KeyValuePair<string, GameObjectMovementQueue> kv in movementQueues){
				GameObjectMovementQueue queue = kv.Value;
				if(queue.hasFinished()){
					toRemove.Add(kv.Key);

				}else{
					GameObjectMovement currentMovement = queue.getCurrentMovement();
					// This hand-off happens whether or not the queue has been started, and
					// nextMovement then starts the queue's following movement, so an independent
					// head never holds up its queue.
					if(currentMovement != null && currentMovement.isIndependent){
						independentMovements.Add(currentMovement);
						queue.nextMovement();
					}

					queue.update();
				}
			}

			foreach(string key in toRemove){
				movementQueues.Remove(key);
			}

			List<GameObjectMovement> removeIndependents =
				new List<GameObjectMovement>();

			foreach(GameObjectMovement movement in independentMovements){
				if(movement.ended){
					removeIndependents.Add(movement);
				
				}else{
					// Independent movements are started on their first update here and dropped
					// once ended; their removal is also deferred until after the loop.
					if(!movement.started){
						movement.startMovement();
					}
					movement.update();
				}
			}

			foreach(GameObjectMovement movement in removeIndependents){
				independentMovements.Remove(movement);
			}
		}

		public void OnGUI(){
			foreach(KeyValuePair<string, GameObjectMovementQueue> kv in movementQueues){
				kv.Value.OnGUI();
			}
		}

		/// <summary>
		/// A queue counts only if its name contains none of the exception substrings: with queues
		/// attack1 and glow and exceptions [glow], attack1 makes the result true. An empty
		/// exception list makes every queue count.
		/// </summary>
		public bool isActive(List<string> exceptions){
			foreach(KeyValuePair<string, GameObjectMovementQueue> kv in movementQueues){
				bool contained = false;
				foreach(string exception in exceptions){
					if(kv.Key.Contains(exception)){
						contained = true;
						break;
					}
				}

				if(!contained){
					return true;
				}
			}
			return false;
		}

		public List<GameObjectMovementQueue> getMovingQueues(List<string> exceptions){
			List<GameObjectMovementQueue> queues = new List<GameObjectMovementQueue>();

			foreach(KeyValuePair<string, GameObjectMovementQueue> kv in movementQueues){
				bool contained = false;
				foreach(string exception in exceptions){
					if(kv.Key.Contains(exception)){
						contained = true;
						break;
					}
				}

				if(!contained){
					queues.Add(kv.Value);
				}
			}

			return queues;
		}

		/// <summary>
		/// Counts queues only, so independent movements still running do not keep the collection
		/// active.
		/// </summary>
		public bool isActive(){
			return movementQueues.Count > 0;
		}

		public string getQueueNames(){
			List<string> names = new List<string>(movementQueues.Keys);
			return string.Join(",", names.ToArray());
		}

		public GameObjectMovementQueue getQueue(string queueName){
			return movementQueues[queueName];
		}

		public void stopMovement(string queueName){
			if(movementQueues.ContainsKey(queueName)){
				movementQueues.Remove(queueName);
			}
		}

		/// <summary>
		/// Only the queues are emptied; the independent list is left as it is.
		/// </summary>
		public void clear(){
			movementQueues.Clear();
		}
	}
}
