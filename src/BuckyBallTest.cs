/*
 * Builds a BuckyBall3 at start-up and places a small cube at the centre of every tile whose level
 * is 0 or 1. It then logs how many cubes it placed.
 */
using UnityEngine;

namespace WarOfDice{
public class BuckyBallTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		initFromBuckyBall3();
	}
	private void initFromBuckyBall3(){
		BuckyBall3 buckyBall = new BuckyBall3(new LoadingBar(string.Empty, 0, 0, 0, Color.clear, Color.clear));
		Material xAxis = Resources.Load("xAxis") as Material;
		int counter = 0;
		// mark tiles
		foreach(Polygon tile in buckyBall.getTiles().Values){
			if(tile.getTileLevel() < 2 && tile.getTileLevel() >= 0){
				GameObject tileCenterGO = GameObject.CreatePrimitive(PrimitiveType.Cube);
				tileCenterGO.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				// Each cube is a tenth of a unit wide and sits at the point GeoUtils.getCenter
				// computes from the tile's vertices.
				tileCenterGO.transform.position = GeoUtils.getCenter(tile.getVertices());
				counter++;
			}
		}
		Debug.Log(counter + " polygons marked");
	}
	// Update is called once per frame
	void Update () {
	
	}
}
}
