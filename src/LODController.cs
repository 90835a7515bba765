/*
 * Classifies the device into a DeviceQualityLevel from its GPU name. From that level it sets the
 * frame rate and the explosion quality, and it also sets platform and store flags. bootstrap must
 * run before the properties hold real values: it sets Quality first, seeds ExplosionQuality from
 * it, fills the platform flags from the build-time marketplace flag and stores a comma-free model
 * name for IsIPhoneX. The single scene instance is reached through the static instance property.
 * TV detection is worked out on the first IsTVDevice call and cached in a three-state int.
 */
using UnityEngine;
using System;

public class LODController : MonoBehaviour {
	
    public enum DeviceQualityLevel { Low, Medium, High, Off }

    public BuildTimeConfig buildTimeConfigPrefab;

    public DeviceQualityLevel debugQualityOverride = DeviceQualityLevel.High;

    /// <summary>
    /// Stays empty until bootstrap fills it, so IsIPhoneX returns false before then.
    /// </summary>
    public string DeviceModelName = string.Empty; 

    /// <summary>
    /// Finds the scene's LODController on first access and caches it in sharedInstance. When none
    /// exists it logs an error and returns null, and the search runs again on the next access.
    /// </summary>
    public static LODController instance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = GameObject.FindObjectOfType(typeof(LODController)) as LODController;

                if (sharedInstance == null)
                {
                    MDebug.LogError("Could not locate a LODController object. " +
                       "You have to have exactly one LODController in the scene.");
                }
            }

            return sharedInstance;
        }
    }

	private static LODController sharedInstance = null;

    private bool isIOS;

    private bool isGooglePlay;

    private bool isAmazon;

    private bool isAppleTV;

    // -1 is false
    // 1 is true
    // 0 indicates we don't know yet
    private int isTvDevice;

    private DeviceQualityLevel quality = DeviceQualityLevel.High;

    private DeviceQualityLevel explosionQuality = DeviceQualityLevel.High;


    public DeviceQualityLevel Quality
    {
        get
        {
            return quality;
        }

        private set
        {
            quality = value;
        }
    }

    public DeviceQualityLevel ExplosionQuality
    {
        get
        {
            return explosionQuality;
        }

        // Changes only the in-memory value; setExplosionQuality is the only place in this class
        // that writes the ExplosionQuality pref.
        set
        {
            explosionQuality = value;
        }
    }

    public bool IsIOS
    {
        get
        {
            return isIOS;
        }

        private set
        {
            isIOS = value;
        }
    }

    public bool IsGooglePlay
    {
        get
        {
            return isGooglePlay;
        }

        private set
        {
            isGooglePlay = value;
        }
    }

    public bool IsAmazon
    {
        get
        {
            return isAmazon;
        }

        private set
        {
            isAmazon = value;
        }
    }

    public bool IsAppleTV
    {
        get
        {
            return isAppleTV;
        }

        private set
        {
            isAppleTV = value;
        }
    }


    public void bootstrap()
    {
        // Quality must be set before setExplosionQuality, which copies it as the default on a
        // first run.
        Quality = getQualityLevel(SystemInfo.graphicsDeviceName);
        setExplosionQuality();

        setupPlatform();

        // Low gets 30 fps; Medium, High and Off all get 60.
        if (Quality == DeviceQualityLevel.Low)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }


        DeviceModelName = SystemInfo.deviceModel.Replace(",", "_");

    }

    private void setupPlatform()
    {
        // buildTimeConfigPrefab must be assigned. With the flag's empty default neither
        // IsGooglePlay nor IsAmazon is set, and off Android both stay false whatever the flag
        // says.
        string marketplace = buildTimeConfigPrefab.argStringForFlag("marketplaceforlinking", string.Empty);

        IsIOS = (Application.platform == RuntimePlatform.IPhonePlayer);
        IsGooglePlay = ((Application.platform == RuntimePlatform.Android) && (marketplace == "google"));
        IsAmazon = ((Application.platform == RuntimePlatform.Android) && (marketplace == "amazon"));
        IsAppleTV = (Application.platform == RuntimePlatform.tvOS);
    }

    /// <summary>
    /// Tries IsFireTV, then DetectAndroidTV, then the tvOS platform check, and stores 1 or -1 so
    /// later calls skip all of them; the answer is fixed for the life of the instance.
    /// </summary>
    public bool IsTVDevice()
    {
        if (isTvDevice == 0)
        {
            if (IsFireTV())
            {
                isTvDevice = 1;
            }
            else if (DetectAndroidTV())
            {
                isTvDevice = 1;
            }
            else
            {
                if (Application.platform == RuntimePlatform.tvOS)
                {
                    isTvDevice = 1;
                }
                else
                {
                    isTvDevice = -1;
                }
            }
        }


        return isTvDevice == 1;
    }

    /// <summary>
    /// A saved value wins over detection. Only when no key exists is ExplosionQuality copied from
    /// Quality and saved, so a later change in detected Quality does not alter it.
    /// </summary>
    private void setExplosionQuality()
    {
        if (PlayerPrefs.HasKey("ExplosionQuality"))
        {
            int quality = PlayerPrefs.GetInt("ExplosionQuality", (int)DeviceQualityLevel.High);
            explosionQuality = (DeviceQualityLevel)quality;
        }
        else
        {
            ExplosionQuality = Quality;
            PlayerPrefs.SetInt("ExplosionQuality", (int)ExplosionQuality);
        }
    }

    public bool IsFireTV()
    {
        return SystemInfo.deviceModel.Contains("Amazon AFT");
    }

    /// <summary>
    /// Exact, case-sensitive matches against four model codes, with no prefix or substring
    /// matching.
    /// </summary>
    public bool isKindle2ndGenCheck()
    {
        if (SystemInfo.deviceModel.Equals("KFJWA") ||
            SystemInfo.deviceModel.Equals("KFJWI") ||
            SystemInfo.deviceModel.Equals("KFTT") ||
            SystemInfo.deviceModel.Equals("KFOT"))
            return true;
        else
            return false;

    }

    /// <summary>
    /// Static and exact-match, unlike the substring test in IsFireTV; getQualityLevel consults it
    /// only after no GPU branch has returned.
    /// </summary>
    public static bool IsWeakAmazonDeviceCheck()
    {
        return
                (SystemInfo.deviceModel == "Amazon AFTM"
               || SystemInfo.deviceModel == "Amazon KFOT"
               || SystemInfo.deviceModel == "Amazon Kindle Fire"
               );
    }

    /// <summary>
    /// Matches model names containing "10_3" or "10_6", as in "iPhone10_3" after the comma
    /// replacement in bootstrap.
    /// </summary>
    public bool IsIPhoneX()
    {
        if (DeviceModelName.Contains("10_3") || DeviceModelName.Contains("10_6"))
        {
            return true;
        }

        return false;
    }



    /// <summary>
    /// Keeps every digit in order and drops the rest, so "adreno(tm)330" gives "330". Digits from
    /// different parts of the name are joined, and a name with no digits gives an empty string.
    /// </summary>
    private string onlyDigits(string source)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        for (int i = 0; i < source.Length; i++)
        {
            if (Char.IsDigit(source[i]))
            {
                sb.Append(source[i]);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Picks a GPU family by substring on the lowercased, space-free name and maps its model number
    /// to a level. A family branch with no matching rule, and any unknown GPU, falls through to the
    /// weak-model check and then to High.
    /// </summary>
    private DeviceQualityLevel getQualityLevel(string graphicsName)
    {
        // Lowercasing and stripping spaces lets "Mali-T628 MP6" match "t6"; its digits are read
        // from the part before "mp", giving 628.
        graphicsName = graphicsName.ToLower();

        MDebug.Log("[LODCONTROLLER] This device is coming up as a - " + graphicsName);

        graphicsName = graphicsName.Replace(" ", string.Empty);

        MDebug.Log("[LODCONTROLLER] This device is coming up as a - " + graphicsName);
        // Check for Qualcomm Adreno
        if (graphicsName.Contains("adreno"))
        {
            // For example "adreno(tm)320" gives 320 and returns Low, while 330 or more gives High;
            // the 320 test must come before the >= 200 test or that model would get Medium.
            string adreno = onlyDigits(graphicsName);
            int adrenoInt = Int32.Parse(adreno);
            if (adrenoInt == 320)
            {
                return DeviceQualityLevel.Low;
            }
            else if (adrenoInt >= 330)
            {
                return DeviceQualityLevel.High;
            }
            else if (adrenoInt >= 200)
            {
                return DeviceQualityLevel.Medium; // 205-308
            }
            else
            {
                return DeviceQualityLevel.Low;
            }
        }
        // Check for ARM
        else if (graphicsName.Contains("mali"))
        {
            // With "mali-t628mp6", 628 is above the t6 limit of 622 and above 600, so no rule here
            // returns and the name ends as High below.
            string mali = onlyDigits(graphicsName.Split(new string[] { "mp" }, StringSplitOptions.None)[0]);
            int maliInt = Int32.Parse(mali);

            // The g-series tests run before the numeric ones and ignore maliInt.
            if (graphicsName.Contains("g7"))
            {
                return DeviceQualityLevel.High;
            }
            else if (graphicsName.Contains("g5"))
            {
                return DeviceQualityLevel.Medium;
            }
            else if (graphicsName.Contains("t6") && maliInt <= 622)
            {
                return DeviceQualityLevel.Medium; // 604-622
            }
            else if (graphicsName.Contains("t7") && maliInt <= 720)
            {
                return DeviceQualityLevel.Medium; // 720
            }
            else if (graphicsName.Contains("t8") && maliInt <= 830)
            {
                return DeviceQualityLevel.Medium; // 830
            }
            else if (maliInt <= 500)
            {
                return DeviceQualityLevel.Low;// <= 450
            }
            else if (maliInt <= 600)
            {
                return DeviceQualityLevel.Medium; // 520-600
            }
        }
        // Check for NVIDIA Tegra
        else if (graphicsName.Contains("tegra") && graphicsName.Contains("2"))
        {
            return DeviceQualityLevel.Medium; // Tegra 2 exclusive
        }
        // Check for Vivante
        else if (graphicsName.Contains("vivante"))
        {
            // "vivantegc2000" gives 2000 and returns Low, and "vivantegc7000" gives Medium; a
            // larger number falls through to High.
            string vivente = onlyDigits(graphicsName);
            int viventeInt = Int32.Parse(vivente);
            if (viventeInt <= 2000)
            {
                return DeviceQualityLevel.Low;// < 2000
            }
            else if (viventeInt <= 7000)
            {
                return DeviceQualityLevel.Medium; // 2000-6200
            }
        }
        // Check for PowerVR
        else if (graphicsName.Contains("powervr"))
        {
            // The constants are lowercased to match the lowercased name; with spaces stripped,
            // "PowerVR SGX 544MP2" becomes "powervrsgx544mp2" and hits the third test.
            if (graphicsName.Contains(("VXD370").ToLower()))
            {
                return DeviceQualityLevel.Low; // VXD370
            }
            else if (graphicsName.Contains(("SGX540").ToLower()))
            {
                return DeviceQualityLevel.Low; // SGX540
            }
            else if (graphicsName.Contains(("SGX544MP2").ToLower()))
            {
                return DeviceQualityLevel.Medium; // SGX544MP2
            }
            else if (graphicsName.Contains(("SGX544MP3").ToLower()))
            {
                return DeviceQualityLevel.Medium; // SGX544MP3
            }
        }
        // Check if Amazon Weak device
        if (IsWeakAmazonDeviceCheck())
        {
            return DeviceQualityLevel.Low;
        }

        MDebug.LogWarning("Unrecognised GPU: " + graphicsName);
        MDebug.LogWarning("Will default to " + debugQualityOverride.ToString());

        return LODController.DeviceQualityLevel.High;
    }

    /// <summary>
    /// Exact, case-sensitive match on lowercase keys; anything else, including null or "Low",
    /// yields High.
    /// </summary>
    public DeviceQualityLevel getLODFromString(string key)
    {
        if (key == "low")
        {
            return DeviceQualityLevel.Low;
        }
        else if (key == "medium")
        {
            return DeviceQualityLevel.Medium;
        }
        else if (key == "high")
        {
            return DeviceQualityLevel.High;
        }
        else if (key == "off")
        {
            return DeviceQualityLevel.Off;
        }
        return DeviceQualityLevel.High;
    }

    /// <summary>
    /// Asks the Android UiModeManager for the current mode type and compares it with
    /// Configuration.UI_MODE_TYPE_TELEVISION. If a Java call throws or a lookup returns null, it
    /// uses the model-name test below. Once the mode is read, that answer is final and the fallback
    /// is skipped.
    /// </summary>
    public bool DetectAndroidTV()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (jc != null)
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo != null)
                {
                    AndroidJavaClass uiManagerClass = new AndroidJavaClass("android.content.Context");
                    if (uiManagerClass != null)
                    {
                        AndroidJavaObject uiModeService = uiManagerClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
                        if (uiModeService != null)
                        {
                            AndroidJavaObject uiManager = jo.Call<AndroidJavaObject>("getSystemService", uiModeService);
                            int currentUIMode = uiManager.Call<int>("getCurrentModeType");

                            AndroidJavaClass configClass = new AndroidJavaClass("android.content.res.Configuration");
                            int androidTVConst = configClass.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

                            // android.content.res.Configuration.UI_MODE_TYPE_TELEVISION 
                            if (androidTVConst == currentUIMode)
                            {
                                return true;
                            }

                            return false;
                        }
                    }
                }
            }
        }
        catch
        {
        }

        /**Haven't found any android tv that doesn't have this model, not even the dev board**/
        bool isTrue = (SystemInfo.deviceModel.Contains("Android TV") || SystemInfo.deviceModel == "Google ADT-1") ? true : false;
        if (isTrue)
        {
            Debug.Log("This is an AndroidTV device (FALLBACK)");
            return true;
        }

        return false;
    }
}
