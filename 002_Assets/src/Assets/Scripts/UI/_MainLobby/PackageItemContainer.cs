/*
 * Fills one package tile in the lobby shop from a PackageData and hands that data back when the
 * tile is bought. SetItem stores the listener object and method name, loads the picture and the
 * title and description texts by package index, and picks the price text. ByuItem later passes the
 * stored PackageData to that listener through SendMessage.
 */
using UnityEngine;

public class PackageItemContainer : MonoBehaviour 
{
	public UITexture mainTexture;
	public UILabel packageTitleLabel;
	public UILabel packageDescLabel;
	public UILabel priceInAppLabel;

	private PackageData _packageData;
	private GameObject _eventListenerObject;
	private	string listenerFuncName;

	public void SetItem(PackageData packageData, GameObject eventListenerObject, string listenerFuncName)
	{
		_packageData = packageData;
		this._eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;
		// The texture path and both string keys come from the package index; for index 3 they are
		// Graphics/Texture/package3, PACKAGE_TITLE_3 and PACKAGE_DESC_3.
		mainTexture.mainTexture = Common.ResourceLoad("Graphics/Texture/package" + packageData.index, FileType.prefab, true) as Texture;

		packageTitleLabel.text = StringDatabase.GetString("PACKAGE_TITLE_" + packageData.index);
		packageDescLabel.text = StringDatabase.GetString("PACKAGE_DESC_" + packageData.index);

		string priceString = string.Empty;

		// The store price table is keyed by itemId; when it is empty or lacks this item, the
		// localized localPrice text is used instead.
		if(VelrovoGoogleIAB.Instance.itemPrices.Count == 0 || !VelrovoGoogleIAB.Instance.itemPrices.ContainsKey(packageData.itemId))
		{
			priceString = StringDatabase.GetString(packageData.localPrice);
		}
		else
		{
			priceString = VelrovoGoogleIAB.Instance.itemPrices[packageData.itemId];
		}

		// Even a store price is replaced by the localized localPrice when it is null, empty or
		// exactly the literal "0.99 $".
		if(priceString == null || priceString == "0.99 $" || priceString == string.Empty || priceString == string.Empty)
		{
			priceInAppLabel.text = StringDatabase.GetString(packageData.localPrice);
		}
		else
		{
			priceInAppLabel.text = priceString;
		}
	}

	public void OnClickBuyItem()
	{
		ByuItem();
	}

	public void ByuItem()
	{
		// Nothing is sent before SetItem has stored a listener. DontRequireReceiver means no error
		// is raised when the listener lacks the named method.
		if(_eventListenerObject != null && listenerFuncName != string.Empty)
		{
			_eventListenerObject.SendMessage(listenerFuncName, _packageData, SendMessageOptions.DontRequireReceiver);
		}
	}
}
