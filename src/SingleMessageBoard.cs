/*
 * Shows one status message at a time and slides each new message up into place over the previous
 * one. showMessage keeps the old message as lastMessage and places the new one just below it.
 * onGUI then moves both upward at 60 units per second, fading from old to new, until the new one
 * reaches top. Repeating the current text does nothing, and nothing is drawn during the tutorial.
 */
using UnityEngine;

namespace WarOfDice
{
	public class SingleMessageBoard {
		private MessageGUI lastMessage = null;
		private MessageGUI currentMessage = null;
		
		//x position 
		private int left;
		//y position
		private int top;
		private int width;
		private float lastMovementTime = Time.time;
		private float movementSpeed = -60;

		private Texture2D labelTexture = Resources.Load ("MessageLabelTexture") as Texture2D;

		private GUIStyle style;
		
		public SingleMessageBoard(GUIStyle labelStyle){
			style = new GUIStyle(labelStyle);
		}
		
		/// <summary>
		/// Builds the in-game board: 400 wide, centred in the reference width, 10 from the top,
		/// with wrapped rich text. Showing an empty message makes currentMessage non-null from the
		/// start.
		/// </summary>
		public static SingleMessageBoard createGameMessageBoard(GUIStyle labelStyle) {
			
			SingleMessageBoard messageBoard = new SingleMessageBoard(labelStyle);
			messageBoard.width = 400;
			messageBoard.left = (GUIConfig.ORIGINAL_WIDTH - messageBoard.width) / 2;
			messageBoard.top = 10;
			
			messageBoard.style.alignment = TextAnchor.UpperCenter;
			messageBoard.style.wordWrap = true;
			messageBoard.style.fontSize = 25;
			messageBoard.style.richText = true;
			
			messageBoard.showMessage (string.Empty);
			return messageBoard;
		}
		
		public void showMessage(string text) {
			if (currentMessage != null && currentMessage.text.text.Equals(text)) {
				return;
			}

			lastMessage = currentMessage;
			currentMessage = createMessageGUI (text);
			// Restarting the clock keeps the first movement from including the time the board sat
			// idle.
			lastMovementTime = Time.time;
		}
		
		private MessageGUI createMessageGUI(string text) {
			MessageGUI messageGUI = new MessageGUI();
			messageGUI.text = new GUIContent ();
			messageGUI.text.text = text;
			messageGUI.height = style.CalcHeight (messageGUI.text, width);
			// An empty message gets zero width, so its background texture covers nothing. Because
			// lastMessage already holds the previous message here, the new one starts one
			// old-message height below top and slides up from there.
			messageGUI.rect = new Rect (left, top, string.IsNullOrEmpty(text) ? 0 : width, messageGUI.height);
			if (lastMessage != null) {
				messageGUI.rect.y += lastMessage.height;
			}

			return messageGUI;
		}
		
		public void onGUI() {
			if (TutorialController.IS_TUTORIAL) {
				return;
			}
			
			if (currentMessage == null) {
				return;
			}

			float currentMessageAlpha = 1;
			//if the message has not reached the top
			if (currentMessage.rect.y > top) {
				float movement = getMovement();
				bool isMessageMoving = true;
				// Snaps to top instead of overshooting it.
				if(currentMessage.rect.y + movement <= top) {
					currentMessage.rect.y = top;
				}else if(currentMessage.rect.y + movement > top){
					currentMessage.rect.y += movement;
				}else {
					isMessageMoving = false;
				}

				if(lastMessage != null && isMessageMoving) {
					lastMessage.rect.y +=  movement;
					// Alpha rises as the gap to top shrinks: with an old message 40 high, a new
					// message at top plus 40 gets 0, and at top plus 10 it gets 0.75.
					currentMessageAlpha = 1 - (currentMessage.rect.y - top) / lastMessage.height;
				}
			}
			
			Color originalColor = GUI.color;
			Color newColor = new Color (originalColor.r, originalColor.g, originalColor.b, currentMessageAlpha);
			GUI.color = newColor;
			
			GUI.DrawTexture(currentMessage.rect, labelTexture);
			GUI.Label(currentMessage.rect, currentMessage.text, style);
			
			if (lastMessage != null) {
				// The old message fades out with the complementary alpha, and only its text is
				// drawn, without the background texture.
				newColor.a = 1 - currentMessageAlpha;
				GUI.color = newColor;
				GUI.Label(lastMessage.rect, lastMessage.text, style);
			}
			
			// Restores GUI.color so that later GUI drawing is not tinted.
			GUI.color = originalColor;
		}

		private float getMovement() {
			// Returns 0 when called again within the same frame, because Time.time does not change
			// inside a frame, so several onGUI calls in one frame move the message only once.
			if (lastMovementTime == Time.time) {
				return 0;
			}else {
				float movement = movementSpeed * (Time.time - lastMovementTime);
				lastMovementTime = Time.time;
				return movement;
			}
		}

		public class MessageGUI {
			public Rect rect;
			public GUIContent text;
			public float height;
		}
	}
}
