/*
 * Animates a blend between two colours, either once over time or back and forth continuously. Each
 * update computes the blended colour, and writes it to the MeshRenderer's material only when the
 * object type is Area.
 */
using UnityEngine;

namespace WarOfDice{
	public class GameObjectColorMovement : GameObjectMovement{

		public enum ObjectType{Area, Dice};		
		
		private ObjectType objectType;
		
		private Color color1;
		private Color color2;

		public enum ColorChangePattern{Once, PingPong};
		public ColorChangePattern colorChangePattern = ColorChangePattern.PingPong;
		
		private float changeSpeed;
				
		public GameObjectColorMovement(GameObject gameObject, ObjectType objectType, Color color1, Color color2, float changeSpeed)
			: base(gameObject, "GameObjectColorMovement"){
				
			this.objectType = objectType;
			this.color1 = color1;
			this.color2 = color2;
			this.changeSpeed = changeSpeed;
		}

		public override void startMovement(){
			base.startMovement();
		}

		/// <summary>
		/// Checks started and ended itself and does not call the base update, so no timeout applies
		/// here.
		/// </summary>
		public override void update(){
			if(started && !ended){
				Color color = getLerpColor();

				if(objectType == ObjectType.Area){
					MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
					meshRenderer.material.color = color;
				}
			}
		}

		/// <summary>
		/// In Once mode the blend runs from the movement's start time: with changeSpeed 2 it
		/// reaches color2 after 0.5 seconds, then clamps to 1 and ends. PingPong uses absolute
		/// Time.time and never sets ended, so it keeps oscillating until its queue is removed.
		/// </summary>
		private Color getLerpColor(){	
			if(ColorChangePattern.Once.Equals(colorChangePattern)){
				float lerpValue = (Time.time - startTime) * changeSpeed;

				if(lerpValue > 1f){
					lerpValue = 1f;
					this.ended = true;
				}

				return Color.Lerp(color1, color2, lerpValue);
			
			}else if(ColorChangePattern.PingPong.Equals(colorChangePattern)){		
				return Color.Lerp(color1, color2, Mathf.PingPong(Time.time * changeSpeed, 1f));
			}

			throw new System.Exception("Invalid ColorChangePattern " + colorChangePattern);
		}
	}
}
