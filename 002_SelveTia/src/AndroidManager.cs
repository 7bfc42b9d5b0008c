/*
 * Puts Google Play sign-in and tokens, in-app billing and one AdMob banner behind a single
 * singleton. Each operation stores the caller's delegate in a field, and the matching library
 * event later forwards its result to that delegate. Awake hooks the connection and token events,
 * and Initialize supplies the login callback before Login is called. InappInit connects billing,
 * and a successful setup chains into a product-details request whose result goes to the list
 * callback. Purchase and Consume store their callbacks, and OnPurchase and OnConsume hand the
 * billing results back.
 */
using System;
using UnityEngine;
using SA.Common.Pattern;

public class AndroidManager : NsSingletonBehaviour<AndroidManager>
{
    /// <summary>
    /// Each field holds only the most recent caller's delegate. A second request made before the
    /// first event arrives replaces the earlier callback.
    /// </summary>
    Action<GooglePlayConnectionResult> m_loginResult;
    Action<BillingResult> m_listResult;
    Action<BillingResult> m_buyResult;
    Action<BillingResult> m_consumeResult;
    Action<string> m_tokenLoaded;

    AndroidADBanner m_admobBanner;

    public bool isConnected
    {
        get
        {
            // Reports false when the connection singleton does not exist yet, instead of
            // dereferencing it.
            return Singleton<GooglePlayConnection>.Instance != null && Singleton<GooglePlayConnection>.Instance.IsConnected;
        }
    }

    public void Awake()
    {
        m_admobBanner = null;
        // The handlers are subscribed as soon as the object wakes. Connection results that arrive
        // before Initialize skip the login callback, because m_loginResult is still null.
        GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayConnection.ActionPlayerConnected += ActionPlayerConnected;
    }

    public void Initialize(Action<GooglePlayConnectionResult> loginResult)
    {
        m_loginResult = loginResult;
    }

    public void Login()
    {
        Singleton<GooglePlayConnection>.Instance.Connect();
    }

    public void LoadToken(Action<string> loaded)
    {
        // The token request is sent first and the callback stored afterwards.
        // ActionOAuthTokenLoaded reads m_tokenLoaded whenever the event fires.
        Singleton<GooglePlayManager>.Instance.LoadToken();
        m_tokenLoaded = loaded;
    }

    public string GetToken()
    {
        // Invalidates the currently loaded token with the library, then returns loadedAuthToken as
        // it reads after that call.
        Singleton<GooglePlayManager>.Instance.InvalidateToken(Singleton<GooglePlayManager>.Instance.loadedAuthToken);
        return Singleton<GooglePlayManager>.Instance.loadedAuthToken;
    }

    public string GetPlayerId()
    {
        // When no player is loaded, these getters return string.Empty. The Social-based getters
        // below return null when the local user is not authenticated.
        if (Singleton<GooglePlayManager>.Instance.player == null)
        {
            return string.Empty;
        }
        return Singleton<GooglePlayManager>.Instance.player.playerId;
    }

    public string GetPlayerName()
    {
        if (Singleton<GooglePlayManager>.Instance.player == null)
        {
            return string.Empty;
        }
        return Singleton<GooglePlayManager>.Instance.player.name;
    }

    public GP_PlayServicesStatus GetGPGSStatus()
    {
        return Singleton<GooglePlayManager>.Instance.GetPlayServicesStatus();
    }

    void ActionOAuthTokenLoaded(string token)
    {
        if (m_tokenLoaded != null)
        {
            m_tokenLoaded(token);
        }
    }

    void ActionPlayerConnected()
    {
    }

    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        // The login callback receives both successful and failed results. Failures are also logged
        // together with their code.
        if (m_loginResult != null)
        {
            m_loginResult(result);
        }

        if (!result.IsSuccess)
        {
            NsLog.Log("Connection failed with code: " + result.code.ToString());
        }
    }

    public void Logout()
    {
        if (Singleton<GooglePlayConnection>.Instance != null)
        {
            Singleton<GooglePlayConnection>.Instance.Disconnect();
        }
    }

    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.image;
        }
        return null;
    }

    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.userName;
        }
        return null;
    }

    public string GetAccountGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.id;
        }
        return null;
    }

    public void InappInit(Action<BillingResult> listResult)
    {
        // The list callback is stored before the connection check. When billing is already
        // connected, the method returns without subscribing or fetching, so the callback runs only
        // if a later product retrieval fires.
        m_listResult = listResult;
        if (AndroidInAppPurchaseManager.Client.IsConnected)
        {
            return;
        }

        AndroidInAppPurchaseManager.Client.ActionBillingSetupFinished += OnInAppConnect;
        AndroidInAppPurchaseManager.Client.ActionRetrieveProducsFinished += OnInvenList;
        AndroidInAppPurchaseManager.Client.ActionProductPurchased += OnPurchase;
        AndroidInAppPurchaseManager.Client.ActionProductConsumed += OnConsume;
        AndroidInAppPurchaseManager.Client.Connect();
    }

    public bool IsInappConnected()
    {
        return AndroidInAppPurchaseManager.Client.IsConnected;
    }

    void OnInAppConnect(BillingResult result)
    {
        // A successful setup immediately requests product details, and OnInvenList then completes
        // the chain. A failed setup only logs, so the list callback is not run.
        if (result.IsSuccess)
        {
            NsLog.Log("InApp connected!");
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
        else
        {
            NsLog.Error("Failed to InApp");
        }
    }

    void OnInvenList(BillingResult result)
    {
        // The list callback runs even when retrieval failed, after the error is logged, so callers
        // must check result.IsSuccess.
        if (!result.IsSuccess)
        {
            NsLog.Error("error OnInvenList");
        }

        if (m_listResult != null)
        {
            m_listResult(result);
        }
    }

    public bool Purchase(string productId, Action<BillingResult> buyResult)
    {
        // Returns false without calling buyResult when the inventory already shows the product as
        // purchased. A true result only means the purchase request was sent; the outcome arrives
        // later through OnPurchase.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(productId))
        {
            return false;
        }

        m_buyResult = buyResult;
        AndroidInAppPurchaseManager.Client.Purchase(productId);
        return true;
    }

    public GooglePurchaseTemplate GetPurchaseDetail(string productId)
    {
        return AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails(productId);
    }

    public void Consume(string productId, Action<BillingResult> consumeResult)
    {
        m_consumeResult = consumeResult;
        AndroidInAppPurchaseManager.Client.Consume(productId);
    }

    void OnPurchase(BillingResult result)
    {
        if (m_buyResult != null)
        {
            m_buyResult(result);
        }
    }

    void OnConsume(BillingResult result)
    {
        if (m_consumeResult != null)
        {
            m_consumeResult(result);
        }
    }

    public void InitAdmob()
    {
        // Guarded by IsInited, so repeated calls don't reinitialize the SDK or add the keyword
        // again.
        if (GoogleMobileAd.IsInited)
        {
            return;
        }

        GoogleMobileAd.Init();
        GoogleMobileAd.AddKeyword("game");
        GoogleMobileAd.TagForChildDirectedTreatment(false);
    }

    public void CreateAdmobBanner()
    {
        // At most one banner exists at a time. It is created with ShowOnLoad off, so visibility is
        // decided only by SetShowAdmobBanner.
        if (m_admobBanner != null)
        {
            return;
        }

        m_admobBanner = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER) as AndroidADBanner;
        m_admobBanner.ShowOnLoad = false;
    }

    public void SetShowAdmobBanner(bool isShow)
    {
        // Showing or hiding before CreateAdmobBanner is a silent no-op.
        if (m_admobBanner == null)
        {
            return;
        }

        if (isShow)
        {
            m_admobBanner.Show();
        }
        else
        {
            m_admobBanner.Hide();
        }
    }

    public void RemoveAdmobBanner()
    {
        if (m_admobBanner == null)
        {
            return;
        }

        GoogleMobileAd.DestroyBanner(m_admobBanner.id);
        // Clearing the field lets a later CreateAdmobBanner build a new banner.
        m_admobBanner = null;
    }
}
