/*
 * Runs the charge shop panel. SetShopData stores the tab, listener and destroy flag, hides the
 * content and starts a coroutine. That coroutine starts billing setup if GameManager reports it is
 * not done, then marks the tab button, shows the gold and diamond counts and builds one
 * ChargeItemContainer for each visible ShopData row of that type. Each row reports back through
 * OnPurchase. Diamond rows go to the in-app purchase manager with success, failure and cancel
 * callbacks, while gold rows are paid for at once with diamonds. purchaseShopData holds the row in
 * progress until those callbacks run.
 */
using UnityEngine;
using System;
using Assets.Scripts.Util;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;

public class ChargeShopContainer : MonoBehaviour
{
    public UIGrid itemGrid;
    public UIScrollView scrollView;
    

    public UILabel goldLabel;
    public UILabel cashLabel;

    public GameObject[] mainButtons;

    public GameObject loadingTopPanel;

    public ChargeItemContainer chargeItemContainer;

    /// <summary>
    /// Used as an index into mainButtons, so the ChargeType values must match the order of the tab
    /// buttons.
    /// </summary>
    private ShopData.ChargeType chargeType;
    
    /// <summary>
    /// Object and method that are told through SendMessage when the panel closes;
    /// ChargeItemContainer.OnCashCharge passes them back in when it switches tabs.
    /// </summary>
    public GameObject eventListenerObject;
    public string listenerFuncName; 
    public ShopData purchaseShopData;
    /// <summary>
    /// When true, OnClose destroys the panel instead of only hiding it.
    /// </summary>
    public bool objDestroy;
    /// <summary>
    /// Holds the tabs and the list, and stays hidden until _SetShopData runs after billing setup.
    /// </summary>
    public GameObject mainObject;

    private void Awake()
    {
    }

    public void SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject=null, string listenerFuncName="", bool objDestroy=false)
    {
        this.chargeType = chargeType;
        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;
        this.objDestroy = objDestroy;

        // The content is hidden here so the list cannot be used before billing is ready.
        mainObject.SetActive(false);

        // StartCoroutine needs an active object, so the panel is switched on before the coroutine
        // starts.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        
        StartCoroutine(StartBillingInitialize(chargeType, eventListenerObject, listenerFuncName, objDestroy));
    }

   
    IEnumerator StartBillingInitialize(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false)
    {
        // While setup runs, the loading panel stays up for a fixed 0.5 s before the call and 1 s
        // after it; the coroutine does not read a result back.
        if (!GameManager.Instance.isBillingInitialize)
        {
            loadingTopPanel.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            GameManager.Instance.OnBillingInitialize();

			yield return new WaitForSeconds(1.0f);

            loadingTopPanel.SetActive(false);
        }

        _SetShopData(chargeType, eventListenerObject, listenerFuncName, objDestroy);
    }
    void _SetShopData(ShopData.ChargeType chargeType, GameObject eventListenerObject = null, string listenerFuncName = "", bool objDestroy = false)
    {
        // Asks the purchase manager to check for purchases to recover every time the shop content
        // is built.
        VelrovoIABManager.Instance.CheckRecoveryPurchase();

        if (!mainObject.activeInHierarchy)
        {
            mainObject.SetActive(true);
        }

        // Every tab is reset to unselected, and then only the button at index (int)chargeType is
        // marked as selected.
        for (int i = 0; i < mainButtons.Length; i++)
        {
            mainButtons[i].transform.FindChild("SelectedBG").gameObject.SetActive(false);
            mainButtons[i].transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
        }
        mainButtons[(int)chargeType].transform.FindChild("SelectedBG").gameObject.SetActive(true);
        mainButtons[(int)chargeType].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);



        // Both counts are cast to int before they are formatted with commas.
        goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
        cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash); 

        SetItems();
    }
    public void OnSelectedMainTab(GameObject selectedTab)
    {
        // Each tab object must be named exactly like a ChargeType value for this parse to work.
        chargeType = EnumUtil<ShopData.ChargeType>.Parse(selectedTab.name);

        for (int i = 0; i < mainButtons.Length; i++)
        {
            mainButtons[i].transform.FindChild("SelectedBG").gameObject.SetActive(false);
            mainButtons[i].transform.FindChild("UnSelectedBG").gameObject.SetActive(true);
        }
        mainButtons[(int)chargeType].transform.FindChild("SelectedBG").gameObject.SetActive(true);
        mainButtons[(int)chargeType].transform.FindChild("UnSelectedBG").gameObject.SetActive(false);

        SetItems();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        if (eventListenerObject != null && listenerFuncName != string.Empty)
        {
            eventListenerObject.SendMessage(listenerFuncName, SendMessageOptions.DontRequireReceiver);
        }

        if (objDestroy)
        {
            Destroy(gameObject);
        }
    }

    public void SetItems()
    {
        // Old rows are removed first so that rows from the previous tab do not remain.
        DestroyItems();

        for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
        {
            // A row is kept only if its type matches the current tab and its isShow flag is set.
            if (!chargeType.Equals(GameDataBase.GetInstance().shopDatase[i].type) || !GameDataBase.GetInstance().shopDatase[i].isShow)
                continue;

            // Each kept row is a new instance of the ChargeItemContainer prefab, parented to the
            // grid and set to call OnPurchase on this object.
            GameObject prefab = Common.ResourceLoad("Prefabs/UI/ChargeItemContainer", FileType.prefab) as GameObject;
            GameObject obj = NGUITools.AddChild(itemGrid.gameObject, prefab);
            ChargeItemContainer container = obj.GetComponent<ChargeItemContainer>();
            container.SetItem(GameDataBase.GetInstance().shopDatase[i], this.gameObject, "OnPurchase");
        }
        
        // The grid lays out its children on its next update, and the scroll view returns to its
        // start.
        itemGrid.repositionNow = true;
        scrollView.ResetPosition();
    }

    public void DestroyItems()
    {
        int childCount = itemGrid.GetChildList().Count;
        for (int i = 0; i < childCount; i++)
        {
            // Each child is detached from the grid before Destroy, which Unity carries out only at
            // the end of the frame.
            GameObject itemContainer = itemGrid.GetChild(i).gameObject;
            itemGrid.RemoveChild(itemContainer.transform);
            Destroy(itemContainer);
        }

        itemGrid.GetChildList().Clear();
        itemGrid.repositionNow = true;
        scrollView.ResetPosition();
    }

    
    public void OnPurchase(ShopData shopData)
    {
        purchaseShopData = shopData;
       
        // A null row stops here, after purchaseShopData has already been set to null.
        if (purchaseShopData == null)
            return;

		// Any play mode whose enum value lies from Multi_1 to OfflineBattle blocks buying and
		// shows a message.
		if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.Multi_1 && (int)GameManager.Instance.gamePlayMode <= (int)GamePlayMode.OfflineBattle)
        {
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), PopupType.MB_OK);
            return;
        }

        if ((int)purchaseShopData.type == (int)ShopData.ChargeType._Dia)
        {
            GameManager.Instance.isPurchasing=true;
            StartPurchase();
        }
        else if (purchaseShopData.type == ShopData.ChargeType._Gold)
        {
            // Gold is bought by taking price diamonds and adding totalValue gold, so price 10 and
            // totalValue 1000 give cash -10 and gold +1000. OnClickBuyItem has already checked
            // that the user has enough cash.
            Common.mainUserInfo.SetUserCash(purchaseShopData.price * -1, "ChargeShopGold");
            Common.mainUserInfo.SetUserGold(purchaseShopData.totalValue, "ChargeShopGold");


            // When connected to the game service, the new totals are saved to the cloud and
            // EndCloudSave shows the success message; otherwise the message appears at once.
            if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
            {
                GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave", true);
            }
            else
            {
                PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK);
            }

            MainLobbyController._instance.UpdateUserInfo();
            UpdateUserCoin();
            purchaseShopData = null;
        } 
    }

    public void StartPurchase()
    {
		// The three methods below are passed as callbacks, and they read purchaseShopData, so the
		// row must still be set when they run.
		VelrovoIABManager.Instance.OnBuyItem(purchaseShopData, SuccessPurchase, FailPurchase, CancelPurchase);
    }

    public void SuccessPurchase()
    {
        // When connected, the diamonds are added and a cloud save starts; clearing isPurchasing
        // and hiding the loading panel are left to EndCloudSave.
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            Common.mainUserInfo.SetUserCash(purchaseShopData.totalValue, "ChargeShopCash");
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave", true);
            purchaseShopData = null;
        }
        else
        {
            GameManager.Instance.isPurchasing = false;
            loadingTopPanel.SetActive(false);
            Common.mainUserInfo.SetUserCash(purchaseShopData.totalValue, "ChargeShopCash");
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess"), PopupType.MB_OK);
            MainLobbyController._instance.UpdateUserInfo();
            UpdateUserCoin();
        }
    }

    public void FailPurchase()
    {
        GameManager.Instance.isPurchasing = false;
        loadingTopPanel.SetActive(false);
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseFail"), PopupType.MB_OK);
        purchaseShopData = null;
    }

    public void CancelPurchase()
    {
        GameManager.Instance.isPurchasing = false;
        loadingTopPanel.SetActive(false);
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_PurchaseCancel"), PopupType.MB_OK);
        purchaseShopData = null;
    }

    /// <summary>
    /// Called by name from SaveToCloud with a result text, which is shown on a new line under the
    /// success message.
    /// </summary>
    public void EndCloudSave(string endCloudSaveResultDesc)
    {
        GameManager.Instance.isPurchasing = false;
        loadingTopPanel.SetActive(false);
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("UI_BuyDialogSuccess")+" \n"+endCloudSaveResultDesc, PopupType.MB_OK);
        MainLobbyController._instance.UpdateUserInfo();
        UpdateUserCoin();
    }

    public void UpdateUserCoin()
    {
        cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);
        goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
    }
}
