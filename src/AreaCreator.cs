using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// Main thread: makes one object "area&lt;id&gt;" per area under the planet, with a mesh of its
	/// tiles that is drawn with the map material and hit by taps, and its AreaController.
	/// </summary>
	public class AreaCreator{
		private GameObject dicePlanet;
		private IMap map;

		public AreaCreator(GameObject dicePlanet, IMap map){
			this.dicePlanet = dicePlanet;
			this.map = map;
		}

		public Dictionary<Area, AreaController> createAreaControllers(Material material){
			Dictionary<Area, AreaController> areaControllers = new Dictionary<Area, AreaController>();
			foreach(Area area in map.getAreas()){
				GameObject areaObject = new GameObject("area" + area.getId());
				areaObject.transform.parent = dicePlanet.transform;
				Mesh mesh = createMesh(area);
				areaObject.AddComponent<MeshFilter>().mesh = mesh;
				areaObject.AddComponent<MeshRenderer>().material = material;
				areaObject.AddComponent<MeshCollider>().sharedMesh = mesh;
				areaControllers[area] = new AreaController(area, areaObject, dicePlanet);
			}
			return areaControllers;
		}

		/// <summary>
		/// A fan around each tile's centre. The tile vertices run counter-clockwise seen from
		/// outside, so each triangle lists them the other way round: the engine's front faces are
		/// clockwise. Normals point straight out from the planet.
		/// </summary>
		private static Mesh createMesh(Area area){
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			foreach(Polygon tile in area.getTiles()){
				int center = vertices.Count;
				vertices.Add(tile.getCenter());
				List<Vertex> corners = tile.getVertices();
				for(int i = 0; i < corners.Count; i++){
					vertices.Add(corners[i].getVector3());
					triangles.Add(center);
					triangles.Add(center + 1 + (i + 1) % corners.Count);
					triangles.Add(center + 1 + i);
				}
			}
			Vector3[] normals = new Vector3[vertices.Count];
			for(int i = 0; i < normals.Length; i++){
				normals[i] = vertices[i].normalized;
			}
			Mesh mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.normals = normals;
			return mesh;
		}
	}
}
