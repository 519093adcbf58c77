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
	}
	
	public void OnClickItem() {
	}
}
