/*
 * Drives game states through a table of (state, result) to next-state transitions. Each update
 * takes the last event in the context history to pick the current state, running post- and
 * pre-state actions when the state changes. It then updates any pooled sub-machines and runs the
 * state, or its timeout action, and records the result as a new event. The machine keeps running
 * until the recorded state is finalState and the sub-machine pool is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WarOfDice{
	public class StateMachine{
		/// <summary>
		/// Maps a state and a result string to the next state. A later addTransition with the same
		/// pair replaces the earlier target.
		/// </summary>
		Dictionary<GameState, Dictionary<string, GameState>> transitions;
		protected GameState initState;
		protected GameState finalState;
		
		public StateContext context;
		/// <summary>
		/// Only ever increases, so each sub-machine gets a pool key no earlier one used.
		/// </summary>
		int subMachineIdx;
		
		float startTime;
		
		public StateMachine(StateContext context, GameState initState, GameState finalState){
			transitions = new Dictionary<GameState, Dictionary<string, GameState>>();
			this.initState = initState;
			this.finalState = finalState;
			this.context = context;
			this.startTime = Time.time;
		}
		
		public void addTransition(GameState fromState, string result, GameState toState){
			if (!transitions.ContainsKey(fromState)){
				transitions[fromState] = new Dictionary<string, GameState>();
			}
			transitions[fromState][result] = toState;
		}
		
		void prepareNewState(GameState state){
			state.preStateAction();
			state.startTime = Time.time;
		}
		
		public void update(){
			GameState currentState = null;
			// With an empty history the machine starts at initState and runs its pre-state action.
			if (context.history.getLastEvent() == null){
				currentState = initState;
				prepareNewState(currentState);
			}else{
				GameState lastState = context.history.getLastEvent().getState();
				string lastResult = context.history.getLastEvent().getResult();
				if (!transitions.ContainsKey(lastState)){
					throw new Exception(lastState + " is not in the transition map");
				}
				
				// Every result a state can return must have a transition, or the next update
				// throws here.
				if (!transitions[lastState].ContainsKey(lastResult)){
					throw new Exception("Trainsition " + lastState.getId() + "(" + lastResult + ") is not defined!");
				}
				currentState = transitions[lastState][lastResult];
				
				// A WAIT self-loop keeps the same state, so its post- and pre-state actions run
				// only on a real change of state.
				if (currentState != lastState){
					lastState.postStateAction();
					prepareNewState(currentState);
				}
				
				// When isNewState holds for a SubMachineState, its sub-machine is created and
				// pooled under the next index, and the state is told that index.
				if (currentState.isNewState() && currentState is SubMachineState){
					SubMachineState subMachineState = (SubMachineState)currentState;
					context.subMachinePool[subMachineIdx] = subMachineState.createSubMachine();
					subMachineState.subMachineIdx = subMachineIdx;
					++subMachineIdx;
				}
			}

			// Finished sub-machines are collected first and removed after the loop, because
			// removing dictionary entries while enumerating it throws.
			List<int> toRemove = new List<int>();

			foreach (KeyValuePair<int, StateMachine> entry in context.subMachinePool){
				int id = entry.Key;
				StateMachine subMachine = entry.Value;
				subMachine.update();
				if (!subMachine.isRunning()){
					toRemove.Add(id);
				}
			}

			foreach (int id in toRemove){
				context.subMachinePool.Remove(id);
			}

			string result;
			// The timeout branch runs when the time since the state started exceeds its timeout.
			// It logs and resets every moving area that still has moving dice, then uses the
			// state's timeoutAction result in place of proceed.
			if (Time.time - currentState.startTime > currentState.getTimeout()){
				Debug.Log(currentState + " timed out");

				foreach (AreaController ac in context.gameController.getMovingAreaControllers()){
					Debug.Log(ac.area + ": moving dice.Count=" +ac.getMovingDice().Count);
					foreach (GameObjectMovementQueue queue in ac.getMovingQueue()){
						Debug.Log(ac.area + ": moving queue: " + queue.name);
					}
					Debug.Log("Reset " + ac.area);
					if (ac.getMovingDice().Count > 0)
						ac.resetMovingParts();
				}
				result = currentState.timeoutAction();
			} else {
				result = currentState.proceed();
			}

			// The recorded result is what the next update uses to pick the following state.
			context.history.recordEvent(currentState, result);
		}
		
		public void onGUI(){
			GameState lastState = context.history.getLastEvent().getState();
			if (lastState != null){
				lastState.onGUI();
			}
		}
		
		public GameState getLastState(){
			return context.history.getLastEvent().getState();
		}
		
		/// <summary>
		/// An empty history still counts as running. The machine stops only once finalState was the
		/// last state recorded and every sub-machine has been removed.
		/// </summary>
		public bool isRunning(){
			return context.history.getLastEvent() == null ||
					context.history.getLastEvent().getState() != finalState ||
					context.subMachinePool.Count > 0;
		}
		
		public StateMachineHistory getHistory(){
			return context.history;
		}
		
		/// <summary>
		/// Keys are "main" and "sub" plus the pool index, sorted as strings, so "sub10" comes
		/// before "sub2".
		/// </summary>
		public SortedDictionary<string, StateMachineHistory> getAllHistory(){
			SortedDictionary<string, StateMachineHistory> allHistory = new SortedDictionary<string, StateMachineHistory>();
			allHistory["main"] = context.history;
			foreach (KeyValuePair<int, StateMachine> entry in context.subMachinePool){
				allHistory["sub"+entry.Key] = entry.Value.getHistory();
			}
			return allHistory;
		}
	}
}
