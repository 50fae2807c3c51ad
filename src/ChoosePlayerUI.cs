/*
 * Draws a centred immediate-mode panel where the user chooses which of the given players are human
 * before a game starts. onGui must run on every GUI pass. It lays out a title, a grid of player
 * buttons and a bottom bar, and all three read and write the isHuman flag on the caller's Player
 * objects. In single-player mode, tapping a computer player makes it human and finishes at once;
 * in multiple-human mode, taps only toggle and the Play button finishes. Finishing sets done and
 * Armory.isLocked, and the chosen players can then be read through getHumanPlayers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WarOfDice
{
    public class ChoosePlayerUI
    {
        /// <summary>
        /// Becomes true only inside play(); the owner polls it to know the selection is finished.
        /// </summary>
        public bool done = false;

        /// <summary>
        /// The caller's list itself, not a copy, so every isHuman change made here is seen by the
        /// caller at once.
        /// </summary>
        private List<Player> players;
        private int width;
        private int height;
        private GUISkin guiSkin;
        /// <summary>
        /// When false, picking a computer player ends the selection immediately instead of waiting
        /// for Play.
        /// </summary>
        private bool multiplayerMode = false;

        private GUIStyle toggleStyle;

        public ChoosePlayerUI(List<Player> players, GUISkin guiSkin)
        {
            this.players = players;
            this.width = 700;

            // A fifth player starts a second row of four in drawPlayerSelector, so the panel gets
            // 100 more pixels of height.
            if (players.Count > 4)
            {
                this.height = 500;
            }
            else
            {
                this.height = 400;
            }

            this.guiSkin = guiSkin;
            // A copy of the skin's toggle style, so setting the borders does not alter the shared
            // skin.
            toggleStyle = new GUIStyle(guiSkin.toggle);
            toggleStyle.border.left = 5;
            toggleStyle.border.right = 5;
            toggleStyle.border.top = 5;
            toggleStyle.border.bottom = 5;
        }

        /// <summary>
        /// Builds one horizontally centred row of text, icon, text. Each label is given its
        /// measured width so it is neither clipped nor stretched by the flexible spaces.
        /// </summary>
        private void drawTitle()
        {
            int fontSize = 40;

            GUIStyle labelStyle = new GUIStyle(guiSkin.label);
            labelStyle.padding.left = 10;
            labelStyle.padding.right = 10;
            labelStyle.fontSize = fontSize;
            labelStyle.alignment = TextAnchor.MiddleCenter;

            GUILayout.Space(20);
            GUILayout.BeginHorizontal();
            int iconWidth = fontSize;
            GUILayout.FlexibleSpace();

            string message = " Tap ";
            GUILayout.Label(message, labelStyle, GUILayout.Width(GUIUtils.calculateWidth(labelStyle, message)), GUILayout.Height(fontSize));
            GUILayout.Label(PlayerUI.DEFAULT_COMPUTER_ICON, GUILayout.Width(iconWidth), GUILayout.Height(iconWidth));

            message = " to select the player";
            GUILayout.Label(message, labelStyle, GUILayout.Width(GUIUtils.calculateWidth(labelStyle, message)), GUILayout.Height(fontSize));

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Lays players out four to a row. A row opens when count % 4 == 0 and closes once full,
        /// unless that player is the last; the EndHorizontal after the loop closes whatever row is
        /// still open. With 5 players, count 0 opens row one, count 3 closes it, count 4 opens row
        /// two, and the final EndHorizontal closes it.
        /// </summary>
        private void drawPlayerSelector()
        {
            int playersPerRow = 4;
            int count = 0;

            GUIStyle labelStyle = new GUIStyle(guiSkin.label);
            labelStyle.alignment = TextAnchor.MiddleCenter;
            labelStyle.fontSize = 30;
            labelStyle.padding.left = 0;
            labelStyle.padding.right = 0;

            foreach (Player player in players)
            {
                if (count % playersPerRow == 0)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                }

                int iconSize = 60;
                // One style object is shared by every cell, so its alignment is switched to left
                // for the number and icons and back to centre for the name.
                labelStyle.alignment = TextAnchor.MiddleLeft;

                GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                GUILayout.Label((count + 1) + ".", labelStyle, GUILayout.Width(25), GUILayout.Height(iconSize));
                if (player.isHuman)
                {
                    // The dice icon and the role icon are both clickable, and a click on either
                    // flips the player.
                    if (GUILayout.Button(player.playerUI.getDiceIcon(), labelStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize))
                        || GUILayout.Button(player.playerUI.getHumanIcon(), labelStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize)))
                    {
                        // Turning a human back into a computer never finishes the selection.
                        player.isHuman = false;
                    }
                }
                else
                {
                    if (GUILayout.Button(player.playerUI.getDiceIcon(), labelStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize))
                        || GUILayout.Button(player.playerUI.getComputerIcon(), labelStyle, GUILayout.Width(iconSize), GUILayout.Height(iconSize)))
                    {
                        player.isHuman = true;
                        // In single-player mode the first computer player tapped becomes the one
                        // human and play() runs straight away.
                        if (!multiplayerMode)
                        {
                            play();
                        }
                    }
                }

                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                labelStyle.alignment = TextAnchor.MiddleCenter;
                labelStyle.fontSize = 25;
                if (player.isHuman)
                {
                    GUILayout.Label(player.getDisplayName(), labelStyle);
                }
                else
                {
                    GUILayout.Label(player.getDisplayName(), labelStyle);
                }
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();


                GUILayout.FlexibleSpace();
                if ((count + 1) % playersPerRow == 0 && count != players.Count-1) //end the row when it is full, unless this is the last element
                {
                    GUILayout.EndHorizontal();
                    GUILayout.Space(20);
                }


                count++;
            }
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();

        }

        /// <summary>
        /// Draws the mode toggle with its clickable caption, the multiplayer warnings, and the
        /// Restart and Play buttons. multiplayerMode is updated here, partway through the frame's
        /// drawing.
        /// </summary>
        private void drawBottomButtons()
        {

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            int buttonHeight = 40;

            // Toggle returns the state after any click. Keeping it apart from multiplayerMode lets
            // the code below detect a change from on to off.
            bool newMultiplayerMode = GUILayout.Toggle(multiplayerMode, string.Empty, toggleStyle, GUILayout.Height(buttonHeight), GUILayout.Width(buttonHeight));

            GUIStyle multiplayerLabelStyle = new GUIStyle(guiSkin.label);
            multiplayerLabelStyle.fontSize = 25;
            multiplayerLabelStyle.alignment = TextAnchor.MiddleLeft;
            multiplayerLabelStyle.richText = true;
            if (GUILayout.Button("Allow multiple human players", multiplayerLabelStyle, GUILayout.Height(buttonHeight)))
            {
                // The text next to the toggle also flips the mode.
                newMultiplayerMode = !multiplayerMode;
            }
            // Leaving multiple-human mode clears every human, so single-player selection starts
            // again from none chosen.
            if (multiplayerMode && !newMultiplayerMode)
            {
                Debug.Log("switch from multiplayer mode to single player mode, clean the isHuman flag");
                foreach (var player in players)
                {
                    player.isHuman = false;
                }
            }
            multiplayerMode = newMultiplayerMode;
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            if (multiplayerMode)
            {
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                multiplayerLabelStyle.fontSize = 18;
                GUILayout.Label("<color=#d35400>1. Cannot use advanced weapons in multiplayer mode</color>\n<color=#d35400>2. Victories in multiplayer mode are not recorded</color>", multiplayerLabelStyle);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            
            GUIStyle confirmButtonStyle = new GUIStyle(guiSkin.button);
            confirmButtonStyle.fontSize = 35;
            int confirmButtonHeight = 70;
            int confirmButtonWidth = 280;

            if (GUILayout.Button("Restart", confirmButtonStyle, GUILayout.Width(confirmButtonWidth), GUILayout.Height(confirmButtonHeight)))
            {
                // Reloads the scene named "world", so any choices made here are dropped.
                Application.LoadLevel("world");
            }
            GUILayout.FlexibleSpace();

            // With no human chosen the button says "Random Player", because play() then picks one
            // itself.
            string playButtonText = countHumanPlayers() == 0 ? "Random Player" : "Play";
            if (GUILayout.Button(playButtonText, confirmButtonStyle, GUILayout.Width(confirmButtonWidth), GUILayout.Height(confirmButtonHeight)))
            {
                play();
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Finishes the selection. When nobody is human, Random.Range with an exclusive upper bound
        /// picks an index; for 5 players that is 0 to 4. The armory lock uses the count taken
        /// before that pick: 0 or 1 human leaves it unlocked, and 2 or more lock it.
        /// </summary>
        private void play()
        {
            int numOfHumanPlayers = countHumanPlayers();
            if (numOfHumanPlayers == 0)
            {
                //select a random player
                Player player = players[UnityEngine.Random.Range(0, players.Count)];
                player.isHuman = true;
            }

            Armory.isLocked = numOfHumanPlayers > 1;

            done = true;
        }

        public void onGui()
        {
            // Centres the panel on the reference screen size.
            int left = (GUIConfig.ORIGINAL_WIDTH - this.width) / 2;
            int top = (GUIConfig.ORIGINAL_HEIGHT - this.height) / 2;

            // The area is drawn with the skin's box style, which gives the panel its background.
            // Every layout group opened inside must close before EndArea.
            GUILayout.BeginArea(new Rect(left, top, width, height), string.Empty, guiSkin.box);

            GUILayout.BeginVertical();
            drawTitle();
            GUILayout.FlexibleSpace();

            drawPlayerSelector();
            GUILayout.FlexibleSpace();

            drawBottomButtons();
            GUILayout.Space(10);

            GUILayout.EndVertical();

            GUILayout.EndArea();
        }

        /// <summary>
        /// Returns a new list of the players now marked human, in the original order. It is
        /// meaningful once done is true.
        /// </summary>
        public List<Player> getHumanPlayers()
        {
            List<Player> humanPlayers = new List<Player>();
            foreach (var player in players)
            {
                if (player.isHuman)
                {
                    humanPlayers.Add(player);
                }
            }
            return humanPlayers;
        }

        /// <summary>
        /// A linear scan, run again on every GUI pass because drawBottomButtons uses it for the
        /// Play label.
        /// </summary>
        private int countHumanPlayers()
        {
            int count = 0;
            foreach (var player in players)
            {
                if (player.isHuman)
                {
                    count++;
                }
            }
            return count;
        }

    }
}
