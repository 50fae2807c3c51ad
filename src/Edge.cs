namespace WarOfDice{
	/// <summary>
	/// A directed tile edge from V1 to V2. The neighbouring tile walks the same segment the other
	/// way, so its copy's id equals this edge's reverse id. area1 is the owning area and area2 the
	/// area across, both set by Area.updateAreaBorder.
	/// </summary>
	public class Edge{
		private Vertex v1;
		private Vertex v2;
		private string id;
		private string reverseId;
		public Area area1;
		public Area area2;

		public Edge(Vertex v1, Vertex v2){
			this.v1 = v1;
			this.v2 = v2;
			id = v1.getId() + "_" + v2.getId();
			reverseId = v2.getId() + "_" + v1.getId();
		}

		public Vertex getV1(){
			return v1;
		}

		public Vertex getV2(){
			return v2;
		}

		public string getId(){
			return id;
		}

		public string getReverseId(){
			return reverseId;
		}

		public override string ToString(){
			return "[Edge(id:" + id + ")(area1:" + area1 + ")(area2:" + area2 + ")]";
		}
	}
}
