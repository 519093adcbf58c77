/*
 * Shows one promoted game tile with textures from MoreGameManager and its package. A click opens
 * the market details page for the package's aosPackage id, then sends listenerFuncName to the
 * listener, which MoreGameContainer sets to its own OnClose.
 */
using UnityEngine;

public class MoreGameItemContainer : MonoBehaviour {
	
	public UITexture backBGTexture;
	public UITexture ItemBGTexture;
	public UITexture GotItTexture;
	
	public GameObject gotItButton;
	
	private MoreGamePackage moreGamePackage;
	
	private GameObject eventListenerObject;
	private string listenerFuncName;
	
	public void SetItem(MoreGamePackage moreGamePackage, GameObject eventListenerObject, string listenerFuncName) {
		this.moreGamePackage = moreGamePackage;
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;

		backBGTexture.mainTexture = MoreGameManager.Instance.itemBackBGTexture;
		ItemBGTexture.mainTexture = moreGamePackage.itemBGTexture;
		GotItTexture.mainTexture = MoreGameManager.Instance.gotItTexture;
	}
	
	public void OnClickItem() {
		// SetItem must run first, since the package supplies the id.
		Application.OpenURL("market://details?id=" + moreGamePackage.aosPackage);

		// A missing receiver method is ignored.
		if(eventListenerObject != null)
			eventListenerObject.SendMessage(listenerFuncName, SendMessageOptions.DontRequireReceiver);
	}
}
