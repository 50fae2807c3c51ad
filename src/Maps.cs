/*
 * Static registry of map assets and settings, loaded once by the static constructor: a material
 * and icon per map, which maps are selectable, and configs for the selectable ones. A static index
 * tracks the current map, starting from the one GameConfig reports. nextMap and previousMap move
 * it with wrap-around, skip hidden maps and save the choice to GameConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WarOfDice {		
	public class Maps {		
		/// <summary>
		/// Same ten entries in the same order as MapName.NAMES, so one index serves both.
		/// </summary>
		private static string[] MATERIAL_NAMES = new string[] {
				"MercuryMaterial", 
				"VenusMaterial", 
				"EarthMaterial", 
				"MoonMaterial", 
				"MarsMaterial",
		        "JupiterMaterial", 
				"SaturnMaterial", 
				"UranusMaterial", 
				"NeptuneMaterial", 
				"PlutoMaterial"};
		
		private static Dictionary<string, Material> MATERIALS;
		private static Dictionary<string, Texture2D> MAP_ICONS;

		private static Dictionary<string, bool> MAP_VISIBILITY;
		
		private static Dictionary<string, MapConfig> MAP_CONFIGS;

		private static int currentMapIdx = MapName.NAMES.IndexOf(GameConfig.getCurrentMap());

		public Maps ()
		{
		}

		static Maps() {
			MATERIALS = new Dictionary<string, Material>();
			foreach (string name in MATERIAL_NAMES) {
				MATERIALS[name] = Resources.Load(name) as Material;
			}

			MAP_ICONS = new Dictionary<string, Texture2D>();
			foreach (string name in MapName.NAMES) {
				MAP_ICONS[name] = Resources.Load(name + "_icon") as Texture2D;
			}

			MAP_VISIBILITY = new Dictionary<string, bool>();
			MAP_VISIBILITY [MapName.MERCURY] = false;
			MAP_VISIBILITY [MapName.VENUS] = false;
			MAP_VISIBILITY [MapName.EARTH] = true;
			MAP_VISIBILITY [MapName.MOON] = true;
			MAP_VISIBILITY [MapName.MARS] = true;
			MAP_VISIBILITY [MapName.JUPITER] = true;
			MAP_VISIBILITY [MapName.SATURN] = true;
			MAP_VISIBILITY [MapName.URANUS] = false;
			MAP_VISIBILITY [MapName.NEPTUNE] = false;
			MAP_VISIBILITY [MapName.PLUTO] = false;
			
			MAP_CONFIGS = new Dictionary<string, MapConfig>();
			MAP_CONFIGS [MapName.EARTH] = new MapConfig(false, MapConfig.MapType.Concentrated, false, GreedyAI.Difficulty.Easy, 0.8f);
			MAP_CONFIGS [MapName.MOON] = new MapConfig(true, MapConfig.MapType.Concentrated, false, GreedyAI.Difficulty.Normal, 0.5f);
			MAP_CONFIGS [MapName.MARS] = new MapConfig(false, MapConfig.MapType.Scattered, false, GreedyAI.Difficulty.Normal, 0.4f);
			MAP_CONFIGS [MapName.JUPITER] = new MapConfig(false, MapConfig.MapType.Scattered, true, GreedyAI.Difficulty.Normal, 0.3f);
			MAP_CONFIGS [MapName.SATURN] = new MapConfig(true, MapConfig.MapType.Scattered, false, GreedyAI.Difficulty.Normal, 0.25f);			
		}

		public static Material getCurrentMapMaterial () {
			// Builds the material key from the map name, e.g. Mars gives MarsMaterial.
			return MATERIALS[getCurrentMap() + "Material"];
		}

		public static Texture2D getCurrentMapIcon () {
			string currentMap = getCurrentMap();					
			return MAP_ICONS[currentMap];
		}
		
		public static MapConfig getCurrentMapConfig () {
			return getMapConfig (getCurrentMap ());
		}
		
		private static MapConfig getMapConfig (string mapName) {
			// Maps without a config (Mercury, Venus, Uranus, Neptune, Pluto) use Earth's.
			if (!MAP_CONFIGS.ContainsKey(mapName)) {
				return MAP_CONFIGS[MapName.EARTH];
			}
			return MAP_CONFIGS[mapName];
		}

		public static void nextMap()
		{
			currentMapIdx++;
            if (currentMapIdx > MATERIAL_NAMES.Length - 1)
            {
				currentMapIdx = 0;
			}
			// Hidden maps are skipped by stepping again: from Saturn (6), indexes 7, 8, 9 are
			// hidden, 10 wraps to 0, and 0 and 1 are hidden, so Earth (2) is chosen.
			if (!MAP_VISIBILITY[MapName.NAMES[currentMapIdx]]) {
				nextMap ();
			} else {
				GameConfig.setCurrentMap (MapName.NAMES[currentMapIdx]);
			}
		}
		
		public static void previousMap()
		{
			currentMapIdx--;
            if (currentMapIdx < 0)
            {
				currentMapIdx = MATERIAL_NAMES.Length - 1;
			}
			// From Earth (2), 1 and 0 are hidden, -1 wraps to 9, and 9, 8, 7 are hidden, so Saturn
			// (6) is chosen.
			if (!MAP_VISIBILITY[MapName.NAMES[currentMapIdx]]) {				
				previousMap ();
			} else {
				GameConfig.setCurrentMap (MapName.NAMES[currentMapIdx]);
			}
		}

		public static string getCurrentMap () {
			// Ignores the index, so the tutorial plays on Earth with Earth's config.
			if (TutorialController.IS_TUTORIAL) {
				return MapName.EARTH;
			} else {							
				return MapName.NAMES[currentMapIdx];
			}
		}
	}
}
