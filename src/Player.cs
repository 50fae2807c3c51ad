using UnityEngine;

namespace WarOfDice{
	/**
	 * Represents user/ai in the game.
	 * AI doesn't have UI, so UI member is null object.
	 */
	public class Player{

		public enum Role{Attacker, Defender, None}

		/// <summary>
		/// Name list for computer players.
		/// </summary>
		public static string[] COMPUTER_PLAYER_NAMES =  new string[] {
			"Gilbert", "Galilei", "Snell", "Newton", "Bernoulli", "Euler", "Cavendish",
			"Lagrange", "Fourier", "Gauss", "Doppler", "Joule", "Kelvin",
			"Maxwell", "Gibbs", "Boltzmann", "Tesla", "Bohr", "Schrodinger", "Raman",
			"Heisenberg" };

		private int id;
		private Color color;
		private Color diceDotColor;

		public bool isHuman;

		private Armory armory = new Armory();

		/*
		 * To avoid creating multiple AIs, each player should contain
		 * reference to one AI.
		 * We will need to use variations of three AIs based on user settings.
		 */
		public AI advancedAI;
		public AI greedyAI;
		public ReinforcementAI reinforcementAI;

		//no menu UI in AI object
		public PlayerUI playerUI;

		//message that will be displayed in GUI separately from playerUI's GUI
		public GUIMovementCollection guiMovementCollection = 
			new GUIMovementCollection();

		private string displayName;

		public Player(int id, Color color, Color diceDotColor, string displayName){
			this.id = id;
			this.color = color;
			this.diceDotColor = diceDotColor;
			this.displayName = displayName;
		}

		public int getId(){
			return id;
		}

		/// <summary>
		/// 70% of the way toward white, e.g. pure red becomes (1, 0.7, 0.7).
		/// </summary>
		public Color getAreaColor(){
			return Color.Lerp(color, Color.white, 0.7f);
		}

		public Color getAreaColorSelected(){
			return color;
		}

		public Color getColor(){
			return color;
		}

		public Color getDiceDotColor(){
			return diceDotColor;
		}

		/// <summary>
		/// Equality uses id only, which matches the hash, so players can be dictionary keys.
		/// Casting a non-Player throws.
		/// </summary>
		public override bool Equals(object obj){
			return id == ((Player) obj).getId();
		}

		public override string ToString(){
			string result = "[Player(id:" + id + ")]";

			if(isHuman){
				result += "You";
			}else{
				result += "AI";
			}
			
			return result;
		}

		public void setDisplayName(string displayName){
			this.displayName = displayName;
		}

		public string getDisplayName(){
			// Any negative id is treated as the neutral side, whatever name is stored.
			if(id < 0){
				return "Neutral";
			}

			return displayName;
		}

		public override int GetHashCode(){
			return id.GetHashCode();
		}

		public Armory getArmory(){
			return armory;
		}
	}
}
