/*
 * Records one stretch of a state that kept returning the same result. It holds the start time, the
 * time of the latest repeat, and a frame count that starts at 1 and grows by one on each repeat.
 */
using UnityEngine;

namespace WarOfDice{
	public class StateMachineEvent{
		float startTime;
		float endTime;
		GameState state;
		string result;
		int numFrames;
		
		public StateMachineEvent(GameState state, string result){
			this.startTime = Time.time;
			this.endTime = startTime;
			this.state = state;
			this.result = result;
			this.numFrames = 1;
		}

		public void updateEndTime(float endTime){
			this.endTime = endTime;
			++numFrames;
		}
		
		public GameState getState(){
			return state;
		}
		
		public string getResult(){
			return result;
		}
		
		public float getStartTime(){
			return startTime;
		}
		
		public float getEndTime(){
			return endTime;
		}
		
		public int getNumFrames(){
			return numFrames;
		}
	}
}
