/*
 * Builds a small world-map texture through HammerProjection's forward and inverse mappings, then
 * recolours it from game state. Construction first draws every area's border edges into a 360x180
 * grid, with one texel per degree of phi and theta at resolution level 1. It then flood-fills each
 * area from its first tile's centre to learn which grid texels belong to it. Finally it
 * inverse-projects every output texel to find the area that texel shows. initGraphics must run
 * before updateMap or updateCursor, because it is the only place that creates the texture and
 * cursor they write. After that, updateMap repaints the area colours and the cursor, and
 * updateCursor alone moves the camera marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace WarOfDice {
    public class HammerProjectionMiniMap : MiniMap {
        /// <summary>
        /// Instance initialisers run after static ones, so RESOLUTION_LEVEL is already 1 here,
        /// giving 360 columns for phi degrees by 180 rows for theta degrees.
        /// </summary>
        private int width = 360 * RESOLUTION_LEVEL;
        private int height = 180 * RESOLUTION_LEVEL;
        /// <summary>
        /// Texels per degree on both axes; every degree-to-texel and projected-unit-to-texel
        /// conversion below multiplies by it.
        /// </summary>
        private static int RESOLUTION_LEVEL = 1;
        private static Color BORDER_COLOR = Color.black;
        /// <summary>
        /// Alpha given to every area colour in updateMap, so area texels are partly transparent
        /// while black border and outline texels keep full opacity.
        /// </summary>
        private static float ALPHA = 0.7f;
        /// <summary>
        /// Created only by initGraphics; the update methods use it and assume it exists once
        /// initialized is true.
        /// </summary>
        private Texture2D texture2d;
        /**
         * Miniature of the original map before it gets projected into hammer projection.
         */
        private Color[][] mapLayer;
        /**
         * Color value after hammer projection and updated by game states (area ownership, area selection, area locked, etc).
         */
        private Color[][] hammerProjectionLayer;
        /**
         * For map drawing.
         */
        private bool[][] isNewPixel;
        /**
         * Area to pixels map of the map before hammer projection.
         */
        private Dictionary<Area, List<Pixel>> areaPixels;
        /**
         * Pixel to area map of the map before hammer projection.
         */
        private Dictionary<Pixel, Area> originalPixelAreaMap;
        /**
         * Area to pixels map after hammer projection.
         */
        private Dictionary<Area, List<Pixel>> hammerProjectionAreaPixels;
        /**
         * Border pixels of all areas.
         */
        private List<Pixel> hammerProjectionAreaBorderPixels;
        private IMap map;
        /// <summary>
        /// Holds the texels of the current camera marker; updateCursor restores them from
        /// hammerProjectionLayer before moving it.
        /// </summary>
        private MinimapCursor cursor;
        /**
         * projectionBoundary[i] is the max Y for all pixels with X == i.
         */
        private int[] projectionBoundary;
        private GameStateTracker gameStateTracker;
        /// <summary>
        /// Set only at the end of the constructor, so the updateMap call made inside initMap skips
        /// the texture and cursor steps, which would otherwise touch a texture and cursor that do
        /// not yet exist.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// initMap reports the generateMiniMap subtask as finished on this bar, so that subtask
        /// must be registered on it or the call throws.
        /// </summary>
        private LoadingBar loadingBar;

        /// <summary>
        /// The boundary must be computed before initMap, whose projection pass reads
        /// projectionBoundary for every column.
        /// </summary>
        public HammerProjectionMiniMap(GameObject parent, IMap map, GameStateTracker gameStateTracker, LoadingBar loadingBar) {
            this.map = map;
            this.gameStateTracker = gameStateTracker;
            this.loadingBar = loadingBar;
            mapLayer = createColorArray(width, height);
            hammerProjectionLayer = createColorArray(width, height);
            projectionBoundary = calculateProjectionBoundary();
            initMap();
            initialized = true;
        }

        /// <summary>
        /// Starts the texture fully transparent at width x height, in linear colour space, with no
        /// mipmaps and bilinear filtering; the projected colours arrive on the next updateMap.
        /// </summary>
        public void initGraphics() {
            texture2d = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
            texture2d.filterMode = FilterMode.Bilinear;
            for (int i = 0; i<width; i++) {
                for (int j = 0; j < height; j++) {
                    texture2d.SetPixel(i, j, Color.clear);
                }
            }
            texture2d.Apply();
            // The cursor is a 60-texel square centred on the camera's projected longitude and
            // colatitude.
            cursor = new MinimapCursor(Color.black, getCameraPos(), 60, width, height);
        }

        /// <summary>
        /// Converts the main camera's position to spherical angles and projects them into texel
        /// coordinates, so the marker tracks the camera in the same projection used for the areas.
        /// </summary>
        public Pixel getCameraPos() {
            SphericalCoordinate cameraCoord = SphericalCoordinate.fromVector3(Camera.main.transform.position);
            return getProjectionCoordinate(cameraCoord.getPhiDegree(), cameraCoord.getThetaDegree());
        }

        /// <summary>
        /// Each phase depends on the one before it: border lines must be drawn first, because they
        /// clear isNewPixel and so act as walls for the flood fills, and the pixel-to-area map must
        /// exist before the projection pass looks areas up in it.
        /// </summary>
        private void initMap() {
            Color transparent = Color.clear;
            isNewPixel = new bool[width][];
            for (int i = 0; i < width; i++) {
                isNewPixel[i] = new bool[height];
                for (int j = 0; j<height; j++) {
                    mapLayer[i][j] = transparent;
                    isNewPixel[i][j] = true;
                }
            }
            // All border edges are rasterised before any fill, so each area's region is closed off
            // and the later fills stop at the lines.
            foreach (Area area in map.getAreas()) {
                List<Edge> borderEdgeLoop = area.getBorderEdgeLoop();
                foreach (Edge edge in borderEdgeLoop) {
                    linkTwoVertices(edge.getV1(), edge.getV2(), BORDER_COLOR);
                }
            }
            areaPixels = new Dictionary<Area, List<Pixel>>();
            // The seed is the first tile's centre rounded to whole degrees; texels already claimed
            // by an earlier area or lying on a border line are not new, so each texel ends up in
            // at most one area's list.
            foreach (Area area in map.getAreas()) {
                SphericalCoordinate sphericalCoordinate = SphericalCoordinate.fromVector3(area.geoOrderedTiles[0].getCenter());
                int phiDegree = (int)Math.Round(sphericalCoordinate.getPhiDegree());
                int thetaDegree = (int)Math.Round(sphericalCoordinate.getThetaDegree());
                Pixel initPixel = getTextureCoordinate(phiDegree, thetaDegree);
                findAllAreaPixels(initPixel, area);
            }

            // Inverts areaPixels so the projection pass can find the area of a grid texel; texels
            // on border lines or not reached by any fill have no entry.
            originalPixelAreaMap = new Dictionary<Pixel, Area>();
            foreach (KeyValuePair<Area, List<Pixel>> entry in areaPixels) {
                Area area = entry.Key;
                foreach (Pixel pixel in entry.Value) {
                    originalPixelAreaMap[pixel] = area;
                }
            }
            initHammerProjectionAreaPixels();
            // Runs while initialized is still false, so here it only fills hammerProjectionLayer
            // with area colours.
            updateMap();
            loadingBar.finishTask("generateMiniMap");
        }

        /// <summary>
        /// Area colours come from the current owner; texels that belong to no area keep the black
        /// or clear value set in initHammerProjectionAreaPixels, which is how borders and the
        /// ellipse outline stay visible.
        /// </summary>
        public void updateMap() {
            foreach (KeyValuePair<Area, List<Pixel>> entry in hammerProjectionAreaPixels) {
                Area area = entry.Key;
                foreach (Pixel p in entry.Value) {
                    Color color = gameStateTracker.getAreaOwner(area).getColor();
                    if (area.isLocked || area.isSelected) {
                        // Locked and selected areas are darkened 75% of the way to black.
                        color = Color.Lerp(color, Color.black, 0.75f);
                    }
                    color.a = ALPHA;
                    hammerProjectionLayer[p.x][p.y] = color;
                }
            }

            foreach (Pixel p in hammerProjectionAreaBorderPixels) {
                hammerProjectionLayer[p.x][p.y] = Color.black;
            }
            // The full texture copy wipes the marker, so updateCursor runs afterwards to paint it
            // back at the camera's current position.
            updateMapTexture();
            updateCursor();
        }

        /// <summary>
        /// Jagged array indexed [x][y], so the outer dimension is width and the inner one is
        /// height.
        /// </summary>
        private Color[][] createColorArray(int width, int height) {
            Color[][] colors = new Color[width][];
            for (int i = 0; i < colors.Length; i++) {
                colors[i] = new Color[height];
            }
            return colors;
        }

        /// <summary>
        /// Breadth-first fill in rings: each round appends the whole frontier, marks it used and
        /// collects its still-new neighbours as the next frontier, stopping when none remain. The
        /// seed is not added directly; it joins on the second round when a neighbour expands back
        /// to it, unless it is no longer new. A seed outside the grid yields an empty list.
        /// </summary>
        private void findAllAreaPixels(Pixel initPixel, Area area) {
            areaPixels[area] = new List<Pixel>();
            HashSet<Pixel> queue = new HashSet<Pixel>(expand(initPixel));
            while (queue.Count > 0) {
                areaPixels[area].AddRange(queue);
                foreach (Pixel p in queue) {
                    isNewPixel[p.x][p.y] = false;
                }
                // Marking the whole frontier before expanding, and collecting into a set, stops a
                // texel from being queued twice within a round or across rounds.
                HashSet<Pixel> newQueue = new HashSet<Pixel>();
                foreach (Pixel p in queue) {
                    foreach (Pixel newP in expand(p)) {
                        newQueue.Add(newP);
                    }
                }
                queue = newQueue;
            }
        }

        /// <summary>
        /// Returns up to four neighbours that are still new. Rows stop at the top and bottom, while
        /// columns wrap, so x = 0 and x = width - 1 are neighbours across the 0/360-degree seam;
        /// for example, expanding (0, 5) also checks (359, 5) at resolution level 1.
        /// </summary>
        private List<Pixel> expand(Pixel initPixel) {
            List<Pixel> pixels = new List<Pixel>();
            // Out-of-grid seeds return no neighbours rather than indexing outside the arrays.
            if (initPixel.x < 0 || initPixel.x > isNewPixel.Length - 1 || initPixel.y > isNewPixel[initPixel.x].Length - 1 || initPixel.y < 0) {
                return pixels;
            }

            
            if (initPixel.y + 1 < height) {
                Pixel p = new Pixel(initPixel.x, initPixel.y + 1);
                if (isNewPixel[p.x][p.y]) {
                    pixels.Add(p);
                }
            }
            if (initPixel.y - 1 >= 0) {
                Pixel p = new Pixel(initPixel.x, initPixel.y - 1);
                if (isNewPixel[p.x][p.y]) {
                    pixels.Add(p);
                }
            }
            Pixel p1 = initPixel.x - 1 >= 0 ? new Pixel(initPixel.x - 1, initPixel.y) : new Pixel(width - 1, initPixel.y);
            if (isNewPixel[p1.x][p1.y]) {
                pixels.Add(p1);
            }
            Pixel p2 = initPixel.x + 1 < width ? new Pixel(initPixel.x + 1, initPixel.y) : new Pixel(0, initPixel.y);
            if (isNewPixel[p2.x][p2.y]) {
                pixels.Add(p2);
            }
            return pixels;
        }

        /// <summary>
        /// For every output texel, inverse-projects to a grid texel and classifies it: off the grid
        /// or outside the ellipse becomes clear, the outline rows become black, and interior texels
        /// start black and are recorded under the area that owns their grid texel, if any.
        /// </summary>
        private void initHammerProjectionAreaPixels() {
            hammerProjectionAreaPixels = new Dictionary<Area, List<Pixel>>();
            hammerProjectionAreaBorderPixels = new List<Pixel>();
            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    // The inverse mapping is given the output ranges 0 to width - 1 and 0 to
                    // height - 1; its result is then treated as degrees and scaled to grid texels.
                    Pixel originalP = HammerProjection.fromHammerProjection(x, 0, width - 1, y, 0, height - 1);
                    originalP = getTextureCoordinate(originalP.x, originalP.y);
                    // The ellipse is symmetric about the middle row, so the lower limit mirrors
                    // the upper one: with height 180 and projectionBoundary[x] = 170, rows 10 to
                    // 170 are inside, and rows 10 and 170 form the outline.
                    if (originalP.x < 0 || originalP.x >= width || originalP.y < 0 || originalP.y >= height ||
                        y > projectionBoundary[x] ||
                        y < (height - projectionBoundary[x])) {
                        hammerProjectionLayer[x][y] = Color.clear;
                    } else {
                        if (y == projectionBoundary[x] || y == (height - projectionBoundary[x])) {
                            hammerProjectionLayer[x][y] = Color.black;
                        } else {
                            // Stays black when the grid texel belongs to no area, such as a border
                            // line, since updateMap only repaints texels listed for an area.
                            hammerProjectionLayer[x][y] = Color.black;
                            Pixel originalPixel = new Pixel(originalP.x, originalP.y);
                            if (originalPixelAreaMap.ContainsKey(originalPixel)) {
                                Area originalArea = originalPixelAreaMap[originalPixel];
                                if (!hammerProjectionAreaPixels.ContainsKey(originalArea)) {
                                    hammerProjectionAreaPixels[originalArea] = new List<Pixel>();
                                }
                                hammerProjectionAreaPixels[originalArea].Add(new Pixel(x, y));
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Copies every layer texel into the texture; skipped until construction is complete.
        /// </summary>
        private void updateMapTexture() {
            if (!initialized) {
                return;
            }
            for (int x = 0; x<width; x++) {
                for (int y = 0; y< height; y++) {
                    texture2d.SetPixel(x, y, hammerProjectionLayer[x][y]);
                }
            }
            texture2d.Apply();
        }

        /// <summary>
        /// Paints the cursor onto the texture without touching hammerProjectionLayer, so the layer
        /// always holds the map without the marker.
        /// </summary>
        public void updateCursorTexture() {
            if (!initialized) {
                return;
            }
            foreach (Pixel p in cursor.pixels) {
                texture2d.SetPixel(p.x, p.y, cursor.cursorColor);
            }
            texture2d.Apply();
        }

        /// <summary>
        /// Order matters: the old marker is erased by restoring its texels from the layer, then the
        /// marker moves, then it is painted at the new spot.
        /// </summary>
        public void updateCursor() {
            if (!initialized) {
                return;
            }
            foreach (Pixel p in cursor.pixels) {
                // Texels outside the layer are skipped.
                if (p.x >= 0 && p.x < hammerProjectionLayer.Length && p.y >= 0 && p.y < hammerProjectionLayer[p.x].Length) {
                    texture2d.SetPixel(p.x, p.y, hammerProjectionLayer[p.x][p.y]);
                }
            }
            cursor.update(getCameraPos());

            updateCursorTexture();
        }

        public Texture2D getTexture() {
            return texture2d;
        }

        /// <summary>
        /// Endpoints are rounded to whole degrees. When their phi values differ by more than 180,
        /// the edge is taken to cross the 0/360 seam and is drawn twice, once unwrapped past each
        /// side, and drawLine clips each copy to the grid. For example, phi 358 to 2 draws 358 to
        /// 362, clipped to columns 358 and 359, and -2 to 2, clipped to columns 0 to 2.
        /// </summary>
        private void linkTwoVertices(Vertex v1, Vertex v2, Color color) {
            int phiDegree1 = (int)Math.Round(v1.getCoordinate().getPhiDegree());
            int thetaDegree1 = (int)Math.Round(v1.getCoordinate().getThetaDegree());
            int phiDegree2 = (int)Math.Round(v2.getCoordinate().getPhiDegree());
            int thetaDegree2 = (int)Math.Round(v2.getCoordinate().getThetaDegree());

            //If the two vertices are both around map border, draw 2 different lines
            if (Math.Abs(phiDegree1 - phiDegree2) > 180) {
                if (phiDegree1 > phiDegree2) {
                    drawLine(phiDegree1, phiDegree2 + 360, thetaDegree1, thetaDegree2, color);
                    drawLine(phiDegree1 - 360, phiDegree2, thetaDegree1, thetaDegree2, color);
                } else {
                    drawLine(phiDegree1 + 360, phiDegree2, thetaDegree1, thetaDegree2, color);
                    drawLine(phiDegree1, phiDegree2 - 360, thetaDegree1, thetaDegree2, color);
                }
            } else {
                drawLine(phiDegree1, phiDegree2, thetaDegree1, thetaDegree2, color);
            }
        }

        /// <summary>
        /// Clipped texels are both coloured in mapLayer and marked not new, which is what makes
        /// them walls for findAllAreaPixels.
        /// </summary>
        private void drawLine(int phiDegree1, int phiDegree2, int thetaDegree1, int thetaDegree2, Color color) {
            Pixel p1 = getTextureCoordinate(phiDegree1, thetaDegree1);
            Pixel p2 = getTextureCoordinate(phiDegree2, thetaDegree2);
            List<int[]> coords = BresenhamLine.getLinePixels(p1.x, p2.x, p1.y, p2.y);
            foreach (int[] coord in coords) {
                if (coord[0] >= 0 && coord[0] < width && coord[1] >= 0 && coord[1] < height) {
                    isNewPixel[coord[0]][coord[1]] = false;
                    mapLayer[coord[0]][coord[1]] = color;
                }
            }
        }

        /// <summary>
        /// The projected point is shifted by (3, 1.5) and must fall within 0..6 by 0..3; both axes
        /// are then scaled by 60 texels per unit at resolution level 1. For example, projected (0,
        /// 0) becomes (3, 1.5) and then texel (180, 90), the map centre. Out-of-range values throw
        /// instead of being clamped.
        /// </summary>
        private Pixel getProjectionCoordinate(float phiDegree, float thetaDegree) {
            Vector2 projectedPos = HammerProjection.toHammerProjection(phiDegree, thetaDegree);
            //scale and translate to screen coordinate
            projectedPos += new Vector2(3, 1.5f);
            if (projectedPos.x < 0 || projectedPos.x > 6 || projectedPos.y < 0 || projectedPos.y > 3) {
                throw new Exception("Invalid pos: " + projectedPos);
            }
            Pixel p = new Pixel(Mathf.RoundToInt(projectedPos.x / 3 * 180 * RESOLUTION_LEVEL), Mathf.RoundToInt(projectedPos.y / 3 * 180 * RESOLUTION_LEVEL));
            if (p.x < 0 || p.x > width || p.y < 0 || p.y > height) {
                throw new Exception("Invalid pixel " + p);
            }
            return p;
        }

        /// <summary>
        /// Plain equirectangular mapping: phi degrees give the column and theta degrees the row,
        /// with no wrap or bounds check, so callers check the result.
        /// </summary>
        private Pixel getTextureCoordinate(int phiDegree, int thetaDegree) {
            return new Pixel(phiDegree * RESOLUTION_LEVEL, thetaDegree * RESOLUTION_LEVEL);
        }

        /**
         * Input x for the boundary points those points form. Return corresponding y value. 
         */
        private int interpolate(List<Vector2> boundaryPoints, int x) {
            // Points must be in ascending x. Before the first point, the first y is returned; when
            // x lies between two consecutive points, y is linearly interpolated; once the last
            // point is reached, its y is returned. For example, points (0, 90) and (10, 130) give
            // 110 at x = 5. An empty list throws.
            for (int i = 0; i < boundaryPoints.Count; i++) {
                float xi = boundaryPoints[i].x;
                float yi = boundaryPoints[i].y;
                if (i == 0 && x < xi) {
                    return Mathf.RoundToInt(yi);
                } else if (i == boundaryPoints.Count - 1) {
                    return Mathf.RoundToInt(yi);
                } else {
                    float x2 = boundaryPoints[i + 1].x;
                    if (x >= xi && x <= x2) {
                        float y2 = boundaryPoints[i + 1].y;
                        float y = Mathf.Lerp(yi, y2, (x - xi) / (x2 - xi));
                        return Mathf.RoundToInt(y);
                    }
                }
            }
            throw new Exception("Should not reach here!");
        }

        /// <summary>
        /// The boundary points go through the same shift and 60-texels-per-unit scale as
        /// getProjectionCoordinate, so projectionBoundary lines up with projected texels; one
        /// upper-edge row is then interpolated for each column.
        /// </summary>
        private int[] calculateProjectionBoundary() {
            List<Vector2> originalBoundaryPoints = HammerProjection.getBoundary();
            List<Vector2> boundaryPoints = new List<Vector2>(originalBoundaryPoints.Count);
            foreach (Vector2 point in originalBoundaryPoints) {
                Vector2 translated = point + new Vector2(3, 1.5f);
                float x = translated.x / 3 * 180 * RESOLUTION_LEVEL;
                float y = translated.y / 3 * 180 * RESOLUTION_LEVEL;
                boundaryPoints.Add(new Vector2(x, y));
            }

            //Boundary pixel y 
            int[] boundary = new int[width];
            for (int i = 0; i<boundary.Length; i++) {
                boundary[i] = interpolate(boundaryPoints, i);
            }

            // Any negative row aborts construction, with the offending column in the message.
            for (int i = 0; i < boundary.Length; i++) {
                if (boundary[i] < 0) {
                    throw new Exception("Invalid boundary[" + i + "] " + boundary[i]);
                }
            }

            return boundary;
        }
    }
}
