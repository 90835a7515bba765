using UnityEngine;

namespace Ellavex
{
	/// <summary>
	/// Finds the active T in the scene, or creates one on a new GameObject kept across scene loads.
	/// </summary>
	public class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T sharedInstance;

		public static T Instance {
			get {
				if (sharedInstance == null) {
					sharedInstance = FindObjectOfType<T>();
					if (sharedInstance == null) {
						GameObject holder = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(holder);
						sharedInstance = holder.AddComponent<T>();
					}
				}
				return sharedInstance;
			}
		}

		public static T instance {
			get { return Instance; }
		}
	}
}
