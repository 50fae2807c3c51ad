/*
 * Contract for a mini map drawn into a texture, with map and cursor updates.
 */
using UnityEngine;

namespace WarOfDice{
	public interface MiniMap{
		void initGraphics();
		void updateMap();
		void updateCursor();
		Texture2D getTexture();
	}
}
