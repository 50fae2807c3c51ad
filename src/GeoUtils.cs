using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	public static class GeoUtils{
		/// <summary>
		/// Chains the edges from the first one (each edge's V2 is the next edge's V1) until the
		/// chain closes. Only that one loop is returned, so a caller can compare counts to find
		/// edges that belong to other loops.
		/// </summary>
		public static List<Edge> calculateEdgeLoop(List<Edge> edges){
			List<Edge> loop = new List<Edge>();
			if(edges.Count == 0){
				return loop;
			}
			Dictionary<Vertex, Edge> edgeFrom = new Dictionary<Vertex, Edge>();
			foreach(Edge edge in edges){
				edgeFrom[edge.getV1()] = edge;
			}
			Edge current = edges[0];
			while(current != null && loop.Count < edges.Count){
				loop.Add(current);
				if(!edgeFrom.TryGetValue(current.getV2(), out current) || current == edges[0]){
					break;
				}
			}
			return loop;
		}

		/// <summary>
		/// True when the point's spot on the unit sphere faces away from the main camera, beyond
		/// the horizon seen from there. Main thread only.
		/// </summary>
		public static bool isBlockedByPlanet(Vector3 position){
			return Vector3.Dot(position.normalized, Camera.main.transform.position) < 1f;
		}

		/// <summary>
		/// The mean of the vertices, projected onto the unit sphere.
		/// </summary>
		public static Vector3 getCenter(List<Vertex> vertices){
			Vector3 sum = Vector3.zero;
			foreach(Vertex vertex in vertices){
				sum += vertex.getVector3();
			}
			return sum.normalized;
		}

		/// <summary>
		/// Great-circle angle between the directions of a and b, in radians (0..π).
		/// </summary>
		public static float calculateCentralAngle(Vector3 a, Vector3 b){
			return (float)Math.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f));
		}
	}
}
