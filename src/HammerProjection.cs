/*
 * Converts between two angles and the equal-area Hammer projection, and traces the projection's
 * outline. toHammerProjection shifts the first angle by 180 and turns the second into a latitude,
 * then returns a point inside the ellipse |x| ≤ 2√2, |y| ≤ √2. fromHammerProjection rescales a
 * point, inverts the projection and undoes the same shift, returning whole-degree pixel
 * coordinates. getBoundary projects the edge meridians so the outline can be drawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace WarOfDice
{
    /**
     * ref: http://en.wikipedia.org/wiki/Hammer_projection
     */
    public class HammerProjection
    {
        private static float SQUARE_ROOT_TWO = Mathf.Sqrt(2);

        public static Vector2 toHammerProjection(float phiDegree, float thetaDegree)
        {
            // Shifts phi by 180 and wraps it into (-180, 180]. For example, phi 0 gives 180, phi
            // 90 gives 270 and then -90, phi 180 gives 0, and phi 270 gives 90.
            float longitudeDegree = phiDegree;
            longitudeDegree += 180;
            if (longitudeDegree > 360)
            {
                longitudeDegree -= 360;
            }
            if (longitudeDegree > 180)
            {
                longitudeDegree -= 360;
            }

            // Theta 0 to 180 maps to latitude -90 to 90, so theta 90 is the equator.
            float latitudeDegree = thetaDegree - 90;

            // The wrap subtracts 360 at most twice, so a phi below -360 or above 720 still lands
            // outside the range and throws. So does a theta outside 0 to 180.
            if (longitudeDegree < -180 || longitudeDegree > 180)
            {
                throw new Exception("Invalid longitudeDegree " + longitudeDegree);
            }
            if (latitudeDegree < -90 || latitudeDegree > 90)
            {
                throw new Exception("Invalid latitudeDegree " + latitudeDegree);
            }

            float longitude = longitudeDegree * Mathf.Deg2Rad;
            float latitude = latitudeDegree * Mathf.Deg2Rad;

            // Within the checked ranges, cos(latitude) and cos(longitude / 2) are both at least 0,
            // so the shared denominator is at least 1 and never zero. For example, longitude 0,
            // latitude 0 gives (0, 0), and longitude 180, latitude 0 gives (2√2, 0), about (2.83,
            // 0).
            float numeratorX = 2 * SQUARE_ROOT_TWO * Mathf.Cos(latitude) * Mathf.Sin(longitude / 2);
            float denominatorX = Mathf.Sqrt(1 + Mathf.Cos(latitude) * Mathf.Cos(longitude / 2));
            float projectedX = numeratorX / denominatorX;

            float numeratorY = SQUARE_ROOT_TWO * Mathf.Sin(latitude);
            float denominatorY = Mathf.Sqrt(1 + Mathf.Cos(latitude) * Mathf.Cos(longitude / 2));
            float projectedY = numeratorY / denominatorY;

            return new Vector2(projectedX, projectedY);
        }

        public static Pixel fromHammerProjection(float x, float xMin, float xMax, float y, float yMin, float yMax)
        {
            // An x of 0 maps to -3 and an x equal to xMax - xMin maps to 3; y runs in the same way
            // from -1.5 to 1.5.
            x = x / (xMax - xMin) * 6 - 3;
            y = y / (yMax - yMin) * 3 - (3 * 0.5f);

            // z is real only inside the ellipse x²/16 + y²/4 ≤ 1. Outside it the square root gets
            // a negative argument and yields NaN.
            float z = Mathf.Sqrt(1 - 1.0f/16 * x * x - 1.0f/4 * y * y);

            float longitudeDegree = 2 * Mathf.Atan(z * x / (2 * (2 * z * z - 1))) * Mathf.Rad2Deg;
            float latitudeDegree = Mathf.Asin(z * y) * Mathf.Rad2Deg;

            // Adds 180 modulo 360 to undo the shift made in toHammerProjection. For example,
            // longitude -90 becomes 90, longitude 90 becomes 270, and longitude 0 becomes 180.
            if (longitudeDegree < 0)
            {
                longitudeDegree += 360;
            }
            longitudeDegree -= 180;

            if (longitudeDegree < 0)
            {
                longitudeDegree += 360;
            }

            // Rounding gives columns from 0 to 360 and rows from 0 to 180 in one-degree steps. A
            // point at mid-range in both axes maps to (180, 90).
            int pixelX = Mathf.RoundToInt(longitudeDegree);
            int pixelY = Mathf.RoundToInt(latitudeDegree + 90);

            return new Pixel(pixelX, pixelY);
        }

        /// <summary>
        /// Builds the upper half of the outline as one path: the -180 edge from the equator up to
        /// the pole, then the 180 edge walked back down. That is 182 points, and both edges end at
        /// about (0, √2).
        /// </summary>
        public static List<Vector2> getBoundary()
        {
            List<Vector2> outline = new List<Vector2>();
            outline.AddRange(getBoundary(-180));
            List<Vector2> rightEdge = getBoundary(180);
            for (int i = (rightEdge.Count -1); i >= 0; i--)
            {
                outline.Add(rightEdge[i]);
            }
            return outline;
        }

        /// <summary>
        /// Projects one meridian at whole-degree latitudes 0 through 90, giving 91 points. It uses
        /// the forward formulas with the longitude taken directly, without the phi shift. For -180
        /// the points run from (-2√2, 0) up to about (0, √2).
        /// </summary>
        public static List<Vector2> getBoundary(int longitudeDegree)
        {
            List<Vector2> list = new List<Vector2>();

            for (int latitudeDegree = 0; latitudeDegree <= 90; latitudeDegree++)
            {
                float longitude = longitudeDegree * Mathf.Deg2Rad;
                float latitude = latitudeDegree * Mathf.Deg2Rad;

                float numeratorX = 2 * SQUARE_ROOT_TWO * Mathf.Cos(latitude) * Mathf.Sin(longitude / 2);
                float denominatorX = Mathf.Sqrt(1 + Mathf.Cos(latitude) * Mathf.Cos(longitude / 2));
                float projectedX = numeratorX / denominatorX;

                float numeratorY = SQUARE_ROOT_TWO * Mathf.Sin(latitude);
                float denominatorY = Mathf.Sqrt(1 + Mathf.Cos(latitude) * Mathf.Cos(longitude / 2));
                float projectedY = numeratorY / denominatorY;

                list.Add(new Vector2(projectedX, projectedY));
            }

            return list;
        }

    }
}
