/*
 * Renders the map's areas onto a 360 by 180 texture, one pixel per degree, with phi as x and theta
 * as y. The constructor draws every area's border edges in black, then flood-fills from each
 * area's first tile to collect the pixels that area owns. updateMap recolours those pixels by
 * their current owner, copies the layer into the texture and redraws the camera cursor.
 * initGraphics has to be called after construction and before any updateMap or updateCursor call,
 * because it creates the texture and the cursor they use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace WarOfDice
{
	public class NormalProjectionMiniMap : MiniMap {
		private Texture2D texture2d;
		/// <summary>
		/// Colour buffer indexed [x][y]. It is the source copied into the texture and is also used
		/// to restore pixels hidden under the cursor.
		/// </summary>
		private Color[][] mapLayer;
		/// <summary>
		/// True for a pixel not yet claimed by a border line or an area fill. The fill spreads only
		/// through true pixels, so borders bound each area and a later area's fill cannot re-enter
		/// pixels taken earlier.
		/// </summary>
		private bool[][] isNewPixel;
		private Dictionary<Area, List<Pixel>> areaPixels;
		private Dictionary<Pixel, Area> originalPixelAreaMap;

		private IMap map;
		private MinimapCursor cursor;

		private GameStateTracker gameStateTracker;

		/// <summary>
		/// False while the constructor runs, so the updateMap call inside initMap only fills
		/// mapLayer and skips the texture and cursor, which do not exist yet.
		/// </summary>
		private bool initialized;
		
		private LoadingBar loadingBar;
		/// <summary>
		/// Pixels per degree; at level 1 the texture is 360 by 180, and a higher level scales both
		/// sides.
		/// </summary>
		private static int RESOLUTION_LEVEL = 1;
		private int width = 360 * RESOLUTION_LEVEL;
		private int height = 180 * RESOLUTION_LEVEL;
		private static Color BORDER_COLOR = Color.black;
		private static float ALPHA = 0.7f;

		public NormalProjectionMiniMap(GameObject parent, IMap map, GameStateTracker gameStateTracker, LoadingBar loadingBar){
			initialized = false;
			this.map = map;
			this.gameStateTracker = gameStateTracker;
			this.loadingBar = loadingBar;
			mapLayer = createColorArray(width, height);
			initMap();
			initialized = true;
		}

		/// <summary>
		/// Creates a transparent ARGB32 texture with no mipmaps in linear colour space, plus the
		/// cursor at the current camera pixel. Map colours reach the texture on the next updateMap.
		/// </summary>
		public void initGraphics(){
			texture2d = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
			texture2d.filterMode = FilterMode.Bilinear;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					texture2d.SetPixel(i, j, Color.clear);
				}
			}
			texture2d.Apply();

			cursor = new MinimapCursor(Color.black, getCameraPos(), 60, width, height);
		}

		/// <summary>
		/// Converts the main camera's position to spherical angles rounded to whole degrees; for
		/// example phi 45.6 and theta 89.4 give pixel (46, 89).
		/// </summary>
		public Pixel getCameraPos(){
			SphericalCoordinate cameraSc = SphericalCoordinate.fromVector3(Camera.main.transform.position);
			return getTextureCoordinate((int)System.Math.Round(cameraSc.getPhiDegree()), (int)System.Math.Round(cameraSc.getThetaDegree()));
		}

		private void initMap(){

			// Every pixel starts transparent and unclaimed, and pixels that no fill reaches stay
			// transparent.
			Color initialColor = Color.clear;
			isNewPixel = new bool[width][];
			for (int iWidth = 0; iWidth < width; iWidth++) {
				isNewPixel [iWidth] = new bool[height];
				for (int iHeight = 0; iHeight < height; iHeight++) {
					mapLayer [iWidth] [iHeight] = initialColor;
					isNewPixel [iWidth] [iHeight] = true;
				}
			}

			// Borders are drawn first so their pixels are marked as claimed before any fill
			// starts.
			foreach(Area area in map.getAreas()) {
				List<Edge> borders = area.getBorderEdgeLoop ();
			
				foreach (Edge edge in borders) {
					linkTwoVertices (edge.getV1 (), edge.getV2 (), BORDER_COLOR);
				}
			}

			areaPixels = new Dictionary<Area, List<Pixel>> ();

			foreach (Area ar in map.getAreas()) {
				// Each fill starts at the rounded angular position of the area's first tile
				// centre.
				SphericalCoordinate sc = SphericalCoordinate.fromVector3 (ar.geoOrderedTiles [0].getCenter ());
				int phiDegree = (int)System.Math.Round (sc.getPhiDegree ());
				int thetaDegree = (int)System.Math.Round (sc.getThetaDegree ());
				Pixel initPixel = getTextureCoordinate (phiDegree, thetaDegree);
	
				findAllAreaPixels (initPixel, ar);
			}

			// Inverse lookup from pixel to area, built from the fill results.
			originalPixelAreaMap = new Dictionary<Pixel, Area> ();
			foreach (KeyValuePair<Area, List<Pixel>> pair in areaPixels) {
				Area area = pair.Key;
				foreach (Pixel pixel in pair.Value) {
					originalPixelAreaMap[pixel] = area;
				}
			}
			
			updateMap ();
			// Reports the minimap task as done to the loading bar.
			loadingBar.finishTask ("generateMiniMap");

		}

		/// <summary>
		/// Only filled pixels are rewritten, so border lines keep their black. Locked or selected
		/// areas are lerped three quarters of the way to black, so a pure red owner (1, 0, 0)
		/// becomes (0.25, 0, 0); every area colour then gets alpha 0.7.
		/// </summary>
		public void updateMap() {
			foreach (KeyValuePair<Area, List<Pixel>> item in areaPixels) {
				Area area = item.Key;
				foreach (Pixel pixel in item.Value) {
					Color areaColor = gameStateTracker.getAreaOwner(area).getColor();
					if(area.isLocked || area.isSelected) {
						areaColor = Color.Lerp(areaColor, Color.black, 3f/4);
					}
					areaColor.a = ALPHA;
					mapLayer[pixel.x][pixel.y] = areaColor; 
				}
			}
			updateMapTexture();
			updateCursor();
		}

		private Color[][] createColorArray(int width, int height) {
			Color[][] result = new Color[width][];
			for (int i = 0; i < result.Length; i++) {
				result[i] = new Color[height];
			}
			return result;
		}

		
		/// <summary>
		/// Breadth-first fill: each layer is added to the area and marked claimed before the next
		/// layer is built from its unclaimed neighbours, so the loop ends once no new pixel is
		/// reachable. The first layer is the start pixel's neighbours; the start pixel itself joins
		/// in the second layer if it is still unclaimed.
		/// </summary>
		private void findAllAreaPixels(Pixel initPixel, Area area) {

			areaPixels[area] = new List<Pixel>();

			HashSet<Pixel> layer = new HashSet<Pixel>(expand(initPixel));

			while (layer.Count > 0) {
				
				areaPixels[area].AddRange(layer);

				foreach (Pixel each in layer) {
					isNewPixel[each.x][each.y] = false;
				}

				HashSet<Pixel> nextLayer = new HashSet<Pixel>();
				foreach (Pixel each in layer) {
					foreach(Pixel newPixel in expand(each)) {
						nextLayer.Add(newPixel);
					}
				}

				layer = nextLayer;
			}
			
		}

		/// <summary>
		/// Returns the unclaimed 4-neighbours of a pixel, or none for a pixel outside the grid.
		/// Rows stop at the top and bottom edges, while columns wrap: at level 1, x 0 has x 359 as
		/// its left neighbour, which matches phi wrapping at 360 degrees.
		/// </summary>
		private List<Pixel> expand(Pixel initPixel) {
			
			List<Pixel> expanded = new List<Pixel>();

			if (initPixel.x < 0 || initPixel.x > isNewPixel.Length - 1 || initPixel.y > isNewPixel[initPixel.x].Length - 1 || initPixel.y < 0) {
				return expanded;
			}
		
			if (initPixel.y + 1 < height) {
				Pixel pixel = new Pixel(initPixel.x, initPixel.y+1);
				if (isNewPixel[pixel.x][pixel.y]) {
					expanded.Add(pixel);							
				}
			}
			
			if (initPixel.y - 1 >= 0) {
				Pixel pixel = new Pixel(initPixel.x, initPixel.y-1);
				if (isNewPixel[pixel.x][pixel.y]) {
					expanded.Add(pixel);							
				}
			} 

			Pixel left;
			if (initPixel.x - 1 >= 0) {
				left = new Pixel(initPixel.x - 1, initPixel.y);
			} else {
				left = new Pixel(width - 1, initPixel.y);
			}

			if(isNewPixel[left.x][left.y]) {
				expanded.Add(left);
			}
				
			Pixel right;
			if (initPixel.x + 1 < width) {
				right = new Pixel(initPixel.x + 1, initPixel.y);
			} else {
				right = new Pixel(0, initPixel.y);
			}

			if(isNewPixel[right.x][right.y]) {
				expanded.Add(right);
			}
			
			return expanded;
		}

		/// <summary>
		/// Copies the whole colour layer into the texture, which also paints over the cursor, so
		/// updateMap redraws the cursor afterwards.
		/// </summary>
		private void updateMapTexture() {
			if (!initialized) {
				return;
			}

			for(int i = 0 ; i < width; i ++) {
				for(int j = 0; j < height; j ++) {
					texture2d.SetPixel(i, j, mapLayer[i][j]);
				}
			}

			texture2d.Apply();
		}

		public void updateCursorTexture() {
			if (!initialized) {
				return;
			}			

			foreach (Pixel pixel in cursor.pixels) {
				texture2d.SetPixel(pixel.x, pixel.y, cursor.cursorColor);
			}

			texture2d.Apply ();
		}

		public void updateCursor() {
			if (!initialized) {
				return;
			}

			//erase the old cursor
			foreach (Pixel pixel in cursor.pixels) {
				if (pixel.x > mapLayer.Length - 1 || pixel.y > mapLayer [pixel.x].Length - 1)
					continue;

				texture2d.SetPixel(pixel.x, pixel.y, mapLayer[pixel.x][pixel.y]);
			}

			cursor.update (getCameraPos ());

			updateCursorTexture ();
		}

		public Texture2D getTexture(){
			return texture2d;
		}
		
		/// <summary>
		/// Draws a border edge in degree space. When the two phi values differ by more than 180,
		/// the edge crosses the 0/360 seam, so it is drawn twice with one end shifted by 360, and
		/// drawLine clips whatever falls off the texture. For example, phi 350 and 10 give lines
		/// from 350 to 370 and from -10 to 10, leaving the pieces 350 to 359 and 0 to 10.
		/// </summary>
		private void linkTwoVertices(Vertex v1, Vertex v2, Color color){

			int phiDegree1 = (int)System.Math.Round (v1.getCoordinate ().getPhiDegree ());
			int thetaDegree1 = (int)System.Math.Round(v1.getCoordinate().getThetaDegree());
			
			int phiDegree2 = (int)System.Math.Round(v2.getCoordinate().getPhiDegree());
			int thetaDegree2 = (int)System.Math.Round(v2.getCoordinate().getThetaDegree());
			
			if(System.Math.Abs(phiDegree1 - phiDegree2) > 180) {
				//try to draw the edge another way
				if(phiDegree1 > phiDegree2) {
					drawLine(phiDegree1, phiDegree2 + 360, thetaDegree1, thetaDegree2, color);
					drawLine(phiDegree1 - 360, phiDegree2, thetaDegree1, thetaDegree2, color);
				}else {
					drawLine(phiDegree1 + 360, phiDegree2, thetaDegree1, thetaDegree2, color);
					drawLine(phiDegree1, phiDegree2 - 360, thetaDegree1, thetaDegree2, color);
				}
			}else {
				drawLine(phiDegree1, phiDegree2, thetaDegree1, thetaDegree2, color);
			}
		}
		
		/// <summary>
		/// Rasterizes the line with Bresenham in pixel space, skips points outside the texture, and
		/// marks the rest as claimed so no fill crosses the line.
		/// </summary>
		private void drawLine(int phiDegree1, int phiDegree2, int thetaDegree1, int thetaDegree2, Color color){
			Pixel pixelCoord1 = getTextureCoordinate (phiDegree1, thetaDegree1);
			Pixel pixelCoord2 = getTextureCoordinate (phiDegree2, thetaDegree2);
			
			List<int[]> pixels = BresenhamLine.getLinePixels(pixelCoord1.x, pixelCoord2.x, pixelCoord1.y, pixelCoord2.y);
			foreach (int[] coord in pixels){
				if (coord[0] < 0 || coord[0] >= width || coord[1] < 0 || coord[1] >= height) {
					continue;
				}
				isNewPixel [coord [0]] [coord [1]] = false;
				mapLayer [coord [0]] [coord [1]] = color;
			}
			
		}

		// get the x and y coordinate of array which is corresponding to the degree in the UV sphere coordinate system
		private Pixel getTextureCoordinate(int phiDegree, int thetaDegree){
			// At level 1, phi 45 and theta 90 map to pixel (45, 90).
			return new Pixel (phiDegree * RESOLUTION_LEVEL, thetaDegree * RESOLUTION_LEVEL);
		}
	}
}
