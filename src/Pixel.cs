namespace WarOfDice{
	/// <summary>
	/// A texel position. Equal coordinates make equal pixels, so new instances work as dictionary
	/// and hash set keys.
	/// </summary>
	public struct Pixel{
		public readonly int x;
		public readonly int y;

		public Pixel(int x, int y){
			this.x = x;
			this.y = y;
		}

		public override bool Equals(object obj){
			return obj is Pixel && ((Pixel)obj).x == x && ((Pixel)obj).y == y;
		}

		public override int GetHashCode(){
			return x * 7919 + y;
		}

		public override string ToString(){
			return "Pixel(" + x + "," + y + ")";
		}
	}
}
