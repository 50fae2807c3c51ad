/*
 * A pause-type GUI state that shows a word-wrapped message in a box. It can add an OK button that
 * returns DONE when pressed. The box height is computed from the wrapped text rather than taken
 * from the height argument.
 */
using UnityEngine;

namespace WarOfDice{
	public class TutorialMessageState:GUIState{
		public static string DONE = "done";
		string message;
		GUIStyle messageStyle;
		GUIStyle okBtnStyle;
		bool showOkBtn;
		
		public TutorialMessageState(string stateName, int top, int width, int height, string message, GUISkin guiSkin):this(stateName, top, width, height, 
			message, guiSkin, true){
		}
		
		public TutorialMessageState(string stateName, int top, int width, int height, string message, GUISkin guiSkin, bool showOkBtn):
			base(top, width, height, stateName, guiSkin, Main.UIType.Pause){
			this.message = message;
			this.messageStyle = new GUIStyle(guiSkin.label);
			this.messageStyle.fontSize = 25;
			this.messageStyle.wordWrap = true;
			this.messageStyle.alignment = TextAnchor.UpperLeft;
			this.messageStyle.padding.left = 10;
			this.messageStyle.padding.right = 10;
			this.messageStyle.padding.top = 10;
			this.messageStyle.padding.bottom = 10;
			// Wraps the text at width minus 20 and adds 20, matching the 10-pixel padding on each
			// side. For a 700-wide box whose text wraps to 90 high, the height is 110. The button
			// below adds 60, giving 170.
			this.height = GUIUtils.calcuateWrappedHeight(messageStyle, width - 20, message) + 20;
			this.showOkBtn = showOkBtn;
			if (showOkBtn){
				this.okBtnStyle = new GUIStyle(guiSkin.button);
				this.okBtnStyle.fontSize = 25;
				this.height += 60;
			}
		}
		
		public override string drawGUI (){
			string result = null;
			GUILayout.BeginVertical(string.Empty, this.guiSkin.box);
				GUILayout.Label(message, messageStyle);
				
				if (showOkBtn){
					GUILayout.FlexibleSpace();
					GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						// DONE is returned only in the frame the button is clicked. Every other
						// frame returns null.
						if (GUILayout.Button("OK", okBtnStyle, GUILayout.Width(120), GUILayout.Height(60))){
							result = DONE;
						}
						GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
			GUILayout.EndVertical();
			return result;
			
		}
	}
}
