// The scenes of the game as the engine's scene files would hold them (the scene files are not
// part of the sources): every scene has a main camera, plus the objects that carry its scripts.
using UnityEngine;
using WarOfDice;

public static class Scenes {
	public static void register () {
		EngineHost.RegisterScene("MainUI", () => {
			createCamera(new Vector3(0, 0, -10));
			MainUI mainUI = new GameObject("MainUI").AddComponent<MainUI>();
			mainUI.guiSkin = new GUISkin();
		});
		EngineHost.RegisterScene("world", () => {
			GameObject planet = new GameObject("DicePlanet");
			planet.AddComponent<AudioSource>();
			CameraControl cameraControl = createCamera(Vector3.zero).AddComponent<CameraControl>();
			cameraControl.target = planet.transform;
			cameraControl.transform.position = new Vector3(cameraControl.desiredDistance, 0, 0);
			Main main = planet.AddComponent<Main>();
			main.cameraObject = cameraControl.gameObject;
			main.guiSkin = new GUISkin();
		});
		EngineHost.RegisterScene("BuckyBallTest", () => {
			createCamera(new Vector3(0, 0, -3));
			new GameObject("BuckyBallTest").AddComponent<BuckyBallTest>();
		});
	}

	static GameObject createCamera (Vector3 position) {
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.position = position;
		return cameraObject;
	}
}
