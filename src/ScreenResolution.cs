/*
 * Reports UI width and height from a root RectTransform when one is assigned, otherwise from the
 * Screen size. The shared instance is looked up in the scene on first access and then cached.
 */
using UnityEngine;

public class ScreenResolution : MonoBehaviour {

	private static ScreenResolution sharedInstance = null ;

	public static ScreenResolution instance
	{
		get
		{
			if(sharedInstance == null)
				sharedInstance = GameObject.FindObjectOfType<ScreenResolution>();



			return sharedInstance;
		}
	}

	public RectTransform rootUIRect ;
	
	public static int pixelWidth()
	{
		if(instance.rootUIRect == null)
			return Screen.width;
		
		// The rect width is truncated, so 1079.6 becomes 1079.
		return (int)instance.rootUIRect.rect.width;
	}
	
	public static int pixelHeight()
	{
		if(instance.rootUIRect == null)
			return Screen.height;
		
		return (int)instance.rootUIRect.rect.height;
	}
}
