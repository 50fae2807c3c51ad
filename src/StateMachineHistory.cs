/*
 * Keeps the ordered list of state events for one machine run and formats it as a readable log. The
 * last event is what StateMachine.update uses to pick the next state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

namespace WarOfDice{
	public class StateMachineHistory{
		List<StateMachineEvent> history;

		public StateMachineHistory(){
			history = new List<StateMachineEvent>();
		}

		public StateMachineEvent getLastEvent(){
			return history.Count == 0? null: history[history.Count - 1];
		}
		
		public void recordEvent(GameState state, string result){
			StateMachineEvent lastEvent = getLastEvent();
			// Consecutive calls with the same state and result are merged. Three WAIT results in a
			// row from one state make one event with numFrames 3 instead of three events.
			if (lastEvent != null && lastEvent.getState().Equals(state) && lastEvent.getResult().Equals(result)){
				lastEvent.updateEndTime(Time.time);
			}else{
				history.Add(new StateMachineEvent(state, result));
			}
		}

		override public string ToString(){
			var sb = new StringBuilder();
			foreach (StateMachineEvent e in history){
				// Each line shows the id, result, log message, start time, end time and frame
				// count.
				sb.Append(e.getState().getId() + ":" + e.getResult());
				sb.Append(" (" + e.getState().getLogMessage() + ")");
				sb.Append("  Start:" + e.getStartTime());
				sb.Append("  End:" + e.getEndTime());
				sb.Append("  nFrame:" + e.getNumFrames());
				sb.Append(Environment.NewLine);
			}
			return sb.ToString();
		}
	}
}
