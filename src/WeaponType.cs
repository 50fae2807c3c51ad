namespace WarOfDice{
	/// <summary>
	/// Attack comes first, so a weapon field that was never set means a plain attack. The names
	/// are part of the saved weapon amount keys.
	/// </summary>
	public enum WeaponType {Attack, Trap, Redeploy, Kamikaze};
}
