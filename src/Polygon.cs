using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// A tile of the planet: a pentagon or hexagon whose vertices run counter-clockwise seen from
	/// outside. Edge i goes from vertex i to vertex i+1, and neighbour i lies across edge i.
	/// </summary>
	public class Polygon{
		private int id;
		private List<Vertex> vertices;
		private List<Edge> edges = new List<Edge>();
		private List<Polygon> neighbours = new List<Polygon>();
		private Vector3 center;
		private Area area;
		private int tileLevel = -1;

		public Polygon(int id, List<Vertex> vertices){
			this.id = id;
			this.vertices = vertices;
			for(int i = 0; i < vertices.Count; i++){
				edges.Add(new Edge(vertices[i], vertices[(i + 1) % vertices.Count]));
			}
			center = GeoUtils.getCenter(vertices);
		}

		public int getId(){
			return id;
		}

		public List<Vertex> getVertices(){
			return vertices;
		}

		public List<Edge> getEdges(){
			return edges;
		}

		public List<Polygon> getNeighbours(){
			return neighbours;
		}

		public void addNeighbour(Polygon neighbour){
			neighbours.Add(neighbour);
		}

		/// <summary>
		/// On the unit sphere.
		/// </summary>
		public Vector3 getCenter(){
			return center;
		}

		public Area getArea(){
			return area;
		}

		public void setArea(Area area){
			this.area = area;
		}

		/// <summary>
		/// Ring distance to the nearest pentagon: 0 for the 12 pentagons, 1 for the hexagons
		/// around them, and so on.
		/// </summary>
		public int getTileLevel(){
			return tileLevel;
		}

		public void setTileLevel(int tileLevel){
			this.tileLevel = tileLevel;
		}

		public override string ToString(){
			return "Polygon" + id;
		}
	}
}
