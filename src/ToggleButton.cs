/*
 * Wraps GUI.Toggle at a fixed rect. Calling update once per GUI pass draws the toggle and stores
 * its new state in isDown.
 */
using UnityEngine;

namespace WarOfDice
{
	public class ToggleButton
	{
		private int width;
		private int height;
		private int x;
		private int y;
		private string text;

		public bool isDown;

		public ToggleButton (int x, int y, int width, int height, string text)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.text = text;
		}
		

		public void update()
		{
			isDown = GUI.Toggle(new Rect(x, y, width, height), isDown, text);
		}

	}
}
