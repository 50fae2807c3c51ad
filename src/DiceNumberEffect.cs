/*
 * Draws a number as outlined text in the owning player's colors, rising and fading above a 3D
 * point. The three factory methods differ only in font size, starting lift and delay. Each onGUI
 * call waits out the delay, then moves the text up and lowers its opacity. The movement is marked
 * ended once opacity reaches zero.
 */
using UnityEngine;

namespace WarOfDice {
	public class DiceNumberEffect : GUIMovement {
		private string text;
		private float deltaY;
		
		private Color color;
		private Color outColor;
		
		private Vector3 startPosition;
		private GUIStyle textStyle = null;
		
		private int fontSize;
		private float delay;		
		
		private float scrollSpeed = 20;
		private float duration = 1.5f;
		private float alpha = 1;
		
		private DiceNumberEffect (string text, Vector3 startPosition, int fontSize, Color color, Color outColor, float scrollSpeed, float deltaY, float delay) {
			this.text = text;
			this.startPosition = startPosition;
			this.fontSize = fontSize;
			this.color = color;
			this.outColor = outColor;
			this.scrollSpeed = scrollSpeed;
			this.deltaY = deltaY;
			this.delay = delay;
		}
		
		public static DiceNumberEffect createSingleDiceNumberEffect (string text, Vector3 startPosition, Player player) {
			return new DiceNumberEffect (text, startPosition, 30, player.getColor (), player.getDiceDotColor (), 20, 10, 0);
		}		
		
		/// <summary>
		/// Twice the single-die font size, starting 30 px up and appearing 0.5 s after start.
		/// </summary>
		public static DiceNumberEffect createTotalDiceNumberEffect (string text, Vector3 startPosition, Player player) {
			return new DiceNumberEffect (text, startPosition, 60, player.getColor (), player.getDiceDotColor (), 20, 30, 0.5f);   
		}
		
		public static DiceNumberEffect createReinforcementDiceEffect (string text, Vector3 startPosition, Player player) {
			return new DiceNumberEffect (text, startPosition, 50, player.getColor (), player.getDiceDotColor (), 20, 50, 0);
		}

		public override void startMovement () {
			this.started = true;
			this.ended = false;
			this.startTime = Time.time;
		}
		
		public override void onGUI () {			
			if ((Time.time - startTime) <= delay) {
				return;
			}
			
			// Built lazily because GUI.skin can only be read from inside an OnGUI call.
			if (textStyle == null) {
				textStyle = new UnityEngine.GUIStyle (GUI.skin.label);
				textStyle.fontSize = fontSize;
				textStyle.alignment = TextAnchor.MiddleCenter;
			}
			
			if (alpha > 0) {
				// Map a 3D point to the 2D screen.
				Vector2 pos = GUIConfig.worldToScreen (startPosition);
				
				// Lift grows by scrollSpeed pixels per second. Subtracting it from y moves the
				// text up, since GUI y grows downward; e.g. the total effect starts at 30 and is
				// 50 px up one second later.
				deltaY += scrollSpeed*Time.deltaTime;
				
				pos.y -= deltaY;
				
				// Opacity drops by 1/1.5 per second, so text fades out 1.5 s after the delay ends;
				// it keeps dropping even while the text is hidden behind the planet.
				alpha -= Time.deltaTime/duration;
				
				// Make text invisible if the dice are blocked by the planet.
				if (!GeoUtils.isBlockedByPlanet (startPosition)) {
					float width = 100;
					float height = 60;
					float x = pos.x - width/2;
					float y = pos.y - height/2;
					Rect r = new Rect (x, y, width, height);
					GUIUtils.drawTextWithOutline (r, text, textStyle, color, outColor, alpha);				
				}
			} else {
				ended = true;
			}
		}		
	}
}
