using UnityEngine;

namespace WarOfDice{
	/// <summary>
	/// A tile corner on the unit sphere. Neighbouring tiles share the same Vertex object, and its
	/// id makes up the ids of their edges.
	/// </summary>
	public class Vertex{
		private int id;
		private Vector3 position;
		private SphericalCoordinate coordinate;

		public Vertex(int id, Vector3 position){
			this.id = id;
			this.position = position;
			this.coordinate = SphericalCoordinate.fromVector3(position);
		}

		public int getId(){
			return id;
		}

		public Vector3 getVector3(){
			return position;
		}

		public SphericalCoordinate getCoordinate(){
			return coordinate;
		}
	}
}
