/*
 * Boot-scene startup. It parks the logo offscreen, bootstraps the build-time settings and the
 * leaderboards, and sets the log level from config. It then waits 1.5 s with the store-demo flag
 * or 3 s otherwise, moves the logo in, waits 0.25 s more, and asynchronously loads scene index 1
 * in place of the boot scene.
 */
using Ellavex;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LoadSceneFromBoot : MonoBehaviour {


	public LogoMover logoMover;

	public BuildTimePrefabulator prefabulator;

	void Start () {
		logoMover.goToOffscreenStart();
		logoMover.hideBackdrop();

		MDebug.LogBlue("[GAMECONTROL] loading build time args..");
		prefabulator.bootstrap();

		// moved from GC1
		MDebug.LogBlue("[GAMECONTROL] starting leaderboards..");
		LeaderboardController.instance.bootstrap();

		if (EnvironmentController.boolForKey("verboseLogging")) {
			MDebug.SetLogLevel(MDebug.LogLevel.debug);
		} else {
			MDebug.SetLogLevel(MDebug.LogLevel.info);
		}

		if (EnvironmentController.boolForKey("isappstoredemo")) {
			StartCoroutine(LoadScene(1.5f, 0.25f));
		} else {
			StartCoroutine(LoadScene(3f, 0.25f));
		}
	}

	IEnumerator LoadScene (float t_logo, float t_back) {
		// do i have to wait... one frame?
		// logo animation?
		yield return new WaitForSeconds(t_logo);

		logoMover.moveIn();

		yield return new WaitForSeconds(t_back);

		// Build index 1 replaces the loaded scenes, and the backdrop fade starts while loading
		// proceeds.
		AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1, UnityEngine.SceneManagement.LoadSceneMode.Single);

		logoMover.fadeInBackdrop();


		

		while (!async.isDone) {
			yield return null;
		}	


		MDebug.LogGreen("[GAME FLOW] main scene loaded");
	}




	

}
