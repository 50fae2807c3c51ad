namespace WarOfDice{
	/// <summary>
	/// Ordered from slowest to fastest; StateContext compares speeds by this order.
	/// </summary>
	public enum GameSpeed {Normal, Fast, Faster};
}
