/*
 * Shows a large centred Loading... label in a 400 by 200 pause panel. Once the base state reports
 * its animation finished, it loads the named scene with Application.LoadLevel, and it never
 * returns a next-state key.
 */
using UnityEngine;

namespace WarOfDice
{
	public class GUISceneLoader : GUIState {
		
		private string sceneName;
		
		public GUISceneLoader (GUISkin guiSkin, string sceneName) : base(400, 200, "ConfirmRestart", guiSkin, Main.UIType.Pause) {
			this.sceneName = sceneName;
		}
		
		public override string drawGUI ()
		{
			GUIStyle guiStyle = new GUIStyle (guiSkin.label);
			guiStyle.fontSize = 50;
			guiStyle.alignment = TextAnchor.MiddleCenter;
			GUI.Label (new Rect(0, 0, width, height), "Loading...", guiStyle);
			//start loading
			if (getAnimationFinished ()) {
				Application.LoadLevel(sceneName);
			}
			
			return null;
		}
	}
}
