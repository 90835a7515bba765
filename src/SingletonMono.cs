/*
 * Generic lazy singleton that finds the first scene object of type T and caches it. It logs an
 * error and returns null when none exists.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sharedInstance;
	public  static T instance
	{
		get 
		{
			if(sharedInstance == null)
			{
				sharedInstance =  GameObject.FindObjectOfType<T>();
				if(sharedInstance == null)
				{
					MDebug.LogError("Could not locate a " + typeof(T).ToString() + ". Add one to the scene.",null); 
				}
			}

			return sharedInstance;
		}
	}
}
