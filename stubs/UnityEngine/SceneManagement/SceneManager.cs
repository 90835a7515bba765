// Stands in for UnityEngine.SceneManagement: scenes are the host's builders registered with EngineLoop.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scenes load through EngineLoop. The LoadSceneMode argument is ignored, whereas Unity keeps
	/// the open scenes when a scene is loaded with Additive.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
		public int buildIndex { get; }
		public string name { get; }
		public bool IsValid() => buildIndex >= 0;
	}

	public static class SceneManager
	{

		public static Scene GetActiveScene() => EngineLoop.activeScene;
		public static void LoadScene(int sceneBuildIndex) => EngineLoop.LoadScene(sceneBuildIndex);
		public static void LoadScene(string sceneName) => EngineLoop.LoadScene(EngineLoop.SceneIndex(sceneName));
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => EngineLoop.LoadSceneAsync(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => EngineLoop.LoadSceneAsync(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineLoop.LoadSceneAsync(EngineLoop.SceneIndex(sceneName));
	}
}
