using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice
{
    public class BuckyBall3
    {
		LoadingBar loadingBar;

		/// <summary>
		/// Holds the bar that building this ball reports progress to.
		/// </summary>
		public BuckyBall3(LoadingBar loadingBar)
		{
			this.loadingBar = loadingBar;
		}

		/// <summary>
		/// Each icosahedron edge is cut into N parts, which gives 10*N*N+2 tiles (642).
		/// </summary>
		private const int N = 8;
		/// <summary>
		/// Tilt of the icosahedron about X (radians), found by trial: no tile centre or corner then
		/// rounds to phi 360 or theta 180 in whole degrees, which the minimaps cannot draw.
		/// </summary>
		private const double TILT = 0.34;
		private Dictionary<int, Polygon> tiles;

		/// <summary>
		/// Built on the first call: a Goldberg polyhedron, the dual of an icosahedron whose faces
		/// are cut into N*N triangles. Every grid point becomes a tile (the 12 icosahedron corners
		/// become pentagons) and every small triangle a tile corner. Keys are the tile ids 0..n-1.
		/// </summary>
		public Dictionary<int, Polygon> getTiles()
		{
			if (tiles == null) {
				generate();
			}
			return tiles;
		}

		/// <summary>
		/// A bar made without these subtasks (the BuckyBallTest scene's) gets no reports.
		/// </summary>
		private void report(string subTask, float progress)
		{
			if (loadingBar.hasSubTask(subTask)) {
				loadingBar.update(subTask, progress);
			}
		}

		private void generate()
		{
			List<Vector3> corners = new List<Vector3>();
			corners.Add(tilt(0, 0, 1));
			double ringZ = 1 / Math.Sqrt(5);
			for (int ring = 0; ring < 2; ring++) {
				for (int i = 0; i < 5; i++) {
					double phi = (i * 72 + ring * 36) * Math.PI / 180;
					corners.Add(tilt(2 * ringZ * Math.Cos(phi), 2 * ringZ * Math.Sin(phi), ring == 0 ? ringZ : -ringZ));
				}
			}
			corners.Add(tilt(0, 0, -1));
			List<int[]> faces = new List<int[]>();
			for (int i = 0; i < 5; i++) {
				int j = (i + 1) % 5;
				faces.Add(new int[] {0, 1 + i, 1 + j});
				faces.Add(new int[] {1 + i, 6 + i, 1 + j});
				faces.Add(new int[] {1 + j, 6 + i, 6 + j});
				faces.Add(new int[] {11, 6 + j, 6 + i});
			}

			// Grid points are keyed by their weights on the icosahedron corners, so a point on a
			// shared edge or corner is made once.
			Dictionary<string, int> pointIds = new Dictionary<string, int>();
			List<Vector3> points = new List<Vector3>();
			List<int[]> triangles = new List<int[]>();
			for (int f = 0; f < faces.Count; f++) {
				int[] face = faces[f];
				int[,] grid = new int[N + 1, N + 1];
				for (int i = 0; i <= N; i++) {
					for (int j = 0; i + j <= N; j++) {
						grid[i, j] = getPoint(face, new int[] {N - i - j, i, j}, corners, pointIds, points);
					}
				}
				for (int i = 0; i < N; i++) {
					for (int j = 0; i + j < N; j++) {
						triangles.Add(new int[] {grid[i, j], grid[i + 1, j], grid[i, j + 1]});
						if (i + j < N - 1) {
							triangles.Add(new int[] {grid[i + 1, j], grid[i + 1, j + 1], grid[i, j + 1]});
						}
					}
				}
				report("generateBuckyBall", (f + 1) / (float)faces.Count * 0.5f);
			}

			// Each small triangle's centre is a tile corner. The corners around a grid point,
			// sorted by angle in its tangent plane, make the tile counter-clockwise from outside.
			List<Vertex> vertices = new List<Vertex>();
			List<int>[] around = new List<int>[points.Count];
			for (int p = 0; p < points.Count; p++) {
				around[p] = new List<int>();
			}
			for (int t = 0; t < triangles.Count; t++) {
				int[] tri = triangles[t];
				vertices.Add(new Vertex(t, (points[tri[0]] + points[tri[1]] + points[tri[2]]).normalized));
				foreach (int p in tri) {
					around[p].Add(t);
				}
			}
			tiles = new Dictionary<int, Polygon>();
			for (int p = 0; p < points.Count; p++) {
				Vector3 normal = points[p];
				Vector3 u = Vector3.Cross(normal, Math.Abs(normal.z) < 0.9f ? Vector3.forward : Vector3.right).normalized;
				Vector3 w = Vector3.Cross(normal, u);
				List<int> ring = around[p];
				ring.Sort((a, b) => angle(vertices[a].getVector3(), u, w).CompareTo(angle(vertices[b].getVector3(), u, w)));
				List<Vertex> tileVertices = new List<Vertex>();
				foreach (int t in ring) {
					tileVertices.Add(vertices[t]);
				}
				tiles[p] = new Polygon(p, tileVertices);
				if (p % 64 == 0) {
					report("generateBuckyBall", 0.5f + 0.5f * p / points.Count);
				}
			}
			report("generateBuckyBall", 1f);
			connectTiles();
		}

		private static Vector3 tilt(double x, double y, double z)
		{
			return new Vector3((float)x, (float)(y * Math.Cos(TILT) - z * Math.Sin(TILT)), (float)(y * Math.Sin(TILT) + z * Math.Cos(TILT)));
		}

		private static double angle(Vector3 v, Vector3 u, Vector3 w)
		{
			return Math.Atan2(Vector3.Dot(v, w), Vector3.Dot(v, u));
		}

		private static int getPoint(int[] face, int[] weights, List<Vector3> corners, Dictionary<string, int> pointIds, List<Vector3> points)
		{
			SortedDictionary<int, int> parts = new SortedDictionary<int, int>();
			Vector3 sum = Vector3.zero;
			for (int k = 0; k < 3; k++) {
				if (weights[k] > 0) {
					parts[face[k]] = weights[k];
					sum += corners[face[k]] * weights[k];
				}
			}
			string key = string.Empty;
			foreach (KeyValuePair<int, int> part in parts) {
				key += part.Key + ":" + part.Value + ";";
			}
			int id;
			if (!pointIds.TryGetValue(key, out id)) {
				id = points.Count;
				pointIds[key] = id;
				points.Add(sum.normalized);
			}
			return id;
		}

		/// <summary>
		/// Tiles are neighbours across an edge whose id is the other's reverse id. Levels are then
		/// found breadth first from the pentagons.
		/// </summary>
		private void connectTiles()
		{
			Dictionary<string, Polygon> tileByEdge = new Dictionary<string, Polygon>();
			foreach (Polygon tile in tiles.Values) {
				foreach (Edge edge in tile.getEdges()) {
					tileByEdge[edge.getId()] = tile;
				}
			}
			List<Polygon> current = new List<Polygon>();
			foreach (Polygon tile in tiles.Values) {
				foreach (Edge edge in tile.getEdges()) {
					tile.addNeighbour(tileByEdge[edge.getReverseId()]);
				}
				if (tile.getVertices().Count == 5) {
					tile.setTileLevel(0);
					current.Add(tile);
				}
				if (tile.getId() % 64 == 0) {
					report("connectTiles", 0.8f * tile.getId() / tiles.Count);
				}
			}
			for (int level = 1; current.Count > 0; level++) {
				List<Polygon> next = new List<Polygon>();
				foreach (Polygon tile in current) {
					foreach (Polygon neighbour in tile.getNeighbours()) {
						if (neighbour.getTileLevel() < 0) {
							neighbour.setTileLevel(level);
							next.Add(neighbour);
						}
					}
				}
				current = next;
			}
			report("connectTiles", 1f);
		}
    }
}
