/*
 * Names of the ten planet maps; the order of NAMES is the index Maps steps through, matching its
 * material list entry by entry.
 */
using System.Collections.Generic;

namespace WarOfDice {
	public class MapName {
		public static string MERCURY = "Mercury";
		public static string VENUS = "Venus";
		public static string EARTH = "Earth";
		public static string MOON = "Moon";
		public static string MARS = "Mars";
		public static string JUPITER = "Jupiter";
		public static string SATURN = "Saturn";
		public static string URANUS = "Uranus";
		public static string NEPTUNE = "Neptune";
		public static string PLUTO = "Pluto";
		public static List<string> NAMES = new List<string>(new string[] {MERCURY, VENUS, EARTH, MOON, MARS, JUPITER, SATURN, URANUS, NEPTUNE, PLUTO});
    }
}
