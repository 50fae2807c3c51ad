/*
 * Returns WAIT until the given number of seconds has passed since its first proceed call, which
 * resets the start time, and then returns DONE. Negative durations throw at construction.
 */
using System;
using UnityEngine;

namespace WarOfDice{
	public class WaitForSomeTime : GameState{
		float waitForTimeSeconds;
		
		public WaitForSomeTime(StateContext context, float waitForTimeSeconds):base("WaitForSomeTime", context){
			if (waitForTimeSeconds < 0){
				throw new Exception("Invalid threshold waitForTimeSeconds " + waitForTimeSeconds);
			}
			this.waitForTimeSeconds = waitForTimeSeconds;
		}
		
		public override string proceed ()  {
			if (isNewState()){
				startTime = Time.time;
				return WAIT;
			}
			
			return Time.time - startTime < waitForTimeSeconds ? WAIT :  DONE;
		}
	}
}
