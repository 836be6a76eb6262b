/*
 * Runs the load scene alone, with Engine standing in for Unity: LoadScene.Build makes and wires
 * the scene's objects, and Main drives frames. Main checks whether the consent window shows after
 * the first frame and clicks its button. It then steps until the controller's next scene has
 * loaded, noting how many dropping monsters have played their particle effect. Finally it prints
 * the log, saved values, analytics events and loaded scene, and returns 0 only when the next scene
 * was reached.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part for the first scene (the load scene) and no more.
/// </summary>
public static class Program
{
	public static int Main()
	{
		// Set before Build, because the SetActive(true) that ends Build already runs the scene's
		// Awake and OnEnable calls.
		Engine.PrefsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		LoadScene.Build();
		Engine.Step();
		Console.WriteLine("== consent window shown: " + LoadScene.Controller.adAssentWindow.activeSelf);

		LoadScene.Controller.adAssentButton.GetComponent<tk2dUIItem>().SimulateClick();
		int monstersLanded = 0;
		// At most 600 frames, which is 20 seconds at Engine's default FrameTime of 1/30 s;
		// LoadedScene changes only at the end of the frame that requested a load.
		for (int i = 0; i < 600 && Engine.LoadedScene != LoadScene.Controller.nextScene; i++)
		{
			Engine.Step();
			int landed = 0;
			foreach (GameObject mon in LoadScene.Trailer.droppingMonsters)
				if (mon != null && mon.transform.GetChild(0).GetComponent<ParticleSystem>().playCount > 0)
					landed++;
			monstersLanded = Math.Max(monstersLanded, landed);
		}
		Console.WriteLine("== trailer played: company trailer, then " + monstersLanded + " monsters dropped with their effects");

		Console.WriteLine("== log");
		foreach (string line in Engine.Log)
			Console.WriteLine(line);
		Console.WriteLine("== saves the load wrote");
		Console.WriteLine("pet 1 captured: " + Monster.GetCaptureCount(1));
		Console.WriteLine("app version: " + GameDB.LastAppVersion);
		Console.WriteLine("visit day: " + GameDB.GameVisitDay + " (last visit " + GameDB.LastGameVisitDateTime + ")");
		Console.WriteLine("== analytics: " + string.Join(", ", GA.Events));
		Console.WriteLine("== scene asked for: " + Engine.LoadedScene);
		return Engine.LoadedScene == LoadScene.Controller.nextScene ? 0 : 1;
	}
}

/// <summary>
/// The load scene's objects, built and wired as the scene holds them.
/// </summary>
public static class LoadScene
{
	public static LoadSceneController Controller;
	public static LoadSceneTrailerPlayer Trailer;

	public static void Build()
	{
		GameObject scene = new GameObject("LoadScene");
		// Built inactive so that no component wakes while its fields are unset; the final
		// SetActive(true) wakes them all with their references in place.
		scene.SetActive(false);
		new GameObject("Main Camera", typeof(Camera)).transform.parent = scene.transform;

		AppInfo appInfo = Child(scene, "AppInfo").AddComponent<AppInfo>();
		appInfo.appVersionCode = 22;
		appInfo.debugMode = true;
		appInfo.testWarningIndicator = Child(scene, "TestWarningIndicator");

		Controller = Child(scene, "LoadSceneController").AddComponent<LoadSceneController>();
		Trailer = Child(scene, "LoadSceneTrailerPlayer").AddComponent<LoadSceneTrailerPlayer>();
		Controller.nextScene = "MapScene";
		Controller.appInfo = appInfo;
		Controller.trailerPlayer = Trailer;
		Controller.adAssentWindow = Child(scene, "AdAssentWindow");
		Controller.adAssentWindow.SetActive(false);
		Controller.adAssentButton = Child(Controller.adAssentWindow, "OkButton").AddComponent<KpButton>();

		Trailer.loadSceneController = Controller;
		Trailer.ralritraTrailWindow = Child(scene, "RalritraTrailWindow");
		Trailer.ralritraTrailWindow.SetActive(false);
		Trailer.droppingMonstersView = Child(scene, "DroppingMonstersView");
		Trailer.droppingMonstersView.SetActive(false);
		Trailer.introSound = Resources.Load<AudioClip>("Audio/intro");
		Trailer.droppingMonsters = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject mon = Child(Trailer.droppingMonstersView, "Monster" + (i + 1));
			mon.AddComponent<tk2dSprite>().color = Color.black;
			Child(mon, "ItemSet").AddComponent<ParticleSystem>();
			KpAction move = mon.AddComponent<KpAction>();
			move.actionName = "move_from";
			// Moves take 0.5, 0.8 and 1.1 seconds, so the monsters land one after another from 10
			// units above.
			move.time = 0.5f + 0.3f * i;
			move.from = new Vector3(0, 10, 0);
			KpAction color = mon.AddComponent<KpAction>();
			color.actionName = "color_to";
			color.time = 0.3f;
			Trailer.droppingMonsters[i] = mon;
		}
		scene.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
