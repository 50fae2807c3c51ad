/*
 * Tracks loading progress across named subtasks and draws it as a bar with a percentage and a
 * random gameplay tip. Subtasks are registered in order with a work weight. reset then totals the
 * weights, and update or finishTask reports progress for the current subtask or the next one in
 * order. The percentage is the finished weight plus the current subtask's share, over the total.
 * The bar texture is redrawn in onGUI only when that share changes, and the time between subtask
 * switches is logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace WarOfDice
{
    public class LoadingBar
    {
        /// <summary>
        /// One texel column per percent, so at 37% columns 0 to 36 take the bar colour.
        /// </summary>
        private static int TEXTURE_WIDTH = 100;
        private static int TEXTURE_HEIGHT = 5;
        private static String[] LOADING_TIME_TIPS = new String[] {
            "Try to connect as many areas as possible to get more reinforcements at the end of your turn.",
            "Use neutral areas as natural barriers while you are weak.",
            "Advanced weapons can be very useful. Use them wisely. ",
            "Check out the Tutorial if you are new to this game.",
            "Different maps don't just look different. Try unlock them and see."
      };

        private Texture2D texture;
        private int totalWorkAmount;
        private int width;
        private int height;
        private int yPos;
        private Color barColor;
        private Color backgroundColor;
        /**
         * The loading progress that has finished.
         */
        private int finishedSubTasksAmount = -1;
        /// <summary>
        /// Work done in the current subtask, in its own weight units; both this and
        /// finishedSubTasksAmount start at -1 until reset sets them to 0.
        /// </summary>
        private int currentSubTaskAmount = -1;
        /// <summary>
        /// Index in subTasks of the subtask last reported; -1 until the first update.
        /// </summary>
        private int currentTaskIndex = -1;
        private String loadingText;
        private Dictionary<String, int> taskDrillDown;
        private List<String> subTasks;
        private bool needToUpdateTexture = true;
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Chosen once per bar; Random.Range with integer bounds excludes the upper bound, so any
        /// index of the tips array can come out.
        /// </summary>
        private String loadingTimeTip = LOADING_TIME_TIPS[Random.Range(0, LOADING_TIME_TIPS.Length)];
        public LoadingBar(string loadingText, int width, int height, int yPos, Color barColor, Color backgroundColor) {
            this.loadingText = loadingText;
            this.width = width;
            this.height = height;
            this.yPos = yPos;
            this.barColor = barColor;
            this.backgroundColor = backgroundColor;
            texture = new Texture2D(TEXTURE_WIDTH, TEXTURE_HEIGHT, TextureFormat.ARGB32, false, true);
            texture.filterMode = FilterMode.Bilinear;
            taskDrillDown = new Dictionary<string, int>();
            subTasks = new List<string>();
        }
        /// <summary>
        /// Registration order is the order update enforces; a repeated name throws.
        /// </summary>
        public void addSubTask(String subTaskName, int workAmount) {
            if (taskDrillDown.ContainsKey(subTaskName)) {
                throw new Exception("Subtask " + subTaskName + " has already been added");
            }
            taskDrillDown[subTaskName] = workAmount;
            subTasks.Add(subTaskName);
        }

        /// <summary>
        /// Lets a builder skip its reports on a bar made without its subtask.
        /// </summary>
        public bool hasSubTask(String subTaskName) {
            return taskDrillDown.ContainsKey(subTaskName);
        }

        public void finishTask(String subtaskName) {
            update(subtaskName, 1f);
        }

        /// <summary>
        /// The first call must name the first subtask. Later calls may name the current subtask
        /// again or exactly the next one; moving on adds the previous subtask's full weight to the
        /// finished amount, logs its elapsed time and restarts the stopwatch. Progress must stay
        /// within 0 to 1 and may not go backwards within a subtask. For example, with A weighted 30
        /// and B weighted 70, reporting B at 0.5 after A gives 30 finished plus 35 current, shown
        /// as 65%.
        /// </summary>
        public void update(String subtaskName, float progress) {
            if (currentTaskIndex < 0) {
                if (subTasks.IndexOf(subtaskName) != 0) {
                    throw new Exception(subtaskName + " is not the first substask");
                }
                currentTaskIndex = 0;
                stopwatch.Start();
            } else {
                int taskIndex = subTasks.IndexOf(subtaskName);
                if (taskIndex < 0) {
                    throw new Exception(subtaskName + " is not registered");
                }
                if (taskIndex - currentTaskIndex == 1) {
                    stopwatch.Stop();
                    UnityEngine.Debug.Log(subTasks[currentTaskIndex] + " -> " + subTasks[taskIndex] + 
                        " took " + stopwatch.ElapsedMilliseconds + " milliseconds");
                    stopwatch.Reset();
                    stopwatch.Start();
                    finishedSubTasksAmount += taskDrillDown[subTasks[currentTaskIndex]];
                    currentTaskIndex = taskIndex;
                    currentSubTaskAmount = 0;
                } else if (taskIndex != currentTaskIndex) {
                    throw new Exception(subTasks[taskIndex] + " is not after " + subTasks[currentTaskIndex]);
                }
            }
            if (progress < 0f || progress > 1f) {
                throw new Exception("Progress " + progress + " is out side range [0, 1]");
            }
            int newSubTaskAmount = Mathf.RoundToInt(progress * taskDrillDown[subtaskName]);
            if (newSubTaskAmount < currentSubTaskAmount) {
                throw new Exception("progress < currentSubTaskAmount");
            }
            // The texture is flagged for redraw only when the rounded amount actually changes.
            if (currentSubTaskAmount != newSubTaskAmount) {
                needToUpdateTexture = true;
                currentSubTaskAmount = newSubTaskAmount;
            }
        }

        /// <summary>
        /// Must follow all addSubTask calls, since the total is summed here; it also clears the -1
        /// starting counters but leaves currentTaskIndex as it is.
        /// </summary>
        public void reset() {
            finishedSubTasksAmount = 0;
            currentSubTaskAmount = 0;
            totalWorkAmount = 0;
            foreach (KeyValuePair<String, int> entry in taskDrillDown) {
                totalWorkAmount += entry.Value;
            }
        }

        private int getProgressPercent() {
            // Divides as floats before rounding, so 65 finished units out of a total of 100 give
            // 65.
            return Mathf.RoundToInt(((float)(finishedSubTasksAmount + currentSubTaskAmount)) / totalWorkAmount * 100);
        }

        private void updateTexture() {
            int progressPercent = getProgressPercent();

            for (int x = 0; x < TEXTURE_WIDTH; x++) {
                Color columnColor = backgroundColor;
                if (x < progressPercent) {
                    columnColor = barColor;
                }
                for (int y = 0; y < TEXTURE_HEIGHT; y++) {
                    // Fades each column toward transparent at the top and bottom: with height 5
                    // the factor is (y - 2)^2 / 4, giving 1, 0.25, 0, 0.25 and 1 for rows 0 to 4,
                    // so the bar is solid only in the middle row.
                    float lerp = Mathf.Pow(y - (TEXTURE_HEIGHT - 1) / 2.0f, 2) / (TEXTURE_HEIGHT - 1);
                    texture.SetPixel(x, y, Color.Lerp(columnColor, Color.clear, lerp));
                }
            }
            texture.Apply();
        }

        public void onGUI() {
            if (needToUpdateTexture) {
                updateTexture();
                needToUpdateTexture = false;
            }
            // Centres the bar horizontally in the GUI's reference width; the area is three bar
            // heights tall, leaving room above the bar for the tip.
            int xPos = (GUIConfig.ORIGINAL_WIDTH - width) / 2;
            GUILayout.BeginArea(new Rect(xPos, yPos, width, height * 3));
            GUILayout.BeginVertical();

            GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
            if (!TutorialController.IS_TUTORIAL) {
                labelStyle.wordWrap = true;
                labelStyle.fontSize = 25;
                labelStyle.alignment = TextAnchor.LowerLeft;
                GUILayout.Label(loadingTimeTip, labelStyle);
                GUILayout.Space(10);
            }
            // An empty label reserves the bar's rect in the layout, so the texture and the
            // percentage can both be drawn into it through GetLastRect.
            GUILayout.Label(string.Empty, GUILayout.Width(width), GUILayout.Height(height));
            GUI.DrawTexture(GUILayoutUtility.GetLastRect(), texture);

            // The same style is reused for the percentage, so in the tutorial only these settings
            // apply to it.
            labelStyle.fontSize = 30;
            labelStyle.alignment = TextAnchor.MiddleCenter;
            int progressPercent = getProgressPercent();
            GUI.Label(GUILayoutUtility.GetLastRect(), loadingText + " " + progressPercent + "%", labelStyle);
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
