/*
 * Builds a die as a unit cube mesh with a texture drawn in code. The texture is a 4 × 4 grid of
 * 40-pixel cells, and six of those cells form a cross-shaped net, outlined in black and filled
 * with pips in the dot colour. Each cube face samples one net cell through its UV coordinates, so
 * the UVs set in create and the net drawn in createTexture must stay in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;


namespace WarOfDice{
public class SimpleDiceCreator{
	
 
	/**
	 * A simple dice template with vertex & texture mapping info.
	 */
	
	public static GameObject create(Color dieBodyColor, Color dieDotColor){
		// Subtracting the centre puts every corner at ±0.5 on each axis, so the cube spans one
		// unit and turns about its middle.
		Vector3 center = Vector3.one / 2;
		
		Vector3 p0 = new Vector3(0, 0, 0) - center;
		Vector3 p1 = new Vector3(1, 0, 0) - center;
		Vector3 p2 = new Vector3(1, 1, 0) - center;
		Vector3 p3 = new Vector3(0, 1, 0) - center;
		
		Vector3 p4 = new Vector3(0, 0, 1) - center;
		Vector3 p5 = new Vector3(1, 0, 1) - center;
		Vector3 p6 = new Vector3(1, 1, 1) - center;
		Vector3 p7 = new Vector3(0, 1, 1) - center;
		
		GameObject gameObject = new GameObject();
		MeshFilter meshFilter = (MeshFilter) gameObject.AddComponent(typeof(MeshFilter));
		MeshRenderer meshRenderer = (MeshRenderer) gameObject.AddComponent(typeof(MeshRenderer));

		Mesh mesh = new Mesh();
		
		// No vertex is shared between faces, so each face keeps its own UVs and RecalculateNormals
		// gives flat normals per face.
		int size = 6 * 3 * 2; // 6 faces * 2 triangles * 3 vertices

		Vector3[] vertices = new Vector3[size];
		int[] triangles = new int[size];
		Vector2[] uv = new Vector2[size];

		// 1 0 0
		vertices[0] = p5;
		vertices[1] = p1;
		vertices[2] = p2;

		// The +x face samples the cell at u 0.25–0.5, v 0–0.25, which holds one pip.
		uv[0] = new Vector2(0.25f, 0.25f);
		uv[1] = new Vector2(0.25f, 0);
		uv[2] = new Vector2(0.5f, 0);
		
		vertices[3] = p2;
		vertices[4] = p6;
		vertices[5] = p5;

		uv[3] = new Vector2(0.5f, 0);
		uv[4] = new Vector2(0.5f, 0.25f);
		uv[5] = new Vector2(0.25f, 0.25f);
		
		// -1 0 0
		vertices[6] = p0;
		vertices[7] = p4;
		vertices[8] = p7;

		// The -x face samples the cell at u 0.25–0.5, v 0.5–0.75, which holds three pips.
		uv[6] = new Vector2(0.25f, 0.75f);
		uv[7] = new Vector2(0.25f, 0.5f);
		uv[8] = new Vector2(0.5f, 0.5f);
		
		vertices[9] = p7;
		vertices[10] = p3;
		vertices[11] = p0;

		uv[9] = new Vector2(0.5f, 0.5f);
		uv[10] = new Vector2(0.5f, 0.75f);
		uv[11] = new Vector2(0.25f, 0.75f);

		// 0 1 0
		vertices[12] = p7;
		vertices[13] = p6;
		vertices[14] = p2;

		// The +y face samples the cell at u 0.5–0.75, v 0.25–0.5, which holds five pips.
		uv[12] = new Vector2(0.5f, 0.5f);
		uv[13] = new Vector2(0.5f, 0.25f);
		uv[14] = new Vector2(0.75f, 0.25f);
		
		vertices[15] = p2;
		vertices[16] = p3;
		vertices[17] = p7;

		uv[15] = new Vector2(0.75f, 0.25f);
		uv[16] = new Vector2(0.75f, 0.5f);
		uv[17] = new Vector2(0.5f, 0.5f);
		
		// 0 -1 0
		vertices[18] = p0;
		vertices[19] = p1;
		vertices[20] = p5;

		// The -y face samples the cell at u 0–0.25, v 0.25–0.5, which holds six pips.
		uv[18] = new Vector2(0f, 0.5f);
		uv[19] = new Vector2(0f, 0.25f);
		uv[20] = new Vector2(0.25f, 0.25f);
		
		vertices[21] = p5;
		vertices[22] = p4;
		vertices[23] = p0;

		uv[21] = new Vector2(0.25f, 0.25f);
		uv[22] = new Vector2(0.25f, 0.5f);
		uv[23] = new Vector2(0, 0.5f);
		
		// 0 0 1
		vertices[24] = p4;
		vertices[25] = p5;
		vertices[26] = p6;
		
		// The +z face samples the centre cell at u 0.25–0.5, v 0.25–0.5, which holds two pips.
		uv[24] = new Vector2(0.25f, 0.5f);
		uv[25] = new Vector2(0.25f, 0.25f);
		uv[26] = new Vector2(0.5f, 0.25f);
		
		vertices[27] = p6;
		vertices[28] = p7;
		vertices[29] = p4;
		
		uv[27] = new Vector2(0.5f, 0.25f);
		uv[28] = new Vector2(0.5f, 0.5f);
		uv[29] = new Vector2(0.25f, 0.5f);

		// 0 0 -1
		vertices[30] = p1;
		vertices[31] = p0;
		vertices[32] = p3;

		// The -z face samples the cell at u 0.25–0.5, v 0.75–1, which holds four pips.
		uv[30] = new Vector2(0.25f, 1);
		uv[31] = new Vector2(0.25f, 0.75f);
		uv[32] = new Vector2(0.5f, 0.75f);
		
		vertices[33] = p3;
		vertices[34] = p2;
		vertices[35] = p1;
		
		uv[33] = new Vector2(0.5f, 0.75f);
		uv[34] = new Vector2(0.5f, 1);
		uv[35] = new Vector2(0.25f, 1);
		
		// Each triangle has its own three vertices, so the index list is simply 0 to 35 in order.
		for (int i = 0; i < size; i++){
			triangles[i] = i;
		}
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		// Normals and bounds are computed from the vertex and triangle arrays, so both must be
		// assigned first.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		mesh.Optimize();

		meshFilter.mesh = mesh;


		Texture2D t = createTexture(dieBodyColor, dieDotColor);
		// _MainTex is the main texture slot of the renderer's material.
		meshRenderer.material.SetTexture("_MainTex", t);
		
		return gameObject;
	}
	
	public static Texture2D createTexture(Color dieBodyColor, Color dieDotColor){
		
		int size = 40;

		// Four cells of 40 pixels give a 160 × 160 texture, so UV 0.25 lands on pixel 40.
		int texturePixelSize = size * 4;
		
		Texture2D t = new Texture2D(texturePixelSize, texturePixelSize);
		
		for (int i=0; i<texturePixelSize; i++){
			for (int j=0; j<texturePixelSize; j++){
				t.SetPixel(i, j, dieBodyColor);
			}
		}
		
		// The nine segments below trace the outline of the cross-shaped net, matching the UV cells
		// used in create.
		List<Pixel> pixelsToDraw = new List<Pixel>();

			
		// Horizontal lines
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
		    getTexturePixel(0.25f, 0f, texturePixelSize), getTexturePixel(0.5f, 0f, texturePixelSize)));

		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0f, 0.25f, texturePixelSize), getTexturePixel(0.75f, 0.25f, texturePixelSize)));
	
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0f, 0.5f, texturePixelSize), getTexturePixel(0.75f, 0.5f, texturePixelSize)));
	
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0.25f, 0.75f, texturePixelSize), getTexturePixel(0.5f, 0.75f, texturePixelSize)));
		
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0.25f, 1f, texturePixelSize), getTexturePixel(0.5f, 1f, texturePixelSize)));
		
		// Vertical lines
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0f, 0.25f, texturePixelSize), getTexturePixel(0f, 0.5f, texturePixelSize)));
		
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0.25f, 0f, texturePixelSize), getTexturePixel(0.25f, 1f, texturePixelSize)));
		
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0.5f, 0f, texturePixelSize), getTexturePixel(0.5f, 1f, texturePixelSize)));
		
		pixelsToDraw.AddRange(BresenhamLine.getLinePixels(
			getTexturePixel(0.75f, 0.25f, texturePixelSize), getTexturePixel(0.75f, 0.5f, texturePixelSize)));
	

		
		// Each line pixel grows into a 2 × 2 block reaching one pixel right and up, so the lines
		// are 2 pixels thick.
		int lineThickness = 2;
		
		foreach (Pixel p in pixelsToDraw){
			
			for (int i = 0; i < lineThickness; i ++){
				for (int j = 0; j < lineThickness; j ++){
					t.SetPixel(p.x + i, p.y + j, Color.black);
				}
			}
			
		}
		
		
		// Reset pixels to draw
		List<Pixel> dotPixelsToDraw = new List<Pixel>();
		
		// Dots are drawn after the lines, so a dot covers any line it overlaps. The single pip is
		// centred at (0.375 × 160, 0.125 × 160) = (60, 20) and is 8 pixels wide. The two-pip dots
		// are 7 wide, the three- to five-pip dots 6, and the six-pip dots 5.
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.375f, 0.125f, texturePixelSize), 8));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.375f, 0.32142857f, texturePixelSize), 7));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.375f, 0.42857143f, texturePixelSize), 7));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.32142857f, 0.5714286f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.375f, 0.625f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.42857143f, 0.67857146f, texturePixelSize), 6));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.32142857f, 0.8214286f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.32142857f, 0.92857146f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.42857143f, 0.8214286f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.42857143f, 0.92857146f, texturePixelSize), 6));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.5714286f, 0.32142857f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.5714286f, 0.42857143f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.67857146f, 0.32142857f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.67857146f, 0.42857143f, texturePixelSize), 6));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.625f, 0.375f, texturePixelSize), 6));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.083333336f, 0.3f, texturePixelSize), 5));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.083333336f, 0.375f, texturePixelSize), 5));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.083333336f, 0.45f, texturePixelSize), 5));
		
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.16666667f, 0.3f, texturePixelSize), 5));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.16666667f, 0.375f, texturePixelSize), 5));
		dotPixelsToDraw.AddRange(getPixelsForDot(getTexturePixel(0.16666667f, 0.45f, texturePixelSize), 5));

		foreach (Pixel p in dotPixelsToDraw){
			t.SetPixel(p.x, p.y, dieDotColor);
		}
		
		// Apply sends the SetPixel changes to the GPU; without it none of the drawing appears.
		t.filterMode = FilterMode.Bilinear;
		
		t.Apply();

		return t;
	}
	
	private static Pixel getTexturePixel(float x, float y, int fullSize){
		// Rounds to the nearest pixel: 0.32142857 × 160 = 51.43 gives 51.
		int pixelX = (int) Math.Round((double) x * fullSize);
		int pixelY = (int) Math.Round((double) y * fullSize);
		return new Pixel(pixelX, pixelY);
	}
	
	private static List<Pixel> getPixelsForDot(Pixel center, int size){
		List<Pixel> dotPixels = new List<Pixel>();
		
		for (int i = 0; i < size; i ++){
			for (int j = 0; j < size; j ++){
				// Covers a size × size square starting size/2 before the centre. Size 7 spans -3
				// to +3 around it, while size 8 spans -4 to +3, one pixel further left and down.
				dotPixels.Add(new Pixel(center.x - (size/2) + i, center.y - (size/2) + j));
			}
		}
		
		return dotPixels;
	}
}
}
