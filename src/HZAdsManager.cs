/*
 * Scene-persistent ad helper. On platforms where Unity Ads is supported it initializes the service
 * and exposes Instance. ShowAds then plays an ad only every fourth call.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class HZAdsManager : MonoBehaviour 
{
    public string AndroidKey;
    private static HZAdsManager _instance;
    /// <summary>
    /// Starts at 3, so the first ShowAds call plays an ad.
    /// </summary>
    private int _adsCount;

    public static HZAdsManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {	
	    _adsCount = 3;
        DontDestroyOnLoad(gameObject);
 
         if (Advertisement.isSupported)
         {
             // The instance is set only on supported platforms, so callers must null-check
             // Instance.
             _instance = this;
             Advertisement.allowPrecache = true;
             Advertisement.Initialize(AndroidKey, false);
             Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
 
         }
         else
         {
             Debug.Log("Platform not supported");
         }
    }
	
	public void ShowAds()
	{
		// After an ad reports its result the count is 0. The next three calls raise it to 3, and
		// the fourth call shows an ad.
		if (_adsCount < 3)
		{
			_adsCount++;
			return;
		}

		var options = new ShowOptions();
		options.pause = true;
		
		// The counter resets only when the ad reports a result, whatever that result is.
		options.resultCallback = result =>
		{
			_adsCount = 0;
		};
		
		Advertisement.Show(null, options);	
	}
}
