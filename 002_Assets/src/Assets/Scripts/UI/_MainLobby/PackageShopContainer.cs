/*
 * Decides whether the lobby package shop pops up, fills it with packages the user does not own,
 * and carries a purchase through to granting its contents. PackageShopInitialize applies the gates
 * and activates the object. StartBillingInitialize makes sure billing is started, and
 * SetPackageShop then rebuilds the grid with tiles that report clicks to OnPurchase.
 * purchasePackageData carries the chosen package from OnPurchase into StartPurchase and on to the
 * success, fail or cancel callback. On success, ownership and rewards are written into
 * Common.mainUserInfo and the list is rebuilt, after a cloud save when the game service is
 * connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PackageShopContainer : MonoBehaviour 
{
	public UIGrid itemGrid;
	public UIScrollView scrollView;
	/// <summary>
	/// Holds the package being bought. PurchasePackageCompleteAddItem reads it, so it has to be set
	/// when a success callback arrives.
	/// </summary>
	public PackageData purchasePackageData = null;

	public GameObject eventListenerObject;
	public	string listenerFuncName;

	public GameObject mainObject;
	
	public void PackageShopInitialize()
	{
		// The shop is never offered on the first play. The default true means a missing pref also
		// counts as a first play.
		if(Prefs.GetBoolean(PrefsKeys.isFirstPlay, true))
		{
			return;
		}

		int disableBoughtCount = 0;

		// Common.mainUserInfo.package is indexed by each package's own index field, not by its
		// position in the list.
		for(int packageCount = 0; packageCount < GameDataBase.GetInstance().packageDatase.Count; packageCount++)
		{
			if(Common.mainUserInfo.package[GameDataBase.GetInstance().packageDatase[packageCount].index])
			{
				disableBoughtCount++;
			}
		}

		// When every package is already owned there is nothing to sell, so no shop appears.
		if(GameDataBase.GetInstance().packageDatase.Count == disableBoughtCount)
		{
			return;
		}

		// The int overload of Random.Range excludes its upper bound, so the roll is 1 to 99. With
		// randomShowPackageProbability at 30, rolls 1–30 show the shop: 30 chances in 99.
		bool isShowPackageShop = UnityEngine.Random.Range(1, 100) <= Common.randomShowPackageProbability;
		
		if(!isShowPackageShop)
		{
			return;
		}
		
		// mainObject stays hidden while billing may still be starting; SetPackageShop shows it
		// again.
		mainObject.SetActive(false);
		
		// StartCoroutine needs an active GameObject, so the object is activated before the
		// coroutine starts.
		if(!this.gameObject.activeInHierarchy)
		{
			this.gameObject.SetActive(true);
		}

		StartCoroutine(StartBillingInitialize());
	}

	IEnumerator StartBillingInitialize()
	{
		// Billing is started only when GameManager reports it is not yet initialized. The loading
		// panel is shown half a second before OnBillingInitialize and hidden one second after it;
		// no result is checked.
		if(GameManager.Instance.isBillingInitialize == false)
		{
			MainLobbyController._instance.loadingTopPanel.SetActive(true);
			yield return new WaitForSeconds(0.5F);
			GameManager.Instance.OnBillingInitialize();
			yield return new WaitForSeconds(1.0F);
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
		}
		
		SetPackageShop();
	}

	public void SetPackageShop()
	{
		VelrovoIABManager.Instance.CheckRecoveryPurchase();

		if(!mainObject.activeInHierarchy)
		{
			mainObject.SetActive(true);
		}

		// The grid is rebuilt from scratch on every call, which is how the purchase callbacks
		// refresh it.
		DestroyItems();

		int unbuyItemCount = 0;

		for(int arrayCount=0; arrayCount<GameDataBase.GetInstance().packageDatase.Count; arrayCount++)
		{
			// Packages with isShow off are skipped, and so are owned packages, so a package
			// disappears from the list once its ownership flag is set.
			if(!GameDataBase.GetInstance().packageDatase[arrayCount].isShow || Common.mainUserInfo.package[GameDataBase.GetInstance().packageDatase[arrayCount].index])
			{
				continue;
			}

			GameObject prefab = Common.ResourceLoad("Prefabs/UI/PackageItemContainer", FileType.prefab, true) as GameObject;
			PackageItemContainer item = NGUITools.AddChild(itemGrid.gameObject, prefab).GetComponent<PackageItemContainer>();
			// Each tile is told to SendMessage "OnPurchase" to this object, which is how
			// OnPurchase receives the clicked PackageData.
			item.SetItem(GameDataBase.GetInstance().packageDatase[arrayCount], this.gameObject, "OnPurchase");

			unbuyItemCount++;
		}

		// repositionNow makes the grid lay out the new children; ResetPosition moves the scroll
		// view back to its start.
		itemGrid.repositionNow = true;
		this.scrollView.ResetPosition();

		// When no visible package is left to buy, the shop hides itself.
		if(unbuyItemCount <= 0)
		{
			this.OnClose();
		}
	}

	public void DestroyItems()
	{
		int childCount = this.itemGrid.GetChildList().Count;
		
		for(int count=0;count<childCount;count++)
		{
			GameObject obj = this.itemGrid.GetChild(count).gameObject;
			
			itemGrid.RemoveChild(obj.transform);
			
			Destroy(obj);
		}
		
		itemGrid.GetChildList().Clear();
		itemGrid.repositionNow = true;
		this.scrollView.ResetPosition();
	}
	
	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}

	public void OnPurchase(PackageData packageData)
	{
		purchasePackageData = null;

		if(packageData == null)
		{
			return;
		}

		purchasePackageData = packageData;

		// An already owned package is not charged again. The list is rebuilt so its tile goes
		// away, and the user gets a notice instead.
		if(Common.mainUserInfo.package[(int)purchasePackageData.index])
		{
			SetPackageShop();
			
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
			                             StringDatabase.GetString("UI_ReBuyPackageDesc"),
			                             PopupType.MB_OK);
			return;
		}

		StartPurchase();
	}

	public void StartPurchase()
	{
		// The loading panel stays up until a callback hides it; on the connected success path that
		// happens in EndCloudSave.
		MainLobbyController._instance.loadingTopPanel.SetActive(true);
		VelrovoIABManager.Instance.OnBuyPackageItem(purchasePackageData, SuccessPurchase, FailPurchase, CancelPurchase); 
	}

	public void SuccessPurchase()
	{
		// The rewards are granted on both branches. When connected, the refresh and the success
		// message wait for EndCloudSave, whose name is given to the cloud save as the method to
		// call on this object.
		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			PurchasePackageCompleteAddItem();

			GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndCloudSave", true);
			purchasePackageData = null;
		}
		else
		{
			PurchasePackageCompleteAddItem();
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
			
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
			                             StringDatabase.GetString("UI_BuyDialogSuccess"),
			                             PopupType.MB_OK);
			SetPackageShop();
		}
	}

	public void FailPurchase()
	{
		MainLobbyController._instance.loadingTopPanel.SetActive(false);
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             StringDatabase.GetString("UI_PurchaseFail"),
		                             PopupType.MB_OK);
		
		purchasePackageData = null;
	}

	public void CancelPurchase()
	{
		MainLobbyController._instance.loadingTopPanel.SetActive(false);
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             StringDatabase.GetString("UI_PurchaseCancel"),
		                             PopupType.MB_OK);
		
		purchasePackageData = null;
	}

	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		SetPackageShop();

		MainLobbyController._instance.loadingTopPanel.SetActive(false);
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),
		                             StringDatabase.GetString("UI_BuyDialogSuccess") + " \n" + endCloudSaveResultDesc,
		                             PopupType.MB_OK);
	}

	public void PurchasePackageCompleteAddItem()
	{
		// The ownership flag is set first; it is what keeps the package out of SetPackageShop's
		// list.
		Common.mainUserInfo.package[(int)purchasePackageData.index] = true;
		
		if(purchasePackageData.winditemvalue > 0)
		{
			Common.mainUserInfo.noWindItemCount += (int)purchasePackageData.winditemvalue;
		}
		
		if(purchasePackageData.zoomitemvalue > 0)
		{
			Common.mainUserInfo.zoomItemCount += (int)purchasePackageData.zoomitemvalue;
		}
		
		if(purchasePackageData.goldvalue > 0)
		{
			// Gold and cash go through SetUserGold and SetUserCash with a tag such as
			// PackageShopGold_3 for index 3. The item counts are added to the user info directly.
			// Each reward is applied only when its value is positive.
			Common.mainUserInfo.SetUserGold((int)purchasePackageData.goldvalue, "PackageShopGold_" + purchasePackageData.index);
		}
		
		if(purchasePackageData.cashvalue > 0)
		{
			Common.mainUserInfo.SetUserCash((int)purchasePackageData.cashvalue, "PackageShopCash_" + purchasePackageData.index);
		}
		MainLobbyController._instance.UpdateUserInfo();
	}
}
