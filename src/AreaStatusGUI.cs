using UnityEngine;
using System.Collections.Generic;

namespace WarOfDice
{
	public class AreaStatusGUI{
		private static Texture2D LANDMINE_ICON =Resources.Load("bomb") as Texture2D;
		private Texture2D areaStatusBarTexture;
		private Texture2D areaStatusBarFogOfWarTexture;
		private Color backgroundColor;
		/// <summary>
		/// Four anchor points indexed by dice count, with counts of 3 or more sharing the last one.
		/// </summary>
		public List<Vector3> positions; // 4 positions of the status bar
		
		private GUIStyle labelStyle;
		
		public AreaStatusGUI(List<Vector3> positions){
			this.positions = positions;
			labelStyle = new GUIStyle(GUIConfig.guiSkin.label);
			labelStyle.fontSize = 16;
			labelStyle.alignment = TextAnchor.MiddleCenter;
			backgroundColor = Color.Lerp (Color.black, Color.white, 0.3f);
			backgroundColor.a = 0.5f;

			areaStatusBarFogOfWarTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);
			areaStatusBarFogOfWarTexture.SetPixel(0, 0, backgroundColor);

			areaStatusBarFogOfWarTexture.Apply();
		}
		
		public void onGUI(GameStateTracker gameStateTracker, Area area){
			int barPosIdx = 0;
			int diceCount = gameStateTracker.getAreaPopulation(area);
			
			// A negative count keeps index 0.
			if(diceCount > 3){
				barPosIdx = 3;
			}else if(diceCount >= 0){
				barPosIdx = diceCount;
			}
			
			// updateStatus must run before onGUI, because that call builds this texture.
			if(areaStatusBarTexture == null){
				throw new System.Exception("areaStatusBarTexture == null");
			}
			Player owner = gameStateTracker.getAreaOwner(area);
			
			Vector2 statusLabelPos = getLabelPos(barPosIdx);
			// The dice count is hidden on fog-of-war maps unless a human player owns the area or
			// one of its neighbours.
			bool hasFogOfWar = Maps.getCurrentMapConfig().getHasFogOfWar() && !gameStateTracker.isAreaOrNeighbourOwnedByHumanPlayer(area);
			string statusLabelText = owner.getDisplayName() ;
			// add diceCount if player has clear vision of this area
			if(! hasFogOfWar){
				statusLabelText += ": " + diceCount.ToString();
			}
			int statusBarWidth = Mathf.RoundToInt(labelStyle.CalcSize(new GUIContent(statusLabelText)).x) + 10;
			int statusBarHeight = 25;
			
			int statusBarLeftUpX = (int)statusLabelPos.x - statusBarWidth/2;
			int statusBarLeftUpY = (int)statusLabelPos.y - statusBarHeight/2 ;
			
			Rect statusBarRect = new Rect(statusBarLeftUpX, statusBarLeftUpY, statusBarWidth, statusBarHeight);
			if(hasFogOfWar){
				GUI.DrawTexture(statusBarRect, areaStatusBarFogOfWarTexture);
			}else{
				GUI.DrawTexture(statusBarRect, areaStatusBarTexture);
			}
			
			GUI.Label(statusBarRect, statusLabelText, labelStyle);
		}
		
		
		private Vector2 getLabelPos(int posIdx){
			// The anchor is pushed 2% out from the globe's centre so the label sits above the
			// surface.
			Vector3 diceLabel3d = (positions[posIdx] * 1.02f);
			Vector3 viewportPos = Camera.main.WorldToViewportPoint(diceLabel3d); // z is the depth
			
			float z = viewportPos.z;
			
			//get position of viewport relative to center of screen
			Vector3 pointToCenter = new Vector3(viewportPos.x, viewportPos.y, 0f);
			Vector3 camDir = (pointToCenter - new Vector3(0.5f, 0.5f, 0f)).normalized;
			
			//prevent icon appearing in the center of the screen
			float alpha = Vector3.Dot(diceLabel3d.normalized, Camera.main.transform.position.normalized);//dot product of two unit vectors = cos of angle between
			viewportPos += (camDir * alpha * 0.04f);
			
			// The depth is negated before ViewportToWorldPoint. GUIConfig.worldToScreen works on
			// the result.
			viewportPos.z = -z;
			
			
			
			Vector3 worldPos = Camera.main.ViewportToWorldPoint(viewportPos);
			return GUIConfig.worldToScreen(worldPos);
		}
		
		// each postion can map to an areaStatusBar
		public void updateStatus(GameStateTracker gameStateTracker, Area area){
			int diceCount = gameStateTracker.getAreaPopulation(area);
			int capacity = area.capacity;
			updateTexture2d(diceCount, capacity, gameStateTracker.getAreaOwner(area).getColor());
		}
		
		/// <summary>
		/// Builds a texture one pixel per unit of capacity and 5 rows tall. Row 4 fills the first
		/// diceCount pixels with the owner's colour and the rest with black, so 3 of 8 gives 3
		/// coloured and 5 black. A new texture is made on every call, and the previous one is
		/// destroyed.
		/// </summary>
		private void updateTexture2d(int diceCount, int capacity, Color color){
			int textureWidth = capacity;
			int textureHeight = 5;
			Object.Destroy(areaStatusBarTexture);
			areaStatusBarTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false, false);
			for(int i = 0; i < textureWidth; i++){
				// the last row shows the dice in the colour of the occupying player
				for(int j = 0; j < textureHeight; j++){
					Color diceCol;
					if(j == (textureHeight - 1)){
						if(i < diceCount){
							diceCol = color;
						}else{
							diceCol = Color.black;
						}
					}else{
						diceCol = backgroundColor;
					}
					areaStatusBarTexture.SetPixel(i, j, diceCol);
				}
			}
			areaStatusBarTexture.Apply();
		}
		
	}
}
