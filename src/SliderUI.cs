/*
 * Draws a horizontal slider between fixed text labels and keeps its own value from 0 to 1. While
 * the left mouse button is held over the slider's rect, updateSlider turns the pointer's x
 * position into a value, clamps it, and passes it to valueUpdated together with MIN and MAX.
 */
using UnityEngine;

namespace WarOfDice
{
	internal class SliderUI {
		public static float MIN = 0;
		public static float MAX = 1;
		
		public delegate void ValueUpdated(float value, float min, float max);
		public ValueUpdated valueUpdated;
		
		private float value;
		
		private GUIStyle guiStyle;
		
		private string minLabel;
		private string maxLabel;
		private float minLabelWidth;
		private float maxLabelWidth; 
		
		public SliderUI (float value, GUISkin guiSkin, string minLabel, string maxLabel) {
			this.value = value;
			this.minLabel = minLabel;
			this.maxLabel = maxLabel;
			guiStyle = new GUIStyle (guiSkin.label);
			guiStyle.fontSize = 22;
			// Label widths are measured once at font size 22, so each label's layout slot fits its
			// text.
			minLabelWidth = guiStyle.CalcSize (new GUIContent (minLabel)).x;
			maxLabelWidth = guiStyle.CalcSize (new GUIContent (maxLabel)).x;
		}
		
		public void onGUI() {
			GUILayout.BeginHorizontal ();
			GUILayout.Space (10);
			
			GUILayout.Label (minLabel, guiStyle, GUILayout.Width(minLabelWidth));
			GUILayout.HorizontalSlider (value, MIN, MAX);
			updateSlider ();
			GUILayout.Label (maxLabel, guiStyle, GUILayout.Width(maxLabelWidth));
			
			GUILayout.Space (10);
			GUILayout.EndHorizontal ();
		}
		
		public void updateSlider () {
			
			if (Input.GetMouseButton(0)) {
				// GetLastRect is the slider's rect, because the slider is the last layout element
				// before this call.
				Rect r = GUILayoutUtility.GetLastRect ();
				if (r.Contains (Event.current.mousePosition)) {
					// The value is the pointer's fraction of the rect width: a rect at x 100 that
					// is 200 wide, with the pointer at x 150, gives 0.25.
					value = MIN + (Event.current.mousePosition.x - r.x) / r.width;
					if (value < MIN) {
						value = MIN;
					}

					if (value > MAX) {
						value = MAX;
					}

					if (valueUpdated != null) {
						valueUpdated (value, MIN, MAX);
					}
				}
			}
		}
	}
}
