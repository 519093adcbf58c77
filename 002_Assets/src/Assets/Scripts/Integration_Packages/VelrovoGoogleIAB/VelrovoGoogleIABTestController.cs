/*
 * Test screen for in-app purchases through the VelrovoGoogleIAB singleton. It registers its
 * handlers, initializes the store with the comma-separated itemIDs and buys the item named by a
 * pressed button. Each callback is logged into stateList together with the selected item.
 */
using UnityEngine;

public class VelrovoGoogleIABTestController : MonoBehaviour 
{
	private VelrovoGoogleIAB velrovoIAB;
	public UITextList stateList;
	private string selectedItem = string.Empty;

	public string itemIDs = "archerybigm_cash_3000,archerybigm_cash_5000,archerybigm_cash_10000,archerybigm_cash_30000,archerybigm_cash_50000,archerybigm_cash_100000";

	void Awake()
	{
		velrovoIAB = VelrovoGoogleIAB.Instance;
	}

	void Start()
	{
		// The handlers are set before Initialize so that any callback it raises is logged.
		velrovoIAB.OnSetupFinished = OnSetupFinished;
		velrovoIAB.OnPurchaseStart = OnPurchaseStart;

		velrovoIAB.OnError = OnError;
		velrovoIAB.OnPurchaseFinished = OnPurchaseFinished;
		velrovoIAB.OnMessage = OnMessage;

		velrovoIAB.Initialize(1265,true,false,itemIDs,true);
	}

	public void OnSetupFinished(int retCode)
	{
		stateList.Add("OnSetupFinished > " + selectedItem + " > " + retCode);
	}

	public void OnRequestSKUPrice()
	{
	}

	/// <summary>
	/// The button's GameObject name is passed as the item ID, so button names need to match entries
	/// in itemIDs.
	/// </summary>
	public void OnBuyItem(GameObject selectedButton)
	{
		
		selectedItem = selectedButton.name;

		velrovoIAB.PurchaseItem(selectedItem);
	}

	public void OnPurchaseStart(string itemCode)
	{
		stateList.Add("OnPurchaseStart > " + selectedItem + " > " + itemCode);
	}

	public void OnRecivedSKUPrice(string skuPrices)
	{
		stateList.Add("PriceInfo > " + skuPrices);
	}

	public void OnError(int errorCode)
	{
		stateList.Add("OnError > " + selectedItem + " > Error : " + errorCode);
	}

	public void OnPurchaseFinished(string skuID)
	{
		stateList.Add("OnPurchaseFinished > " + skuID + " selectedItem " + selectedItem);
	}

	public void OnMessage(string messageWhat)
	{
		stateList.Add("OnMessage > " + selectedItem + " > " + messageWhat);
	}
}
