using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Renders the listed glyphs into the font textures ahead of time, at boot and again when the game
/// unpauses after losing focus.
/// </summary>
public class FontBooter : MonoBehaviour 
{
	[System.Serializable]
	public class CacheFont
	{
		public Font TheFont = null;
		public string FontGlyphsToCache = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		public int MinSizeToCache = 100;
		public int MaxSizeToCache = 100;
		public bool AlsoCacheBoldStyle = false;
	}

	public List<CacheFont> FontsToCache;
	
	public void bootstrap()
	{
		CacheFonts();
		
		// Register for application life events
		NotificationServer.instance.addObserver(gameObject, "AppLostFocus", applicationLostFocus);
	}

    public void prepareForPause()
    {
    }
	
	public void applicationLostFocus()
	{
		// Only one of the two observers is active at a time: focus loss is ignored until the game
		// unpauses.
		NotificationServer.instance.removeObserver(gameObject, "AppLostFocus");
		// Now we wait for the app to regain focus and recache the Fonts
		NotificationServer.instance.addObserver(gameObject, "UnpauseGameNotification",  appDidReturnFromPause);
	}
	
	/// <summary>
	/// Swaps the listeners back so the next loss of focus is caught.
	/// </summary>
	public void appDidReturnFromPause()
	{
		// Reset the focus listeners
		NotificationServer.instance.addObserver(gameObject, "AppLostFocus", applicationLostFocus);
		NotificationServer.instance.removeObserver(gameObject, "UnpauseGameNotification");
		// Don't cache immediately, wait for next update call and then cache
		AnimationHelper.playOnNextFrame(this, ()=>{

			CacheFonts();
		});
	}

	private void CacheFonts()
	{
		// Every size from Max down to Min inclusive is requested. 100 to 90 makes 11 requests, or
		// 22 with bold. If Min is above Max, nothing is cached for that font.
		for( int i = 0; i < FontsToCache.Count; ++i)
		{
			// Start at max size and work downward to take advantage of auto-sizing if we expect enough content to require it
			for( int j = FontsToCache[i].MaxSizeToCache; j >= FontsToCache[i].MinSizeToCache; --j)
			{
				FontsToCache[i].TheFont.RequestCharactersInTexture (FontsToCache[i].FontGlyphsToCache, j, FontStyle.Normal );
				if( FontsToCache[i].AlsoCacheBoldStyle)
				{
					FontsToCache[i].TheFont.RequestCharactersInTexture (FontsToCache[i].FontGlyphsToCache, j, FontStyle.Bold );
				}
			}
		}
	}
}
