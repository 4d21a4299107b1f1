using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using SimpleJSON;
using UnityEngine;

public class AdsManager : MonoBehaviour, IBannerAdListener, IInterstitialAdListener, IRewardedVideoAdListener
{
    public static System.Action OnBannerShow;
    public static System.Action OnBannerHide;

    public static System.Action OnInterstitialFailed;
    public static System.Action OnInterstitialShow;
    public static System.Action OnInterstitialHide;

    public static System.Action OnRewardedFailed;
    public static System.Action OnRewardedShow;
    public static System.Action OnRewardedHide;

    private static AdsManager instance;

    private static string appKey = "YOUR_APPODEAL_APP_KEY";
    private static float interval = 180f; //Default value 180
    private static bool canBeShown = true;

    private const string prefsKey = "HasPurchases";
    private static bool mHasPurchases;

    public static bool euCountry { get; private set; }
    public static bool appodealGdpr { get; private set; }
    
    private string appodealKey = "AppodealGDPR";
    
    private static bool started;
    private static bool inited;

    private AppodealWindow appodealWindow;

    private float lastInterstitialTime;

    private bool loadingInterstitial;

    private bool interstitialLoaded;

    private bool interstitialShown;

    private static bool mIsBannerLoaded;

    private static bool mIsBannerShown;

    private static int mBannerHeight;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (started)
            return;

        started = true;

        mHasPurchases = false;

        if (PlayerPrefs.HasKey(prefsKey)) {
            mHasPurchases = PlayerPrefs.GetInt(prefsKey) == 1;
        }

        if (!mHasPurchases)
        {
            StartCoroutine(LoadIpJson());
        }
    }

    IEnumerator LoadIpJson()
    {
        using (WWW www = new WWW("http://ip-api.com/json"))
        {
            yield return www;
            
            if (!string.IsNullOrEmpty(www.text))
            {
                var rootNode = JSON.Parse(www.text);
                var isoCode = (string) rootNode["countryCode"];

                List<string> euCountries = new List<string>()
                {
                    "AT",
                    "BE",
                    "BG",
                    "HR",
                    "CY",
                    "CZ",
                    "DK",
                    "EE",
                    "FI",
                    "FR",
                    "DE",
                    "GR",
                    "HU",
                    "IE",
                    "IT",
                    "LV",
                    "LT",
                    "LU",
                    "MT",
                    "NL",
                    "PL",
                    "PT",
                    "RO",
                    "SK",
                    "SI",
                    "ES",
                    "SE",
                    "GB"
                };

                var isEu = false;
#if UNITY_EDITOR 
                isEu = true;
#endif
                
                if (euCountries.Contains(isoCode) || isEu)
                {
                    euCountry = true;
                    
                    if (PlayerPrefs.HasKey(appodealKey))
                    {
                        appodealGdpr = PlayerPrefs.GetInt(appodealKey, 1) == 1;
                        Init();
                    }
                    else
                    {
                        ScenesManager.OnLoadComplete += OnInitSceneLoad;
                    }
                }
                else
                {
                    euCountry = false;
                    appodealGdpr = true;
                    Init();
                }
            }
            else
            {
                euCountry = false;
                appodealGdpr = true;
                Init();
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
        
        ScenesManager.OnLoadComplete -= OnSceneLoad;
    }

    void Init()
    {
        if (inited)
            return;

        inited = true;

        lastInterstitialTime = Time.unscaledTime;

        ScenesManager.OnLoadComplete += OnSceneLoad;

        var networksToDisable = new string[]
        {
            "inmobi",
            "startapp",
            "openx",
            "adcolony",
            "vungle",
            "yandex",
            "chartboost",
            "applovin",
            "mmedia",
            "ogury",
            "avocarrot",
            "appnext",
            "flurry",
            "ironsource",
            "mailru",
            "pubnative",
            "tapjoy",
            "mobvista",
            "mopub",
            "mobileads",
        };

        for (var i = 0; i < networksToDisable.Length; i++)
            Appodeal.disableNetwork(networksToDisable[i]);

        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, false);
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);

        Appodeal.initialize(appKey, Appodeal.BANNER | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO,
            appodealGdpr);

        if (ScenesManager.currentScene != "Level")
        {
            ShowBanner();
        }
    }

    void OnNewsLoadComplete()
    {
        mHasPurchases = true;
        Appodeal.hide(Appodeal.BANNER);
    }

    void OnInitSceneLoad()
    {
        ScenesManager.OnLoadComplete -= OnInitSceneLoad;

        ChangeAppodealGDPR(false);
    }

    public static void ChangeAppodealGDPR(bool fromSettings = true)
    {
        instance.appodealWindow = (AppodealWindow)WindowsManager.ShowWindow("AppodealWindow");
        instance.appodealWindow.openFromSettings = fromSettings;
        instance.appodealWindow.OnYes += instance.OnAppodealWindowYesClick;
        instance.appodealWindow.OnNo += instance.OnAppodealWindowNoClick;
    }

    void OnAppodealWindowYesClick()
    {
        appodealWindow.OnYes -= OnAppodealWindowYesClick;
        appodealWindow.OnNo -= OnAppodealWindowNoClick;
        appodealWindow.OnHideComplete += ShowYesAnswer;
        appodealWindow = null;
        appodealGdpr = true;
        PlayerPrefs.SetInt(appodealKey, appodealGdpr ? 1 : 0);
        Init();
    }

    private void ShowYesAnswer(Window window)
    {
        window.OnHideComplete -= ShowYesAnswer;
        var appodealAnswerWindow = (AppodealAnswerWindow)WindowsManager.ShowWindow("AppodealAnswerWindow");
        appodealAnswerWindow.message.text = Strings.Get("Appodeal_AnswerYes");
    }

    void OnAppodealWindowNoClick()
    {
        appodealWindow.OnYes -= OnAppodealWindowYesClick;
        appodealWindow.OnNo -= OnAppodealWindowNoClick;
        appodealWindow.OnHideComplete += ShowNoAnswer;
        appodealWindow = null;
        appodealGdpr = false;
        PlayerPrefs.SetInt(appodealKey, appodealGdpr ? 1 : 0);
        Init();
    }

    private void ShowNoAnswer(Window window)
    {
        window.OnHideComplete -= ShowNoAnswer;
        var appodealAnswerWindow = (AppodealAnswerWindow)WindowsManager.ShowWindow("AppodealAnswerWindow");
        appodealAnswerWindow.message.text = Strings.Get("Appodeal_AnswerNo");
    }

    public static void ShowBanner()
    {
        if (mHasPurchases)
            return;

        if (!inited)
            return;

        if (mIsBannerShown)
            return;

        mIsBannerShown = true;

        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }

    public static void HideBanner()
    {
        if (mHasPurchases)
            return;

        if (!inited)
            return;

        if (!mIsBannerShown)
            return;

        mIsBannerShown = false;

        Appodeal.hide(Appodeal.BANNER_BOTTOM);

        if (OnBannerHide != null)
            OnBannerHide();
    }

    public void onBannerLoaded(bool precache)
    {
    }

    public void onBannerFailedToLoad()
    {
    }

    public void onBannerShown()
    {
        if (OnBannerShow != null)
            OnBannerShow();
    }

    public void onBannerClicked()
    {
    }

    public void onBannerExpired()
    {
    }

    public static bool isBannerLoaded { get { return mIsBannerLoaded; } }

    public static bool isBannerShown { get { return mIsBannerShown; } }

    public static int bannerHeight
    {
        get
        {
            mBannerHeight = 50 * Mathf.RoundToInt(Screen.dpi / 160f);

            return mBannerHeight;
        }
    }

    void FixedUpdate()
    {
        if (mHasPurchases)
            return;

        var currentTime = Time.unscaledTime;

        if (!loadingInterstitial && !interstitialLoaded && !interstitialShown && currentTime - lastInterstitialTime >= interval)
        {
            loadingInterstitial = true;
            Appodeal.cache(Appodeal.INTERSTITIAL);
        }
    }

    private void OnSceneLoad()
    {
        if (mHasPurchases)
            return;

        var currentTime = Time.unscaledTime;

        if (interstitialLoaded && !interstitialShown && currentTime - lastInterstitialTime >= interval)
        {
            interstitialLoaded = false;
            interstitialShown = true;
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
        loadingInterstitial = false;
        interstitialLoaded = true;
    }

    public void onInterstitialFailedToLoad()
    {
        loadingInterstitial = false;
        interstitialLoaded = false;

        lastInterstitialTime = Time.unscaledTime;

        if (OnInterstitialFailed != null)
            OnInterstitialFailed();
    }

    public void onInterstitialShown()
    {
        if (OnInterstitialShow != null)
            OnInterstitialShow();
    }

    public void onInterstitialClosed()
    {
        if (!interstitialShown)
            return;

        interstitialShown = false;

        lastInterstitialTime = Time.unscaledTime;

        if (OnInterstitialHide != null)
            OnInterstitialHide();
    }

    public void onInterstitialClicked()
    {
        interstitialShown = false;

        lastInterstitialTime = Time.unscaledTime;

        if (OnInterstitialHide != null)
            OnInterstitialHide();
    }

    public void onInterstitialExpired()
    {
    }

    public static void ShowRewarded()
    {
        Debug.Log("ShowRewarded");
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void onRewardedVideoLoaded(bool precache)
    {
        Debug.Log("onRewardedVideoLoaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("onRewardedVideoFailedToLoad");

        if (OnRewardedFailed != null)
            OnRewardedFailed();
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("onRewardedVideoShown");
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("onRewardedVideoFinished: amount = " + amount + ", name = " + name);
        Profile.skipsCount += (int)amount;
        var gotSkipsDialog = (GotSkipsDialog)WindowsManager.ShowWindow("GotSkipsDialog");
        gotSkipsDialog.skipsCount = (int)amount;
    }

    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("onRewardedVideoClosed");
    }

    public void onRewardedVideoExpired()
    {
    }
}
