/*
 * Static helpers for immediate-mode GUI text: they measure a style's rendered width or height,
 * rounded to whole pixels, and draw a label with a one-pixel outline.
 */
using UnityEngine;

namespace WarOfDice
{
    public class GUIUtils
    {

        public GUIUtils()
        {
        }

        /// <summary>
        /// The height the text takes when laid out at the given width with this style, rounded to
        /// the nearest pixel.
        /// </summary>
        public static int calcuateWrappedHeight(GUIStyle style, float width, string text)
        {
            return Mathf.RoundToInt(style.CalcHeight(new GUIContent(text), width));
        }

        /// <summary>
        /// The single-line width of the text, which ChoosePlayerUI uses to give each title label
        /// its exact size.
        /// </summary>
        public static int calculateWidth(GUIStyle style, string text)
        {
            return Mathf.RoundToInt(style.CalcSize(new GUIContent(text)).x);
        }

        /// <summary>
        /// The outline is four copies in outColor, shifted one pixel left, right, up and down, with
        /// the text drawn in color on top. Both use the given alpha, and GUI.color is restored so
        /// later drawing is unaffected.
        /// </summary>
        public static void drawTextWithOutline(Rect position, string text, GUIStyle textStyle, Color color, Color outColor, float alpha)
        {
            Color colorBackup = GUI.color;

            GUI.color = new Color(outColor.r, outColor.g, outColor.b, alpha);

            position = new Rect(position);
            position.x = position.x - 1;
            GUI.Label(position, text, textStyle);
            position.x = position.x + 2;
            GUI.Label(position, text, textStyle);
            // x is back at its original value here, and y is put back after the y offsets below,
            // so the final label is drawn at the original position.
            position.x = position.x - 1;


            position.y = position.y - 1;
            GUI.Label(position, text, textStyle);
            position.y = position.y + 2;
            GUI.Label(position, text, textStyle);
            position.y = position.y - 1;



            GUI.color = new Color(color.r, color.g, color.b, alpha);
            GUI.Label(position, text, textStyle);


            GUI.color = colorBackup;
        }

    }
}
