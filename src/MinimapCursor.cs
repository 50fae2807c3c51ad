/*
 * Keeps the list of texels forming a square outline marker on a wrapping minimap, and rebuilds
 * that list around a new centre on each update. Coordinates that leave the map are moved to the
 * opposite edge by regularize.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
  public class MinimapCursor
  {
    public List<Pixel> pixels;
    public Color cursorColor;
    private int mapWidth;
    private int mapHeight;
    private int size;
    private int lineWidth = 2;

    public MinimapCursor(Color cursorColor, Pixel center, int size, int mapWidth, int mapHeight) {
      this.cursorColor = cursorColor;
      pixels = new List<Pixel>();
      this.size = size;
      this.mapWidth = mapWidth;
      this.mapHeight = mapHeight;
      update(center);
    }

    /// <summary>
    /// Builds four edges of size + 1 texels, each lineWidth thick, thickening toward larger x and
    /// y. For example, size 60 at centre (180, 90) gives top rows 60 and 61 and bottom rows 120 and
    /// 121, spanning columns 150 to 210. Corner texels are listed more than once.
    /// </summary>
    public void update(Pixel center) {
      pixels.Clear();
      for (int i = 0; i<= size; i++) {
        for (int j = 0; j<lineWidth; j++) {
          pixels.Add(regularize(new Pixel(center.x - size / 2 + i, center.y - size / 2 + j)));
          pixels.Add(regularize(new Pixel(center.x - size / 2 + i, center.y + size / 2 + j)));
        }
      }

      for (int i = 0; i <= size; i++) {
        for (int j = 0; j < lineWidth; j++) {
          pixels.Add(regularize(new Pixel(center.x - size / 2 + j, center.y - size / 2 + i)));
          pixels.Add(regularize(new Pixel(center.x + size / 2 + j, center.y - size / 2 + i)));
        }
      }
    }

    /// <summary>
    /// Shifts a texel by a single map width, then by a single map height, so both axes are
    /// corrected.
    /// </summary>
    public Pixel regularize(Pixel pixel) {
      if (pixel.x < 0) {
        pixel = new Pixel(pixel.x + mapWidth, pixel.y);
      }
      if (pixel.x >= mapWidth) {
        pixel = new Pixel(pixel.x - mapWidth, pixel.y);
      }
      if (pixel.y < 0) {
        return new Pixel(pixel.x, pixel.y + mapHeight);
      }
      if (pixel.y >= mapHeight) {
        return new Pixel(pixel.x, pixel.y - mapHeight);
      }
      return pixel;
    }
  }
}
