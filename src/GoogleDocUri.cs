using System;

/// <summary>
/// A sheet exported as tab-separated text; the address is read from the environment key urlKey.
/// </summary>
[Serializable]
public class GoogleDocUri {
	public string name;
	public string urlKey;

	public string url() {
		return EnvironmentController.stringForKey(urlKey);
	}
}
