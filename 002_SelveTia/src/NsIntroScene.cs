/*
 * Runs the intro scene. On entry it clears play and score state, finds the hero, enemy and
 * lighting objects by name, starts their idle animations and a short enemy animation sequence,
 * plays the opening music, then checks for unfinished purchases and a pending coupon notification.
 * It also drives in-app purchases: RequestPurchase stores success and cancel callbacks,
 * OnPurchaseResult has the receipt validated through PlayFab, the product is consumed, and
 * OnResultConsume grants virtual currency before OnCompletelySuccessPurchase refreshes the wealth
 * display. Purchases left unconsumed are replayed through ProcessMissedConsume, and a shared
 * counter and text buffer collect their results into one summary dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NsIntroScene : NsBaseGameScene
{
    /// <summary>
    /// Count of leftover purchases still awaiting their currency grant. It is set from the
    /// inventory size in CheckNotConsumed and decremented once per granted item, so the summary
    /// dialog appears when it drops to zero or below.
    /// </summary>
    private int _numProcessNotConsumed;
    /// <summary>
    /// Accumulates one formatted line per re-granted item; the summary dialog shows it and then it
    /// is emptied.
    /// </summary>
    private string _getItemsByReconsumed;

    private GameObject _hero;
    private GameObject _enemy;
    private GameObject _enemyShadow;
    private GameObject _snow;
    private GameObject _fog;

    private IEnumerator<float> _coroutine;

    /// <summary>
    /// Callbacks supplied by RequestPurchase. Each runs at most once, because the handlers below
    /// set it to null right after calling it.
    /// </summary>
    private Action _onPurchaseCanceled;
    private Action _onPurchaseSuccess;

    public override void OnEnter()
    {
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.SetFadeIn(0.5f);
        Time.timeScale = 1f;

        NsSingletonManaged<NsMyInfo>.instance.ClearPlayInfo();
        NsSingletonManaged<NsScoreManager>.instance.Clear();

        _getItemsByReconsumed = string.Empty;
        _numProcessNotConsumed = 0;
        _onPurchaseCanceled = null;
        _onPurchaseSuccess = null;

        // These lookups depend on the exact object names in the scene; a renamed object leaves its
        // field null, and the GetComponent and SetActive calls below then have nothing to act on.
        _hero = GameObject.Find("W01Prefab");
        _enemy = GameObject.Find("Bear WarriorPrefab");
        _enemyShadow = GameObject.Find("circleShadowPrefab");
        _snow = GameObject.Find("SnowLight");
        _fog = GameObject.Find("FogLight");

        Animation animation = _hero.GetComponent<Animation>();
        AnimationState idleState = animation["Idle"];
        // Slows the hero's idle clip to 30 percent of its normal speed before playing it.
        idleState.speed = 0.3f;
        animation.Play("Idle");

        animation = _enemy.GetComponent<Animation>();
        animation.Play("Idle");

        // The handle is kept so OnExit can stop the sequence.
        _coroutine = NsCoroutine.RunCoroutine(CoroutinePlay());

        NsSingletonBehaviour<NsAudioManager>.instance.PlayBGM("Bgm/Opening_Night_intro", true, true);

        // This needs the in-app billing connection; if it is not up yet, CheckNotConsumed
        // reconnects and retries itself.
        CheckNotConsumed();
        CheckLocalPush();

        SetQuality(NsSingletonManaged<NsMyInfo>.instance.isLowQuality);

        NsSingletonManaged<NsGUIManager>.instance.introSceneUI.OnSceneEnter();
    }

    public override void OnExit()
    {
        // Stops the enemy animation sequence so it does not keep running after the scene is left.
        NsCoroutine.KillCoroutine(_coroutine);
    }

    /// <summary>
    /// Waits 2 seconds, cross-fades the enemy into the Angry clip at 0.7 speed over 0.2 seconds,
    /// holds it for 2.1671 seconds, then cross-fades back to Idle.
    /// </summary>
    private IEnumerator<float> CoroutinePlay()
    {
        Animation ani = _enemy.GetComponent<Animation>();

        yield return NsCoroutine.WaitForSeconds(2f);

        // The wrap mode is set before the cross-fade, so both Angry and the later Idle clip loop.
        ani.wrapMode = WrapMode.Loop;
        AnimationState stat = ani["Angry"];
        stat.speed = 0.7f;
        ani.CrossFade("Angry", 0.2f);

        yield return NsCoroutine.WaitForSeconds(2.1671f);

        ani.CrossFade("Idle", 0.2f);
    }

    /// <summary>
    /// Low quality enables the simple shadow object and disables snow and fog; high quality does
    /// the reverse.
    /// </summary>
    public void SetQuality(bool isLow)
    {
        _enemyShadow.SetActive(isLow);
        _snow.SetActive(!isLow);
        _fog.SetActive(!isLow);
    }

    /// <summary>
    /// Schedules the coupon notification only once per coupon string, checked against the saved
    /// list of coupons already notified.
    /// </summary>
    private void CheckLocalPush()
    {
        if (!NsSingletonManaged<NsMyInfo>.instance.isNotificationPush)
        {
            return;
        }

        string coupon = NsSingletonManaged<NsMyInfo>.instance.localPushCoupon;
        if (coupon != null && coupon.Length != 0)
        {
            NsGameSaveData.NsDetail saveData = NsSingletonManaged<NsGameSaveData>.instance.LoadSaveData();
            if (!saveData.IsNotifiedCoupon(coupon))
            {
                // The coupon is read as a delay, a colon, then text. For "60:ABC" the delay is 60
                // and "ABC" is appended to the localized message; a non-numeric delay becomes 0.
                string[] tokens = coupon.Split(new char[] { ':' });
                int delay = NsStringUtil.ToInt(tokens[0], 0);

                AndroidNotificationBuilder builder = new AndroidNotificationBuilder(11, Localization.Get("CounterKnights"), Localization.Get("LocalPushCoupon") + tokens[1], delay);
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(builder);

                // The coupon is recorded and saved right after scheduling, so a later entry into
                // this scene does not schedule it again.
                saveData.AddNotifiedCoupon(coupon);
                NsSingletonManaged<NsGameSaveData>.instance.WriteSaveData(saveData);
            }
        }
    }

    /// <summary>
    /// Reads the purchases still held in the billing inventory and shows a buttonless progress
    /// dialog if there are any. Each purchase in PURCHASED state then goes through
    /// ProcessMissedConsume.
    /// </summary>
    private void CheckNotConsumed()
    {
        if (!NsSingletonBehaviour<AndroidManager>.instance.IsInappConnected())
        {
            NsLog.Warning("Not yet connected or disconnected to inapp");
            // Passes itself as the callback, so the check runs again after the billing init
            // reports back, and it reconnects again if still unconnected.
            ReconnectToInapp(CheckNotConsumed);
            return;
        }

        _numProcessNotConsumed = AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count;
        if (_numProcessNotConsumed > 0)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ProcessNotConsumed"), DislogBoxType.NoButton, null, null, true);
        }

        for (int i = 0; i < _numProcessNotConsumed; i++)
        {
            GooglePurchaseTemplate purchase = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];
            if (purchase.State == GooglePurchaseState.PURCHASED)
            {
                ProcessMissedConsume(purchase);
            }
        }
    }

    /// <summary>
    /// Re-initialises billing and calls onResult whatever the BillingResult says, so the caller has
    /// to recheck the connection itself.
    /// </summary>
    public void ReconnectToInapp(Action onResult)
    {
        NsSingletonBehaviour<AndroidManager>.instance.InappInit((BillingResult result) =>
            {
                if (onResult != null)
                {
                    onResult();
                }
            });
    }

    /// <summary>
    /// The receipt is validated on PlayFab first, and the product is consumed only after validation
    /// succeeds; a failed validation shows an error and consumes nothing.
    /// </summary>
    public void ProcessMissedConsume(GooglePurchaseTemplate purchase)
    {
        NsSingletonBehaviour<NsPlayfabManager>.instance.RequestValidateGooglePlayPurchase(purchase.OriginalJson, purchase.Signature,
            () =>
            {
                NsSingletonBehaviour<AndroidManager>.instance.Consume(purchase.SKU, OnConsumeProcessNotConsumed);
            },
            () =>
            {
                NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorValidateReceipt"), DislogBoxType.OneButton, null, null, true);
            });
    }

    /// <summary>
    /// Grants the item's amount for a consumed leftover purchase. Example: with the counter at 2,
    /// the first grant leaves 1 and only appends its line; the second grant reaches 0, shows the
    /// summary with both lines, and resets the counter and buffer.
    /// </summary>
    private void OnConsumeProcessNotConsumed(BillingResult result)
    {
        if (!result.IsSuccess)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorConsume"), DislogBoxType.OneButton, null, null, true);
            HandleCancelResultAction();
            return;
        }

        NsSingletonManaged<NsScriptManager>.instance.LoadCashStoreScript();
        NsCashStoreItemsScript item = NsSingletonManaged<NsScriptManager>.instance.GetCashStoreScript(result.Purchase.SKU);

        // Grants "JW" currency whatever the item's store type is.
        NsSingletonBehaviour<NsPlayfabManager>.instance.RequestAddVirtualCurrency("JW", item.numAquire, (PlayFab.ClientModels.ModifyUserVirtualCurrencyResult vcResult) =>
            {
                NsSingletonManaged<NsMyInfo>.instance.jewel = vcResult.Balance;
                _getItemsByReconsumed = _getItemsByReconsumed + string.Format(Localization.Get("BuyJewelInfo"), vcResult.BalanceChange) + "\n";

                _numProcessNotConsumed--;
                if (_numProcessNotConsumed <= 0)
                {
                    NsSingletonManaged<NsMyInfo>.instance.jewel = vcResult.Balance;
                    NsSingletonManaged<NsGUIManager>.instance.introSceneUI.RefreshMyWealthInfo();
                    NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ReconsumeComplete") + "\n" + _getItemsByReconsumed, DislogBoxType.OneButton, null, null, true);

                    _numProcessNotConsumed = 0;
                    _getItemsByReconsumed = string.Empty;
                }

                // Runs the stored success callback on each grant; it is cleared after the first
                // call, so later grants find it null.
                HandleSuccessResultAction();
            });
    }

    public void RequestPurchase(string productId, Action onSuccess, Action onCancel)
    {
        _onPurchaseCanceled = onCancel;
        _onPurchaseSuccess = onSuccess;

        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(true);

        // When Purchase returns false, the product's existing purchase is fetched and replayed
        // through the leftover path. With the counter at 0, the grant drops it to -1, so the
        // summary shows at once with that single item.
        if (!NsSingletonBehaviour<AndroidManager>.instance.Purchase(productId, OnPurchaseResult))
        {
            ProcessMissedConsume(NsSingletonBehaviour<AndroidManager>.instance.GetPurchaseDetail(productId));
        }
    }

    private void HandleCancelResultAction()
    {
        if (_onPurchaseCanceled != null)
        {
            _onPurchaseCanceled();
        }
        _onPurchaseCanceled = null;
    }

    private void HandleSuccessResultAction()
    {
        if (_onPurchaseSuccess != null)
        {
            _onPurchaseSuccess();
        }
        _onPurchaseSuccess = null;
    }

    /// <summary>
    /// On store success, validation and consumption happen before any currency is granted. A store
    /// failure or a failed validation hides the loading indicator, shows an error and runs the
    /// cancel callback.
    /// </summary>
    private void OnPurchaseResult(BillingResult purchaseResult)
    {
        if (purchaseResult.IsSuccess)
        {
            NsSingletonBehaviour<NsPlayfabManager>.instance.RequestValidateGooglePlayPurchase(purchaseResult.Purchase.OriginalJson, purchaseResult.Purchase.Signature,
                () =>
                {
                    NsSingletonBehaviour<AndroidManager>.instance.Consume(purchaseResult.Purchase.SKU, OnResultConsume);
                },
                () =>
                {
                    NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
                    NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorValidateReceipt"), DislogBoxType.OneButton, null, null, true);
                    HandleCancelResultAction();
                });
        }
        else
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorPurchase"), DislogBoxType.OneButton, null, null, true);
            HandleCancelResultAction();
        }
    }

    /// <summary>
    /// Looks up the consumed SKU in the cash store script to decide which currency to grant and how
    /// much.
    /// </summary>
    private void OnResultConsume(BillingResult result)
    {
        if (!result.IsSuccess)
        {
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
            NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorConsume"), DislogBoxType.OneButton, null, null, true);
            HandleCancelResultAction();
            return;
        }

        NsSingletonManaged<NsScriptManager>.instance.LoadCashStoreScript();
        NsCashStoreItemsScript item = NsSingletonManaged<NsScriptManager>.instance.GetCashStoreScript(result.Purchase.SKU);

        switch (item.type)
        {
            case CashStoreType.Jewel:
                NsSingletonBehaviour<NsPlayfabManager>.instance.RequestAddVirtualCurrency("JW", item.numAquire, OnCompletelySuccessPurchase);
                break;
            case CashStoreType.RemoveBannerAd:
                NsSingletonBehaviour<NsPlayfabManager>.instance.RequestAddVirtualCurrency("GM", item.numAquire, OnCompletelySuccessPurchase);
                break;
            // Item types other than the two above grant nothing and show an error.
            default:
                NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);
                NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("ErrorCashItemInfo"), DislogBoxType.OneButton, null, null, true);
                break;
        }
    }

    /// <summary>
    /// Stores the new balance for whichever currency changed, refreshes the wealth display, then
    /// runs the success callback.
    /// </summary>
    private void OnCompletelySuccessPurchase(PlayFab.ClientModels.ModifyUserVirtualCurrencyResult result)
    {
        if (result.VirtualCurrency == "JW")
        {
            NsSingletonManaged<NsMyInfo>.instance.jewel = result.Balance;
        }
        else if (result.VirtualCurrency == "GM")
        {
            NsSingletonManaged<NsMyInfo>.instance.money = result.Balance;
        }

        NsSingletonManaged<NsGUIManager>.instance.introSceneUI.RefreshMyWealthInfo();
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowDialogBox(Localization.Get("PurchaseComplete"), DislogBoxType.OneButton, null, null, true);
        NsSingletonBehaviour<NsGlobalScreenUI>.instance.ShowLoadingIndicator(false);

        HandleSuccessResultAction();
    }

    /// <summary>
    /// Unity's pause message is forwarded to the shared handler on the main script.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        NsSingletonBehaviour<NsMainScript>.instance.OnCommonApplicationPause(pauseStatus);
    }
}
