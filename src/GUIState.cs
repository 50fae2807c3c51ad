/*
 * Base for one menu screen. It holds a resting rectangle (left, top, width, height) and a drawn
 * position (currentX, currentY) that transitions move. It also latches the string a subclass's
 * drawGUI returns, so the state machine can poll it with getResult and clear it with reset.
 */
using UnityEngine;

namespace WarOfDice
{
	public abstract class GUIState
	{
		public int left;
		public int top;
		public int width;
		public int height;
		
		/// <summary>
		/// Where the area is drawn this frame. It starts at left/top, and a transition animation
		/// moves it off and back on screen.
		/// </summary>
		public int currentX;
		public int currentY;
		
		public static string BACK = "back";
		
		public string name;
		protected GUISkin guiSkin;
		
		private string result;
		
		private bool animationFinished;
		
		private float lastStateChangeTime = Time.time;
		
		public Main.UIType uiType;

		public GUIState (int left, int top, int width, int height, string guiName, GUISkin guiSkin, Main.UIType uiType)
		{
			this.left = left;
			this.top = top;
			this.width = width;
			this.height = height;
			this.currentX = left;
			this.currentY = top;
			
			this.name = guiName;
			this.guiSkin = guiSkin;
			this.uiType = uiType;
		}
		
		/// <summary>
		/// Centres horizontally: left = (ORIGINAL_WIDTH - width) / 2, using integer division.
		/// </summary>
		public GUIState(int top, int width, int height, string guiName, GUISkin guiSkin, Main.UIType uiType):this((GUIConfig.ORIGINAL_WIDTH - width) / 2, top, width, height, guiName, guiSkin, uiType)
		{
			
		}
		
		public GUIState(int width, int height, string guiName, GUISkin guiSkin, Main.UIType uiType):this((GUIConfig.ORIGINAL_WIDTH - width) / 2, (GUIConfig.ORIGINAL_HEIGHT - height) / 2, width, height, guiName, guiSkin, uiType)
		{
			
		}
		
		/// <summary>
		/// Null is ignored, so a result set in one frame stays until reset, even while later frames
		/// return null.
		/// </summary>
		private void setResult(string result)
		{
			if (result != null)
			{
				this.result = result;
			}
		}
		
		protected float getCenterRectX(float width)
		{
			return (this.width - width) / 2;
		}
		
		public void reset()
		{
			result = null;
		}
		
		public string getResult()
		{
			return result;
		}
		
		
		public abstract string drawGUI();
		
		protected virtual string postOnGUI()
		{
			return null;
		}
		
		/// <summary>
		/// drawGUI runs inside the area at the animated position. postOnGUI runs after the area
		/// closes, so it uses screen coordinates, and a non-null result from it replaces drawGUI's.
		/// </summary>
		public virtual void onGUI()
		{
			GUILayout.BeginArea(new Rect(currentX, currentY, width, height));
			setResult(drawGUI());
			GUILayout.EndArea();
			setResult(postOnGUI());
		}

		public virtual void update()
		{
		}
		
		public override string ToString()
		{
			return name;
		}
		
		public void setAnimationFinished (bool animationFinishedArg)
		{
			this.animationFinished = animationFinishedArg;
		}
		
		public bool getAnimationFinished ()
		{
			return animationFinished;
		}
	}
}
