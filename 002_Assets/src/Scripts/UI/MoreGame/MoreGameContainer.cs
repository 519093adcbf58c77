/*
 * Fills a grid with up to 12 randomly chosen promoted game items and applies the shared background
 * textures from MoreGameManager. Each item is told to call OnClose when clicked. OnClose marks
 * that the panel has been shown, notifies the listener given to SetMoreGame by SendMessage, and
 * destroys the panel.
 */
using UnityEngine;

public class MoreGameContainer : MonoBehaviour {
	
	public GameObject moreGameItemContainerPrefab;
	
	public UITexture mainBGTexture;
	public UITexture closeBGTexture;
	public UITexture moreBGTexture;
	public UITexture startBGTexture;
	
	public UIGrid itemGrid;
	
	private GameObject eventListenerObject;
	private string listenerFuncName;
	
	public void SetMoreGame(GameObject eventListenerObject, string listenerFuncName) {
		this.eventListenerObject = eventListenerObject;
		this.listenerFuncName = listenerFuncName;

		mainBGTexture.mainTexture = MoreGameManager.Instance.mainBGTexture;
		closeBGTexture.mainTexture = MoreGameManager.Instance.closeBGTexture;
		moreBGTexture.mainTexture = MoreGameManager.Instance.moreBGTexture;
		startBGTexture.mainTexture = MoreGameManager.Instance.startBGTexture;
		
		// Takes 12 packages, or all of them when there are fewer.
		int[] randomIndexes;
		if(MoreGameManager.Instance.moreGamePackages.Count >= 12)
			randomIndexes = new int[12];
		else
			randomIndexes = new int[MoreGameManager.Instance.moreGamePackages.Count];
		
		// Redraws a slot whenever it repeats an earlier pick, so the indexes are distinct. With
		// fewer than 12 packages this yields every package in random order.
		for(int i=0; i<randomIndexes.Length; i++) {
			randomIndexes[i] = Random.Range(0, MoreGameManager.Instance.moreGamePackages.Count);
			for(int j=0; j<i; j++) {
				if(randomIndexes[i] == randomIndexes[j]) {
					i--;
				}
			}
		}
		for(int i=0; i<randomIndexes.Length; i++) {
			NGUITools.AddChild(itemGrid.gameObject, moreGameItemContainerPrefab).GetComponent<MoreGameItemContainer>().SetItem(MoreGameManager.Instance.moreGamePackages[randomIndexes[i]], this.gameObject, "OnClose");
		}
		itemGrid.Reposition();
	}
	
	public void OnClickMore() {
		PlatformToolsManager.Instance.OpenMoregame();
	}
	
	public void OnClose() {
		GameManager.Instance.isFirstShowMoreGame = true;
		
		// The listener is optional, and a missing receiver method is ignored.
		if(eventListenerObject != null && listenerFuncName != string.Empty)
			eventListenerObject.SendMessage(listenerFuncName, SendMessageOptions.DontRequireReceiver);
		
		Destroy(this.gameObject);
	}
	
	private void Awake() {
		Destroy(this.gameObject);
	}
}
