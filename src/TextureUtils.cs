/*
 * Makes new tinted or greyscale copies of a texture, texel by texel, keeping the source's size and
 * name.
 */
using UnityEngine;

namespace WarOfDice{
	public class TextureUtils{

		/// <summary>
		/// A new texture with every texel multiplied by the colour, so a white icon takes the
		/// colour.
		/// </summary>
		public static Texture2D tintImage(Texture2D source, Color color){
			Texture2D result = new Texture2D(source.width, source.height);
			for (int x = 0; x < source.width; x++){
				for (int y = 0; y < source.height; y++){
					Color c = source.GetPixel(x, y);
					result.SetPixel(x, y, new Color(c.r * color.r, c.g * color.g, c.b * color.b, c.a * color.a));
				}
			}
			// Apply pushes the SetPixel writes into the texture.
			result.Apply();
			result.name = source.name;
			return result;
		}

		public static Texture2D toGrayScale(Texture2D source){
			Texture2D result = new Texture2D(source.width, source.height);
			for (int x = 0; x < source.width; x++){
				for (int y = 0; y < source.height; y++){
					Color c = source.GetPixel(x, y);
					// Weighted luma: for example, pure red (1,0,0) gives grey 0.299, while the
					// source alpha is kept.
					float grey = 0.299f * c.r + 0.587f * c.g + 0.114f * c.b;
					result.SetPixel(x, y, new Color(grey, grey, grey, c.a));
				}
			}
			result.Apply();
			result.name = source.name;
			return result;
		}
	}
}
