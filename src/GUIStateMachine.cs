/*
 * Drives a set of menu states. Subclasses register edges with addTransition (source state, result
 * string, target state), and update reads the current state's latched result each frame and
 * follows the matching edge. onGUI draws either the current state or both states of an active
 * slide animation. While an animation runs, update only advances it and does not poll the state.
 * lastState remembers the previous state for BACK results that have no explicit edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
	public abstract class GUIStateMachine
	{
		/// <summary>
		/// Keyed by source state, then by result string. A later addTransition with the same pair
		/// replaces the earlier target.
		/// </summary>
		private Dictionary<GUIState, Dictionary<string, GUIState>> transitions = new Dictionary<GUIState, Dictionary<string, GUIState>>();

		public GUIState currentState;
		
		public GUIState lastState;
		
		public GUIStateTransitionAnimation transitionAnimation;
		
		public GUIState finalState;
		
		protected GUIStateTransitionAnimation.GUIMoveDirection oldStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Left;
		
		protected GUIStateTransitionAnimation.GUIMoveDirection newStateTransitionDirection = GUIStateTransitionAnimation.GUIMoveDirection.Left;
		
		protected float guiMovementSpeed = 1500;
		
		protected abstract void createTransition(GUISkin guiSkin);
		
		protected GUIStateMachine ()
		{
		}

		/// <summary>
		/// The lookup scans only source states of registered transitions, so a state with no
		/// outgoing edge cannot be found by name. This jump does not set lastState or reset any
		/// result.
		/// </summary>
		public void goToState(string newStateName)
		{
			GUIState newState = null;
			foreach(GUIState state in transitions.Keys)
			{
				if(state.name.Equals(newStateName))
				{
					newState = state;
					break;
				}
			}
			
			if(newState == null)
			{
				throw new Exception("Cannot find state " + newStateName);
			}
			
			if(newState != currentState)
			{
				Debug.Log("newState is " + newState);
				transitionAnimation = new GUIStateTransitionAnimation(currentState, oldStateTransitionDirection, newState, newStateTransitionDirection, guiMovementSpeed);
				currentState = newState;
			}
		}

		public void addTransition(GUIState fromState, string result, GUIState toState)
		{
			if(!transitions.ContainsKey(fromState))
			{
				transitions[fromState] = new Dictionary<string, GUIState>();
			}
			transitions[fromState][result] = toState;
		}

		public void update()
		{
			// if there is ongoing transition, just continue
			// otherwise call the update and wait for state changes
			if(transitionAnimation != null)
			{
				if (transitionAnimation.ended)
				{
					transitionAnimation = null;
				}
				else
				{
					transitionAnimation.update();
					return;
				}
			}
			
			currentState.update();
				
			string result = currentState.getResult();
			
			if (result == null) return;
	
			GUIState newState = null;
				
			// BACK falls back to lastState only when the current state has no explicit BACK edge;
			// a registered BACK edge takes precedence.
			if (GUIState.BACK.Equals(result) && (!transitions.ContainsKey(currentState) || (transitions.ContainsKey(currentState) && !transitions[currentState].ContainsKey(result))))
			{
				if (lastState == null)
				{
					throw new Exception("Cannot go back! lastState is null");
				}
				newState = lastState;
			}			
			else
			{
				if (!transitions.ContainsKey(currentState))
				{
					throw new Exception (currentState + " is not in the transition map");
				}
				if (!transitions[currentState].ContainsKey(result))
				{
					throw new Exception("Trainsition " + currentState + "(" + result + ") is not defined!");
				}
				newState = transitions[currentState][result];
			}
			
			if (newState != currentState)
			{
				// Both results are cleared, so the new state does not fire immediately on arrival
				// and the old one starts clean when it is revisited.
				newState.reset();
				currentState.reset();
				transitionAnimation = new GUIStateTransitionAnimation(currentState, oldStateTransitionDirection, newState, newStateTransitionDirection, guiMovementSpeed);
				lastState = currentState;
				currentState = newState;
			}
			else
			{
				throw new Exception("newState == currentState");
			}
		}
		
		public virtual void onGUI()
		{
			if (transitionAnimation != null)
			{	
				transitionAnimation.oldState.onGUI();
				transitionAnimation.newState.onGUI();
			}
			else
			{
				if (currentState == null)
				{
					throw new Exception("currentState is null");
				}
				currentState.onGUI();
			}
		}
	}
}
