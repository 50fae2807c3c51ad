/*
 * Full-screen help page that shows five gameplay screenshots side by side in a horizontal scroll
 * view, with Back and Tutorial buttons along the bottom. While the mouse or a touch is down,
 * update only picks the neighbouring screenshot to snap to once the drag passes 50 pixels. After
 * release it moves toward that screenshot at 2000 pixels per second until it lands and becomes
 * current. The resulting position is copied into scrollPosition for drawGUI.
 */
using UnityEngine;

namespace WarOfDice
{
	class MainGUIHowToPlayState : GUIState
	{
		public MainGUIHowToPlayState (GUISkin guiSkin) : base(0, GUIConfig.ORIGINAL_WIDTH, GUIConfig.ORIGINAL_HEIGHT, NAME, guiSkin, Main.UIType.Pause)
		{
			this.currentScreenshotIdx = 0;
			this.nextScreenshotIdx = 0;
			this.scrollPositionTracker = new ScrollPositionTracker();
			// Shrinks the static image size to fit the reference width, keeping the aspect ratio
			// and re-centring. With the default height 500 the width is round(1.67 * 500) = 835,
			// so this runs only when ORIGINAL_WIDTH is below 835. Being static, the change applies
			// to every later instance.
			if (IMAGE_WIDTH > GUIConfig.ORIGINAL_WIDTH)
			{
				IMAGE_WIDTH = GUIConfig.ORIGINAL_WIDTH;
				IMAGE_HEIGHT = Mathf.RoundToInt(IMAGE_WIDTH / IMAGE_ASPECT_RATIO);
				IMAGE_X = (GUIConfig.ORIGINAL_WIDTH - IMAGE_WIDTH) / 2;
			}
		}
		
		public static string NAME = "HowToPlay";
		
		public static string TUTORIAL = "tutorial";
		
		
		private static Texture2D GAME_SCREENSHOT_ATTACK = Resources.Load("gameplay_attack") as Texture2D;
		
		private static Texture2D GAME_SCREENSHOT_PLAYERS = Resources.Load("gameplay_players") as Texture2D;
		
		private static Texture2D GAME_SCREENSHOT_REINFORCEMENT = Resources.Load("gameplay_reinforcement") as Texture2D;
		
		private static Texture2D GAME_SCREENSHOT_WEAPONS = Resources.Load("gameplay_weapons") as Texture2D;
		
		private static Texture2D GAME_SCREENSHOT_VICTORY = Resources.Load("gameplay_victory") as Texture2D;
		
		private static Texture2D[] GAME_SCREENSHOTS = new Texture2D[] {GAME_SCREENSHOT_PLAYERS, GAME_SCREENSHOT_ATTACK, GAME_SCREENSHOT_WEAPONS, GAME_SCREENSHOT_REINFORCEMENT, GAME_SCREENSHOT_VICTORY};
		
		private static float IMAGE_ASPECT_RATIO = 1.67f;
		private static int IMAGE_HEIGHT = 500;
		private static int IMAGE_WIDTH = Mathf.RoundToInt(IMAGE_ASPECT_RATIO * IMAGE_HEIGHT);
		private static int IMAGE_X = (GUIConfig.ORIGINAL_WIDTH - IMAGE_WIDTH) /2;
		
		private int currentScreenshotIdx;
		private int nextScreenshotIdx;
		
		private ScrollPositionTracker scrollPositionTracker;
		
		private Vector2 scrollPosition = Vector2.zero;
		
		public override string drawGUI ()
		{
			string result = null;
			
			scrollPositionTracker.updateX();
			
			// The content is one image width per screenshot, so screenshot i is fully in view when
			// the x scroll equals i * IMAGE_WIDTH.
			GUI.BeginScrollView(new Rect(IMAGE_X, 0, IMAGE_WIDTH, IMAGE_HEIGHT + 10), scrollPosition, new Rect(0,0, IMAGE_WIDTH * GAME_SCREENSHOTS.Length, IMAGE_HEIGHT), true, false);
			
			for (int i = 0; i < GAME_SCREENSHOTS.Length; i++)
			{						
				GUI.DrawTexture(new Rect(i * IMAGE_WIDTH, 0, IMAGE_WIDTH, IMAGE_HEIGHT), GAME_SCREENSHOTS[i], ScaleMode.StretchToFill);
			}
			GUI.EndScrollView();
			
			int bottomButtonHeight = 60;
			int sideButtonWidth = 200;
			
			GUILayout.BeginVertical();
			GUILayout.Space(GUIConfig.ORIGINAL_HEIGHT - bottomButtonHeight - 20);
			
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Back", GUILayout.Height(bottomButtonHeight), GUILayout.Width(sideButtonWidth)))
			{
				result = GUIState.BACK;
			}
			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("Tutorial", GUILayout.Height(bottomButtonHeight), GUILayout.Width(sideButtonWidth)))
			{
				Maps.getCurrentMap();
				TutorialController.IS_TUTORIAL = true;
				result = TUTORIAL;
			}		
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			
			return result;
		}
	
		public override void update ()
		{
			updateScrollPosition();
		}
	
		private void updateScrollPosition()
		{			
			if (Input.GetMouseButton(0) || Input.touchCount > 0)
			{
				float offsetThreshold = 50;
				
				Vector2 scrollPosition = scrollPositionTracker.scrollPosition;
							
				float currentXNeeded = currentScreenshotIdx * IMAGE_WIDTH;
				// For example, with current index 1 and width 835 the target x is 835, and
				// dragging to x = 780 is 55 pixels back, over the threshold, so the target becomes
				// 0. The index checks keep the target between 0 and Length - 1.
				if (currentXNeeded - scrollPosition.x > offsetThreshold && currentScreenshotIdx > 0)
				{
					nextScreenshotIdx = currentScreenshotIdx - 1;
				}
				else if (scrollPosition.x - currentXNeeded > offsetThreshold && currentScreenshotIdx < GAME_SCREENSHOTS.Length - 1)
				{
					nextScreenshotIdx = currentScreenshotIdx + 1;
				}
				else 
				{
					nextScreenshotIdx = currentScreenshotIdx;
				}
			}
			else
			{
				calculateMovementDelta();
			}
			this.scrollPosition = scrollPositionTracker.scrollPosition;
		}
		
		private void calculateMovementDelta()
		{
			float movementSpeed = 2000f;
			float currentX = scrollPositionTracker.scrollPosition.x;
			float destinationX = nextScreenshotIdx * IMAGE_WIDTH;
			float movementDelta = Mathf.Sign(destinationX - currentX) * movementSpeed * Time.deltaTime;
			// When the remaining gap is no larger than one step, the step is shortened to land
			// exactly on the target, which avoids overshooting back and forth.
			if (Mathf.Abs(currentX - destinationX) <= Mathf.Abs(movementDelta))
			{
				movementDelta = destinationX - currentX;
				// new current image will fit the center
				currentScreenshotIdx = nextScreenshotIdx;
			}				
			scrollPositionTracker.scrollPosition.x += movementDelta;
		}	
	}
}
