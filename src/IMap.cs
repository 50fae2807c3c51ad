using System.Collections.Generic;

namespace WarOfDice{
	public interface IMap{
		List<Area> getAreas();
		/// <summary>
		/// Returns null for an id that no area has.
		/// </summary>
		Area getAreaById(int id);
		/// <summary>
		/// Gives every area an owner (the neutral player for the rest) and at least one die.
		/// </summary>
		GameStateTracker initPlayersOnMap(List<Player> playerOrder, Player neutral);
	}
}
