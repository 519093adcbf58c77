/*
 * One row of the charge shop list. SetItem fills the icons, labels and bonus badge from a ShopData
 * row and stores a listener object and method name. A diamond row is handed straight to that
 * listener through SendMessage, while a gold row first asks for confirmation. If the user has too
 * few diamonds for a gold row, a dialog offers a rewarded video whose callback adds two diamonds
 * and refreshes the counts on any open shop or equipment view and the lobby.
 */
using UnityEngine;
using Assets.Scripts.Util;


public class ChargeItemContainer : MonoBehaviour
{
    public GameObject bonusValue;
    public UISprite valueIcon;
    public UISprite priceIcon;
    public UILabel valueLabel;
    public UILabel bonusLabel;
    public UILabel priceCashLabel;
    public UILabel priceInAppLabel;

    private ShopData shopData;
    private GameObject eventListenerObject;
    private string listenerFuncName;


    public void SetItem(ShopData shopData, GameObject eventListenerObject, string listenerFuncName)
    {
        this.shopData = shopData;
        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;

        // The badge shows only when bonus is positive, but its label shows bonusValue rather than
        // bonus.
        if (0 < shopData.bonus)
        {
            bonusValue.SetActive(true);
            bonusLabel.text = FMUtil.FormatComma(shopData.bonusValue);
        }
        else
        {
            bonusValue.SetActive(false);
        }

        // Diamond rows show a dollar price string in the in-app label instead of the coin icon and
        // coin price; that string comes from the item id below, not from shopData.price.
        if (shopData.type.Equals(ShopData.ChargeType._Dia))
        {//시드충전
            valueIcon.spriteName = "cash";         
            priceIcon.gameObject.SetActive(false);
            priceCashLabel.gameObject.SetActive(false);
            priceInAppLabel.gameObject.SetActive(true);
			
			string tempStr = string.Empty;
            // An item id not listed here leaves the price label empty.
            switch(shopData.itemId){
			case "archerybigm_cash_3000":
				tempStr = "$ 0.99"; //0.99 $
			break;
			
			case"archerybigm_cash_5000": //1.99 $
			tempStr = "$ 1.99"; break; 

			case"archerybigm_cash_10000": //4.99 $
			tempStr = "$ 4.99"; break; 

			case"archerybigm_cash_30000": //9.99 $
			tempStr = "$ 9.99"; break;

			case"archerybigm_cash_50000": //24.99 $
			tempStr = "$24.99"; break;

			case"archerybigm_cash_100000": //49.99 $
			tempStr = "$49.99"; break;
			}
			priceInAppLabel.text = tempStr;
        }
        else if(shopData.type == ShopData.ChargeType._Gold)
        {//골드충전
            valueIcon.spriteName = "coin";
            priceIcon.gameObject.SetActive(true);
            priceCashLabel.gameObject.SetActive(true);
            priceInAppLabel.gameObject.SetActive(false);
            priceCashLabel.text = FMUtil.FormatComma(shopData.price);
        }

        valueLabel.text = FMUtil.FormatComma(shopData.totalValue);
    }

    public void OnClickBuyItem() {
        // A gold row costs price diamonds. If the user has fewer, for example price 50 with cash
        // 30, no purchase starts and the dialog names showAdGetCash as its callback instead.
        if( shopData.type == ShopData.ChargeType._Gold && shopData.price > Common.mainUserInfo.cash )
        {
            Evledex4Unity.Instance.plusLog("ChargeItemContainer.OnClickBuyItem.shopData.price > Common.mainUserInfo.cash");
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), "Watch Video To Get 2 diamonds", PopupType.MB_OKCancle, this.gameObject, "showAdGetCash");
            return;
        }

        string resultDesc = string.Empty;
        if (shopData.type == ShopData.ChargeType._Gold)
        {
            resultDesc = string.Format(StringDatabase.GetString("UI_ShopBuyGoldDesc"), FMUtil.FormatComma(shopData.totalValue));
            PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), resultDesc, PopupType.MB_OKCancle, this.gameObject, "ByuItem");
        }
        else
        {
            ByuItem();
        }
    }

    public void ByuItem() {
        // Nothing is sent unless SetItem supplied a listener, and DontRequireReceiver keeps a
        // missing method from raising an error.
        if (eventListenerObject != null && listenerFuncName != string.Empty)
        {
            eventListenerObject.SendMessage(listenerFuncName, shopData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnCashCharge()
    {       
        // Expects the listener to carry a ChargeShopContainer, then reopens it on the diamond tab
        // while keeping its own listener, callback name and destroy flag.
        ChargeShopContainer container = eventListenerObject.GetComponent<ChargeShopContainer>();
        container.SetShopData(ShopData.ChargeType._Dia, container.eventListenerObject, container.listenerFuncName, container.objDestroy);
    }

    public void OnAdCallbackCash()
    {
        // The reward is fixed at two diamonds, matching the text of the dialog below.
        Common.mainUserInfo.SetUserCash(2, "ShowGoldRewardVideo");
        // Only the views that are currently open are refreshed; a missing one is logged and
        // skipped.
        if (FindObjectOfType<ChargeShopContainer>() != null)
        {
            FindObjectOfType<ChargeShopContainer>().UpdateUserCoin();
        }
        else
        {
            Evledex4Unity.Instance.plusLog("ChargeShopContainer==NULL");
        }
        if (FindObjectOfType<EquipmentViewContainer>() != null)
        {
            FindObjectOfType<EquipmentViewContainer>().UpdateUserCoin();
        }
        else
        {
            Evledex4Unity.Instance.plusLog("EquipmentViewContainer==NULL");
        }

        MainLobbyController._instance.UpdateUserInfo();
        PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), "You obtained 2 diamonds", PopupType.MB_OK, this.gameObject,"RewardAdsEndBGMCheck");


    }


    public void showAdGetCash()
    {
        Evledex4Unity.Instance.ShowVideoAd("14");
        // OnAdCallbackCash is registered with AdVedioCallBack right after the ad request, and it
        // pays the reward when that callback fires.
        AdVedioCallBack.Instance.SetCallback(OnAdCallbackCash);
    }
}
