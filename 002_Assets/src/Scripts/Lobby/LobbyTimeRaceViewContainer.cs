/*
 * Fills the single-mode scroll list when the object starts and shows the player's total
 * single-mode score, or 0 when there is no user info. The grid is cleared first, then gets one
 * mini-game button followed by a button per single-mode data entry. Each button calls back on this
 * object by method name, and the chosen mode is handed to the lobby controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyTimeRaceViewContainer : MonoBehaviour {
	
	public GameObject loadingTopPanel;
	public UIScrollView singleModeScollView;
	public UILabel totalBestScoreLabel;

	private void Start() {
		if(null == Common.mainUserInfo) {
			totalBestScoreLabel.text = "0";
		} else {
			totalBestScoreLabel.text = Common.mainUserInfo.GetTotalSingleModeScore().ToString("#,##0");
		}

		// Removes whatever buttons the grid already holds before rebuilding it.
		foreach(Transform tr in singleModeScollView.GetComponentInChildren<UIGrid>().GetChildList()) {
			singleModeScollView.GetComponentInChildren<UIGrid>().RemoveChild(tr);
		}

		// The mini-game button always comes first, ahead of the single-mode entries.
		GameObject miniGo = Instantiate(Common.ResourceLoad("Prefabs/UI/SingleModeButton", FileType.prefab), Vector3.zero, Quaternion.identity, singleModeScollView.gameObject.GetComponentInChildren<UIGrid>().transform) as GameObject;
		SingleModeButtonController miniController = miniGo.GetComponent<SingleModeButtonController>();
		miniController.eventListener = this.gameObject;
		miniController.touchedEventFuncName = "OnStartMiniGame";
		miniController.SetMiniGameButton();

		Dictionary<int, SingleModeData> datases = GameDataBase.GetInstance().singleModeDatase;
		foreach(KeyValuePair<int, SingleModeData> data in datases) {
			GameObject go = Instantiate(Common.ResourceLoad("Prefabs/UI/SingleModeButton", FileType.prefab), Vector3.zero, Quaternion.identity, singleModeScollView.gameObject.GetComponentInChildren<UIGrid>().transform) as GameObject;
			SingleModeButtonController stageController = go.GetComponent<SingleModeButtonController>();
			stageController.eventListener = this.gameObject;
			stageController.touchedEventFuncName = "OnEnterSingleMode";
			stageController.SetButton(data.Value);
		}

		// The grid is enabled and repositioned only after all buttons exist, then the scroll view
		// resets to its start.
		singleModeScollView.GetComponentInChildren<UIGrid>().enabled = true;
		singleModeScollView.GetComponentInChildren<UIGrid>().Reposition();
		singleModeScollView.ResetPosition();
	}

	public void OnEnterSingleMode(SingleModeData singleModeData) {
		// Stored globally before the lobby starts the mode.
		Common.singleModeData = singleModeData;
		MainLobbyController._instance.OnStartSingleMode();
	}
	
	public void OnStartMiniGame() {
		MainLobbyController._instance.OnStartMiniGame();
	}
}
