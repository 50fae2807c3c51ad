/*
 * Holds one player's HUD icons: dice, sword, computer and human images loaded from Resources and
 * tinted with the player's colour once in the constructor, so each getter returns the same texture
 * on every call. The static defaults are white-tinted versions loaded when the class is first
 * used.
 */
using UnityEngine;

namespace WarOfDice
{
	public class PlayerUI {
		public static Texture2D DEFAULT_COMPUTER_ICON = TextureUtils.tintImage((Texture2D)Resources.Load("computer"), Color.white);
		public static Texture2D DEFAULT_HUMAN_ICON = TextureUtils.tintImage((Texture2D)Resources.Load("human"), Color.white);
		public static Texture2D DEFAULT_DICE_ICON = (Texture2D)Resources.Load("dice-icon-white");

		private Player player;
		private Texture2D diceIcon;
		private Texture2D attackerIcon;
		private Texture2D computerIcon;
		private Texture2D humanIcon;
		private int totalNumAreas;
		private GameStateTracker gameStateTracker;

		public PlayerUI(GameStateTracker gameStateTracker, Player player, int totalNumAreas) {
			this.gameStateTracker = gameStateTracker;
			this.player = player;
			this.totalNumAreas = totalNumAreas;
			// The dice icon reuses the already loaded default texture, while the other icons are
			// loaded again from Resources before tinting.
			diceIcon = TextureUtils.tintImage (DEFAULT_DICE_ICON, player.getColor ());
			attackerIcon = TextureUtils.tintImage((Texture2D)Resources.Load("sword"), player.getColor());
			computerIcon = TextureUtils.tintImage((Texture2D)Resources.Load("computer"), player.getColor());
			humanIcon = TextureUtils.tintImage((Texture2D)Resources.Load("human"), player.getColor());
		}

		public Texture2D getDiceIcon() {
			return diceIcon;
		}

		public Texture2D getAttackerIcon() {
			return attackerIcon;
		}

		public Texture2D getComputerIcon() {
			return computerIcon;
		}

		public Texture2D getHumanIcon() {
			return humanIcon;
		}
	}
}
