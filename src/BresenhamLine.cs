using System;
using System.Collections.Generic;

namespace WarOfDice{
	/// <summary>
	/// Integer line rasterisation; both end points are included.
	/// </summary>
	public class BresenhamLine{

		/// <summary>
		/// Note the argument order: both x values first, then both y values. Each item is {x, y}.
		/// </summary>
		public static List<int[]> getLinePixels(int x1, int x2, int y1, int y2){
			List<int[]> pixels = new List<int[]>();
			int dx = Math.Abs(x2 - x1);
			int dy = -Math.Abs(y2 - y1);
			int stepX = x1 < x2 ? 1 : -1;
			int stepY = y1 < y2 ? 1 : -1;
			int error = dx + dy;
			int x = x1;
			int y = y1;
			while (true){
				pixels.Add(new int[] {x, y});
				if (x == x2 && y == y2){
					break;
				}
				int doubleError = 2 * error;
				if (doubleError >= dy){
					error += dy;
					x += stepX;
				}
				if (doubleError <= dx){
					error += dx;
					y += stepY;
				}
			}
			return pixels;
		}

		public static List<Pixel> getLinePixels(Pixel p1, Pixel p2){
			List<Pixel> pixels = new List<Pixel>();
			foreach (int[] coord in getLinePixels(p1.x, p2.x, p1.y, p2.y)){
				pixels.Add(new Pixel(coord[0], coord[1]));
			}
			return pixels;
		}
	}
}
