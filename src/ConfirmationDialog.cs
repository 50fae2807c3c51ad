/*
 * Draws a boxed message with Yes and No buttons inside whatever GUILayout area the caller has
 * open, and reports which button was clicked. The caller must call drawConfirmationDialog on each
 * GUI pass and read getResponse after it in that same pass.
 */
using UnityEngine;

namespace WarOfDice
{
    public class ConfirmationDialog
    {
        public enum DialogResponse { Yes, No, None };
        public static int DEFAULT_DIALOG_WIDTH = 450;
        public static int DEFAULT_DIALOG_HEIGHT = 300;


        private int dialogWidth;
        private int dialogHeight;
        private string message;
        private DialogResponse response;
        private GUISkin guiSkin;

        public ConfirmationDialog(int dialogWidth, int dialogHeight, GUISkin guiSkin, string message)
        {
            this.dialogHeight = dialogHeight;
            this.dialogWidth = dialogWidth;
            this.guiSkin = guiSkin;
            this.message = message;
        }

        public void drawConfirmationDialog()
        {
            // Reset on every call, so Yes or No is visible only in the pass where the button was
            // clicked. On every other pass, including layout and repaint, the response reads None.
            response = DialogResponse.None;

            GUILayout.BeginVertical(string.Empty, guiSkin.box);

            GUIStyle msgLabelStyle = new GUIStyle(guiSkin.label);
            msgLabelStyle.fontSize = 35;
            msgLabelStyle.wordWrap = true;
            msgLabelStyle.alignment = TextAnchor.UpperCenter;
            msgLabelStyle.margin.top = 20;
            msgLabelStyle.margin.left = 20;
            msgLabelStyle.margin.right = 20;
            // Word wrap together with ExpandWidth makes long messages wrap at the box width. The
            // flexible space below then pushes the buttons to the bottom.
            GUILayout.Label(message, msgLabelStyle, GUILayout.ExpandWidth(true));

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();

            int confirmButtonWidth = 150;
            int confirmButtonHeight = 80;

            GUILayout.FlexibleSpace();
            if (GUILayout.Button("Yes", GUILayout.Width(confirmButtonWidth), GUILayout.Height(confirmButtonHeight)))
            {
                response = DialogResponse.Yes;
            }
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("No", GUILayout.Width(confirmButtonWidth), GUILayout.Height(confirmButtonHeight)))
            {
                response = DialogResponse.No;
            }
            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        public DialogResponse getResponse()
        {
            return response;
        }

    }
}
