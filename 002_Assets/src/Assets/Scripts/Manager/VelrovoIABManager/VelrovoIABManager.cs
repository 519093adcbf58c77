/*
 * Lazily created singleton that connects the game's shop and package data to a billing helper and
 * an external payment call. Initialize joins every item id into one comma-separated string,
 * registers callbacks on the helper and starts it. isInitialized turns true only when prices
 * arrive. A purchase stores the pending ShopData or PackageData and three callbacks, then maps the
 * item id to a number for Pay. A finished purchase with nothing pending is treated as a recovered
 * purchase: the SKU is looked up, rewards are granted, the result may be saved to the cloud, and a
 * summary dialog is shown. Each path ends by clearing the pending data.
 */
using UnityEngine;
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;

public class VelrovoIABManager : MonoBehaviour
{
    /// <summary>
    /// Returns a component already in the scene if there is one. Otherwise it creates one on a new
    /// GameObject that survives scene loads.
    /// </summary>
    public static VelrovoIABManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType<VelrovoIABManager>();
                if (!_instance)
                {
                    GameObject gameObject = new GameObject("VelrovoIABManager");
                    _instance = gameObject.AddComponent(typeof(VelrovoIABManager)) as VelrovoIABManager;
                    DontDestroyOnLoad(gameObject);
                }
            }
            return _instance;
        }
    }
    private static VelrovoIABManager _instance = null;

    /// <summary>
    /// The purchase in progress, with at most one of the two set. It is null between purchases,
    /// which tells OnPurchaseFinished to treat an incoming SKU as a recovery.
    /// </summary>
    private ShopData purchaseShopData = null;
	private PackageData purchasePackageData = null;
    
    /// <summary>
    /// Caller callbacks for the purchase in progress. Whichever path finishes the purchase clears
    /// them.
    /// </summary>
    private System.Action successCallback = null;
    private System.Action failCallback = null;
    private System.Action cancelCallback = null;

    private VelrovoGoogleIAB velrovoIAB;

    /// <summary>
    /// Only the arrival of prices ends the early-return guard. For shop ids "a", "none", "b" and
    /// package id "c", itemIDs becomes "a,b,c", because "none" entries are skipped and the comma
    /// goes only between ids.
    /// </summary>
    public void Initialize()
    {
        if (isInitialized) return;

        for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().shopDatase[i].itemId != (ObscuredString)"none")
            {
                if (itemIDs == string.Empty)
                {
                    itemIDs = itemIDs + GameDataBase.GetInstance().shopDatase[i].itemId;
                }
                else
                {
                    itemIDs = itemIDs + "," + GameDataBase.GetInstance().shopDatase[i].itemId;
                }
            }
        }

        for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().packageDatase[i].itemId != (ObscuredString)"none")
            {
                if (itemIDs == string.Empty)
                {
                    itemIDs = itemIDs + GameDataBase.GetInstance().packageDatase[i].itemId;
                }
                else
                {
                    itemIDs = itemIDs + "," + GameDataBase.GetInstance().packageDatase[i].itemId;
                }
            }
        }

        // The handlers are assigned before Initialize so that setup results reach OnSetupFinished.
        velrovoIAB = VelrovoGoogleIAB.Instance;
        velrovoIAB.OnSetupFinished = OnSetupFinished;
        velrovoIAB.OnError = OnError;
        velrovoIAB.OnPurchaseFinished = OnPurchaseFinished;
        velrovoIAB.OnRecivedSKUPrice = OnRecivedSKUPrice;
        velrovoIAB.OnRecoveryPurchaseStart = OnRecoveryPurchaseStart;
        velrovoIAB.Initialize(1265, false, false, itemIDs, true);
    }

    /// <summary>
    /// Accumulates across both loops in Initialize. It is not reset there.
    /// </summary>
    private string itemIDs = string.Empty;

    private bool isInitialized = false;
    /// <summary>
    /// Stays true while a recovery check is running, so repeated CheckRecoveryPurchase calls are
    /// ignored until a result or an error clears it.
    /// </summary>
    private bool isRecoveryStart = false;

    /// <summary>
    /// Does nothing until prices have been received or while a check is already running.
    /// </summary>
    public void CheckRecoveryPurchase()
    {
        if (!isInitialized) return;
        if (isRecoveryStart) return;
        isRecoveryStart = true;
        Debug.Log("Check Recovery Purchase");
		velrovoIAB.CheckRecoveryPurchase();
    }

    /// <summary>
    /// A non-OK setup result shows a generic error dialog. An OK result requests prices, and their
    /// arrival sets isInitialized.
    /// </summary>
    public void OnSetupFinished(int retCode)
    {
        Debug.Log("Ready GoogleIAB");
        if (VelrovoGoogleIAB.BILLING_RESPONSE_RESULT_OK != retCode)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage", null), StringDatabase.GetString("UI_UnknownError", null), 
                PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
        }
        else
        {
            if (!isInitialized)
                velrovoIAB.RequestItemPrice();
        }
    }

	/// <summary>
	/// An empty item code means there is nothing to recover, so the flag is cleared and later
	/// checks can run. Otherwise the loading panel is shown on the lobby or, failing that, in game.
	/// </summary>
	public void OnRecoveryPurchaseStart(string itemCode)
    {
        if (itemCode.Length == 0)
        {
            isRecoveryStart = false;
            return;
        }

        Debug.Log("OnRecoveryPurchaseStart > " + itemCode);

        if (MainLobbyController._instance != null)
            MainLobbyController._instance.loadingTopPanel.SetActive(true);
        else if (Common.InGameManager != null)
            Common.InGameManager.loadingTopPanel.SetActive(true);
    }

    /// <summary>
    /// Stores the pending purchase and callbacks before paying, because SuccessPurchase and OnError
    /// read them later. Shop ids map to numbers 0 to 5. An unmatched id keeps -1, which is passed
    /// to Pay unchanged.
    /// </summary>
    public void OnBuyItem(ShopData shopData, System.Action successCallback, System.Action failCallback, System.Action cancelCallback)
    {
        purchaseShopData = shopData;
        this.successCallback = successCallback;
        this.failCallback = failCallback;
        this.cancelCallback = cancelCallback;

        UnityEngine.Debug.Log("+++ VelrovoIABManager.OnBuyItem," + "shopData.itemId.= " + shopData.itemId + " ,Price= " + 
                                shopData.price + " ,LocalPrice= " + shopData.localPrice);

        int chargeItemNo = -1;
        switch ((string)shopData.itemId)
        {
            case "archerybigm_cash_3000":
                chargeItemNo = 0;
                break;
            case "archerybigm_cash_5000":
                chargeItemNo = 1;
                break;
            case "archerybigm_cash_10000":
                chargeItemNo = 2;
                break;
            case "archerybigm_cash_30000":
                chargeItemNo = 3;
                break;
            case "archerybigm_cash_50000":
                chargeItemNo = 4;
                break;
            case "archerybigm_cash_100000":
                chargeItemNo = 5;
                break;
        }
        Evledex4Unity.Instance.Pay(chargeItemNo);
        // Success from the payment callback goes to SuccessPurchase, and failure goes through
        // OnError with code -1.
        AdPayCallback.Instance.SetCallback(SuccessPurchase, () => OnError(-1));
    }

    /// <summary>
    /// Same steps as OnBuyItem, with package ids mapped to numbers 6 to 9.
    /// </summary>
    public void OnBuyPackageItem(PackageData packageData, System.Action successCallback, System.Action failCallback, System.Action cancelCallback)
    {
        purchasePackageData = packageData;
        this.successCallback = successCallback;
        this.failCallback = failCallback;
        this.cancelCallback = cancelCallback;

        UnityEngine.Debug.Log("+++ VelrovoIABManager.OnBuyPackageItem," + "pakageName== " + (string)packageData.itemId);

        int chargeItemNo = -1;
        switch ((string)packageData.itemId)
        {
            case "archerybigm_stater_5000":
                chargeItemNo = 6;
                break;
            case "archerybigm_bcoin_10000":
                chargeItemNo = 7;
                break;
            case "archerybigm_bcash_10000":
                chargeItemNo = 8;
                break;
            case "archerybigm_upack_30000":
                chargeItemNo = 9;
                break;
        }
        Evledex4Unity.Instance.Pay(chargeItemNo);
        AdPayCallback.Instance.SetCallback(SuccessPurchase, () => OnError(-1));
    }

    public void OnPurchaseStart(string itemCode)
    {
        Debug.Log("OnPurchaseStart : " + itemCode);
    }

    /// <summary>
    /// A cancel code runs cancelCallback and any other code runs failCallback. When that callback
    /// is missing, the loading panel is hidden instead. Callbacks are cleared only when one ran,
    /// while the pending data and the recovery flag are cleared in every case.
    /// </summary>
    public void OnError(int errorCode)
    {
        if (errorCode == VelrovoGoogleIAB.IABHELPER_USER_CANCELLED)
        {
            if (cancelCallback != null)
            {
                cancelCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
            else
            {
                if (MainLobbyController._instance != null)
                    MainLobbyController._instance.loadingTopPanel.SetActive(false);
                else if (Common.InGameManager != null)
                    Common.InGameManager.loadingTopPanel.SetActive(false);
            }
        }
        else
        {
            if (failCallback != null)
            {
                failCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
            else
            {
                if (MainLobbyController._instance != null)
                    MainLobbyController._instance.loadingTopPanel.SetActive(false);
                else if (Common.InGameManager != null)
                    Common.InGameManager.loadingTopPanel.SetActive(false);
            }
        }
        purchaseShopData = null;
		purchasePackageData = null;
        isRecoveryStart = false;

        Debug.Log("Error VelrovoIAB : " + errorCode);
    }

    /// <summary>
    /// With a pending purchase this is a normal success. Without one, the SKU is treated as
    /// recovered and looked up in both lists, where the last match in each list wins.
    /// </summary>
    public void OnPurchaseFinished(string skuID)
    {
		if (purchaseShopData == null && purchasePackageData == null)
        {
			for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
			{
				if (GameDataBase.GetInstance().shopDatase[i].itemId == (ObscuredString)skuID)
				{
					purchaseShopData = GameDataBase.GetInstance().shopDatase[i];
				}
			}

			for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
			{
				if (GameDataBase.GetInstance().packageDatase[i].itemId == (ObscuredString)skuID)
				{
					purchasePackageData = GameDataBase.GetInstance().packageDatase[i];
				}
			}

			// An SKU found in neither list shows an error and ends the recovery. A found SKU shows
			// the loading panel while rewards are granted.
			if (purchaseShopData == null && purchasePackageData == null)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage", null), StringDatabase.GetString("UI_UnknownError", null), 
                    PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
				isRecoveryStart = false;

                if (MainLobbyController._instance != null)
                    MainLobbyController._instance.loadingTopPanel.SetActive(false);
                else if (Common.InGameManager != null)
                    Common.InGameManager.loadingTopPanel.SetActive(false);
			}
            else
            {
                if (MainLobbyController._instance != null)
                    MainLobbyController._instance.loadingTopPanel.SetActive(true);
                else if (Common.InGameManager != null)
                    Common.InGameManager.loadingTopPanel.SetActive(true);

                OnRecoveryComplete();
            }
        }
        else
        {
            SuccessPurchase();
        }
    }

    public void OnMessage(string messageWhat)
    {
        Debug.Log("OnMessage : " + messageWhat);
    }

    /// <summary>
    /// The only place that sets isInitialized. Without it, CheckRecoveryPurchase stays inactive.
    /// </summary>
    public void OnRecivedSKUPrice(string skuPricese)
    {
        isInitialized = true;
        Debug.Log("OnRecivedSKUPrice : " + skuPricese);
    }

    /// <summary>
    /// Runs the caller's success callback once and drops the pending purchase. The granting of
    /// rewards for a direct purchase is left to that callback.
    /// </summary>
    private void SuccessPurchase()
    {
        if (successCallback != null)
        {
            successCallback();
            successCallback = null;
            failCallback = null;
        }

        purchaseShopData = null;
        purchasePackageData = null;
    }

    /// <summary>
    /// Shop data takes priority when an SKU matched both lists. Cash items skip the cloud save and
    /// show the result at once.
    /// </summary>
    private void OnRecoveryComplete()
    {
        if (purchaseShopData != null)
        {
            Common.mainUserInfo.SetUserCash((int)purchaseShopData.totalValue, "ChargeShopCash");
            //캐쉬상점
            RecoveryCompleteEndCloudSave(string.Empty);
        }
        else if (purchasePackageData != null)
        {
            // Marks the package as owned by its index, then adds each reward only when it is
            // positive.
            Common.mainUserInfo.package[(int)purchasePackageData.index] = true;			

            if ((int)purchasePackageData.winditemvalue > 0)
            {
                Common.mainUserInfo.noWindItemCount += (int)purchasePackageData.winditemvalue;
            }
            if ((int)purchasePackageData.zoomitemvalue > 0)
            {
                Common.mainUserInfo.zoomItemCount += (int)purchasePackageData.zoomitemvalue;
            }

            if ((int)purchasePackageData.goldvalue > 0)
            {
                Common.mainUserInfo.SetUserGold((int)purchasePackageData.goldvalue, "PackageGold");
            }
            if ((int)purchasePackageData.cashvalue > 0)
            {
                Common.mainUserInfo.SetUserCash((int)purchasePackageData.cashvalue, "PcakageCash");
            }

            // When the game service is connected, the save is given this object and the method
            // name RecoveryCompleteEndCloudSave to report back to. Otherwise the result is shown
            // directly with an empty description.
            if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
                GameCloudSaveManager.Instance.SaveToCloud(gameObject, "RecoveryCompleteEndCloudSave", true);
            else
                RecoveryCompleteEndCloudSave(string.Empty);
        }
        else
        {
            if (MainLobbyController._instance != null)
                MainLobbyController._instance.loadingTopPanel.SetActive(false);
            else if (Common.InGameManager != null)
                Common.InGameManager.loadingTopPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the reward text before clearing the pending data, because the text is read from it.
    /// Package parts after the first are joined with ", ", so cash 1000 and gold 5000 give the cash
    /// text, then ", ", then the gold text. The cloud-save description follows on a new line.
    /// </summary>
    public void RecoveryCompleteEndCloudSave(string endCloudSaveResultDesc)
    {
        if (MainLobbyController._instance != null)
            MainLobbyController._instance.loadingTopPanel.SetActive(false);
        else if (Common.InGameManager != null)
            Common.InGameManager.loadingTopPanel.SetActive(false);

        string PackageGoodsStr = string.Empty;

        if (purchaseShopData != null)
        {
            PackageGoodsStr +=  string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma((int)purchaseShopData.totalValue));
        }
        else if (purchasePackageData != null)
        {
            if (purchasePackageData.cashvalue > 0)
            {
                PackageGoodsStr += string.Format(StringDatabase.GetString("UI_RestorePurchasesCash"), FMUtil.FormatComma((int)purchasePackageData.cashvalue));
            }
            if (purchasePackageData.goldvalue > 0)
            {
                PackageGoodsStr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesGold"), FMUtil.FormatComma((int)purchasePackageData.goldvalue));
            }
            if (purchasePackageData.winditemvalue > 0)
            {
                PackageGoodsStr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesItem"),
                    StringDatabase.GetString("HELP_0"), FMUtil.FormatComma((int)purchasePackageData.winditemvalue));
            }
            if (purchasePackageData.zoomitemvalue > 0)
            {
                PackageGoodsStr += string.Format(", " + StringDatabase.GetString("UI_RestorePurchasesItem"),
                    StringDatabase.GetString("HELP_4"), FMUtil.FormatComma((int)purchasePackageData.zoomitemvalue));
            }
        }

        purchaseShopData = null;
        purchasePackageData = null;
        isRecoveryStart = false;

        PopupDialogController.Create(StringDatabase.GetString("UI_RestorePurchasesCompleteTitle", null), string.Format(StringDatabase.GetString("UI_RestorePurchasesCompleteDesc", null),
            PackageGoodsStr) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);

        // Refreshes the lobby and any open shop or equipment view so that the new totals show.
        if (MainLobbyController._instance != null)
            MainLobbyController._instance.UpdateUserInfo();
        ChargeShopContainer chargeShopContainer = FindObjectOfType<ChargeShopContainer>();
        if (chargeShopContainer != null) chargeShopContainer.UpdateUserCoin();
        EquipmentViewContainer equipmentViewContainer = FindObjectOfType<EquipmentViewContainer>();
        if (equipmentViewContainer != null) equipmentViewContainer.UpdateUserCoin();
    }
}
