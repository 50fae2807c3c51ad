/*
 * Loads the four weapon icons from Resources once, in the static constructor, and builds a
 * grayscale copy of each with TextureUtils.toGrayScale. Both tables are keyed by WeaponType and
 * are read by the weapon selection GUI, which shows the grayscale icons for unavailable weapons.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WarOfDice
{
	public class WeaponIcons
	{
		public static Dictionary<WeaponType, Texture2D> ICONS;
		public static Dictionary<WeaponType, Texture2D> ICONS_GRAYSCALE;
		
		public WeaponIcons ()
		{
		}

		static WeaponIcons()
		{
			ICONS = new Dictionary<WeaponType, Texture2D>();
			// Resources.Load returns null when no asset has that name, and the as cast yields null
			// for anything that is not a texture.
			ICONS[WeaponType.Attack] = Resources.Load("attackActionIcon") as Texture2D;
			ICONS[WeaponType.Trap] = Resources.Load("bombTrapIcon") as Texture2D;
			ICONS[WeaponType.Redeploy] = Resources.Load("summonActionIcon") as Texture2D;
			ICONS[WeaponType.Kamikaze] = Resources.Load("kamikazeActionIcon") as Texture2D;
			
			// The grayscale textures are derived from the entries just loaded, so ICONS must be
			// filled first.
			ICONS_GRAYSCALE = new Dictionary<WeaponType, Texture2D>();
			ICONS_GRAYSCALE[WeaponType.Attack] = TextureUtils.toGrayScale(ICONS[WeaponType.Attack]);
			ICONS_GRAYSCALE[WeaponType.Trap] = TextureUtils.toGrayScale(ICONS[WeaponType.Trap]);
			ICONS_GRAYSCALE[WeaponType.Redeploy] = TextureUtils.toGrayScale(ICONS[WeaponType.Redeploy]);
			ICONS_GRAYSCALE[WeaponType.Kamikaze] = TextureUtils.toGrayScale(ICONS[WeaponType.Kamikaze]);
		}
	}
}
