/*
 * Draws a boxed row holding a fixed label and an editable text field for the human player's name,
 * and keeps the edited text in humanPlayerName for other code to read. onGUI must run inside
 * Unity's GUI pass, since GUILayout calls work only there.
 */
using System;
using UnityEngine;

namespace WarOfDice {
    class HumanPlayerSelectorUI {
        private float x;
        private float y;
        private float width;
        private float height;

        public String humanPlayerName = "AnonymousPlayer";
        private String playerNameLabel = "Name";
        private GUIStyle labelStyle;
        private GUIStyle boxStyle;
        private float playerNameLabelWidth;
        private ScrollPositionTracker scrollPositionTracker;

        public HumanPlayerSelectorUI(float x, float y, float width, float height, GUISkin guiSkin) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            labelStyle = new GUIStyle(guiSkin.label);
            labelStyle.fontSize = 25;
            labelStyle.alignment = TextAnchor.MiddleLeft;
            labelStyle.wordWrap = true;
            boxStyle = guiSkin.box;
            // The label column is sized once here to fit its text at font size 25.
            playerNameLabelWidth = labelStyle.CalcSize(new GUIContent(playerNameLabel)).x;
            scrollPositionTracker = new ScrollPositionTracker();
        }

        public void onGUI() {
            GUILayout.BeginArea(new Rect(x, y, width, height), boxStyle);
            GUILayout.BeginHorizontal();
            GUILayout.Label(playerNameLabel, labelStyle, GUILayout.Width(playerNameLabelWidth));
            // The returned string replaces the stored name on every GUI call, which is how typed
            // edits persist.
            humanPlayerName = GUILayout.TextField(humanPlayerName, labelStyle);
            GUILayout.EndHorizontal();
            scrollPositionTracker.updateY();
            GUILayout.BeginScrollView(scrollPositionTracker.scrollPosition);
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }
}
