/*
 * Defines a fixed virtual GUI resolution and maps between it and the real screen. The height is
 * 540 and the width follows the main camera's aspect ratio. onGUI scales GUI drawing up to the
 * screen, and worldToScreen maps world points down into the virtual space.
 */
using UnityEngine;

namespace WarOfDice
{
	public class GUIConfig
	{

		public static int ORIGINAL_WIDTH;
		public static int ORIGINAL_HEIGHT;
		
        public static GUISkin guiSkin;


		static GUIConfig()
		{
			ORIGINAL_HEIGHT = 540;
			// For example, an aspect of 16:9 gives 1.777… × 540 = 960.
			ORIGINAL_WIDTH = Mathf.RoundToInt(Camera.main.aspect * ORIGINAL_HEIGHT);
		}
		
		public GUIConfig ()
		{
		}
		
		public static void onGUI()
		{
			Vector3 scale;
			scale.x = (float)Screen.width / (float)ORIGINAL_WIDTH; // calculate hor scale
			scale.y = (float)Screen.height / (float)ORIGINAL_HEIGHT; // calculate vert scale
			scale.z = 1;
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale);
		}

		public static Vector2 worldToScreen(Vector3 worldPos)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
			
			float scaleX = (float)ORIGINAL_WIDTH / (float)Screen.width;
			float scaleY = (float)ORIGINAL_HEIGHT / (float)Screen.height;
			
			// Screen y grows upward while GUI y grows downward, so y is flipped. For example, on a
			// 1920x1080 screen with a 960x540 virtual space, screen point (960, 270) becomes (480,
			// 540 − 135 = 405).
			return new Vector2(screenPos.x  * scaleX, ORIGINAL_HEIGHT - screenPos.y * scaleY);
					
		}
	}
}
