/*
 * Pause-menu settings panel with a status-info toggle, a camera speed slider and a Back button,
 * returning BACK when Back is clicked and null otherwise. Settings are written straight to
 * GameConfig as they change.
 */
using UnityEngine;

namespace WarOfDice
{
	internal class GUISettingsState : GUIState {
		public static string NAME = "SettingMenu"; 
		public static string BACK = "back"; 

		private SliderUI cameraSpeedSlider;
		private GUIStyle toggleStyle;

		public GUISettingsState (GUISkin guiSkin): base(350, 380, NAME, guiSkin, Main.UIType.Pause) {
			// The slider works on a 0 to 1 scale, so the stored camera speed is normalised against
			// CameraControl's range; a speed halfway between the minimum and maximum starts the
			// slider at 0.5.
			cameraSpeedSlider = new SliderUI((GameConfig.getCameraSpeed() - CameraControl.MIN_CAMEAR_SPEED)/(CameraControl.MAX_CAMEAR_SPEED - CameraControl.MIN_CAMEAR_SPEED),
				guiSkin, "Slow", "Fast");
			// Inverse of the normalisation above: slider value 0 gives the minimum speed and 1 the
			// maximum.
			cameraSpeedSlider.valueUpdated = delegate(float value, float min, float max) {
				float actualCameraSpeed = value / (max - min) * (CameraControl.MAX_CAMEAR_SPEED - CameraControl.MIN_CAMEAR_SPEED) + CameraControl.MIN_CAMEAR_SPEED;
				GameConfig.setCameraSpeed(actualCameraSpeed);
			};
			
			toggleStyle = new GUIStyle(guiSkin.toggle);
			// Five-pixel borders on every side keep the edges of the toggle's background image
			// unstretched when it is drawn at 50 by 50.
			toggleStyle.border.left = 5;
			toggleStyle.border.right = 5;
			toggleStyle.border.top = 5;
			toggleStyle.border.bottom = 5;
		}
		
		public override string drawGUI () {
			string nextState = null;
			
			GUIStyle head = new GUIStyle (guiSkin.label);
			head.fontSize = 30;
			head.alignment = TextAnchor.MiddleCenter;
			
			GUILayout.BeginVertical (string.Empty, guiSkin.box);
			
			GUILayout.FlexibleSpace ();
			GUILayout.Label ("- Settings -", head);
			GUILayout.FlexibleSpace ();
			
			GUILayout.BeginHorizontal ();
			GUIStyle textStyle = new GUIStyle (GUI.skin.label);
			textStyle.wordWrap = true;
			textStyle.fontSize = 25;
			textStyle.alignment = TextAnchor.UpperLeft;
			
			int toggleSize = 50;
			// The toggle's result is written back to GameConfig on each draw.
			GameConfig.setShowStatusInfo(GUILayout.Toggle(GameConfig.getShowStatusInfo(), string.Empty, toggleStyle, GUILayout.Width(toggleSize), GUILayout.Height(toggleSize) ));
			// The description is a button styled as plain text, so clicking the words also flips
			// the setting.
			if(GUILayout.Button("Show player name and population on map", textStyle)) {
				GameConfig.setShowStatusInfo(!GameConfig.getShowStatusInfo());
			}
			
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace ();

			GUILayout.BeginHorizontal ();
			GUILayout.Space (20);
			GUILayout.Label ("Camera Speed", textStyle);
			GUILayout.EndHorizontal();
			cameraSpeedSlider.onGUI ();
			GUILayout.FlexibleSpace ();
			
			int buttonHeight = 80;
			if (GUILayout.Button ("Back", GUILayout.Height(buttonHeight))) {
				nextState = BACK;
			}
			
			GUILayout.EndVertical ();
			
			return nextState;
		}
	}
}
