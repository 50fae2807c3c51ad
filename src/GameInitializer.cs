/*
 * Builds a game on a background thread that weights the loading bar's steps, then creates the
 * GameController and its minimap. Callers poll isInitialized; the getters return null until it is
 * true.
 */
using UnityEngine;
using System.Threading;


namespace WarOfDice{
public class GameInitializer{
	
	private string mapsText;
	
	private int numPlayers;
	
	private bool initialized = false;
	
		private GameController gameController;
		private MiniMap miniMap;
		private GameObject gameObject;

		private LoadingBar loadingBar;
	
	
	public GameInitializer(int numPlayers, GameObject gameObject, LoadingBar loadingBar){
		
		// The asset is loaded here on the calling thread; the worker thread only uses its text.
		TextAsset mapFile = Resources.Load("maps") as TextAsset;
		
		this.mapsText = mapFile.text;
		this.numPlayers = numPlayers;
		this.gameObject = gameObject;
		this.loadingBar = loadingBar;

		initialized = false;
		
		Thread t = new Thread(new ThreadStart(init));
		t.Start();
	}

	private void init(){

		// The weights total 145, so generateBuckyBall, at 70, fills about 48% of the bar.
		loadingBar.addSubTask("generateBuckyBall", 70);
		loadingBar.addSubTask("connectTiles", 30);
		loadingBar.addSubTask("generateMap", 20);
		loadingBar.addSubTask("initPlayers", 5);
		loadingBar.addSubTask("generateMiniMap", 20);
			
		loadingBar.reset();
		
		

		gameController = new GameController(gameObject, numPlayers, mapsText, loadingBar);
		

		
		miniMap = new HammerProjectionMiniMap(gameObject, gameController.map, gameController.getGameStateTracker(), loadingBar);
		
		Thread.Sleep(200);
		
		// This is set last, after both objects exist, so true means both getters return built
		// objects.
		initialized = true;
		
	}
	
	
	
	
	public bool isInitialized(){
		return initialized;
	}
	
	public GameController getGameController(){
		return gameController;
	}
	
	public MiniMap getMiniMap(){
		return miniMap;
	}
}
}
