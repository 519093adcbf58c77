/*
 * Builds the lobby's stage map once and then only refreshes it. Each map background is a 720-wide
 * page, and stage points are laid out on it as a zigzag of 4 per row and 5 rows per 20 stages.
 * Lines join consecutive points and are coloured by progress. Later calls to ResetViewContainer
 * reuse the points to refresh their locked and medal state and to recenter the view. Tapping a
 * point fills stageInfoPopup from that stage's data, and OnStartStage hands the stage chosen last
 * to the lobby controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyStageViewContainer : MonoBehaviour {

	/// <summary>
	/// Set once the stage points have been built. From then on, ResetViewContainer only refreshes
	/// the existing points and recenters, instead of building again.
	/// </summary>
	public bool isInitContainer;
	/// <summary>
	/// The recentering math uses currentStageIndex / 20 as an index into this list, so it relies on
	/// each background holding 20 stages.
	/// </summary>
	private List<GameObject> backgrounds = new List<GameObject>();
	/// <summary>
	/// Indexed by stage index, so stage indices must run from 0 to the stage count minus 1.
	/// </summary>
	private StagePointContainer[] stagePoints;

	public GameObject stageInfoPopup;
	public StageData selectedStageData;

	public void OnEnable() {
		// Each enable starts the panel fully transparent.
		gameObject.GetComponent<UIPanel>().alpha = 0.0f;
	}

	public void ResetViewContainer() {
		int pos = 0;
		if(isInitContainer) {
			foreach(var stagePoint in stagePoints) {
				// A point is locked when its stage lies beyond the player's current stage.
				stagePoint.RefreshStagePoint(stagePoint.stageData.index > Common.mainUserInfo.currentStageIndex, Common.mainUserInfo.currentMedalTypes[(int)stagePoint.stageData.index]);
			}

			// Stage 45 gives page 2. When the current index is at or past the stage count, for
			// example 40 with 40 stages, it drops from 2 to 1 so it stays inside backgrounds.
			pos = (int)Common.mainUserInfo.currentStageIndex / 20;
 			if(Common.mainUserInfo.currentStageIndex >= GameDataBase.GetInstance().stageDatase.Count) {
				pos -= 1;
			}
			gameObject.GetComponent<UICenterOnChild>().CenterOn(backgrounds[pos].gameObject.transform);
			return;
		}

		Dictionary<int, StageData> datases = GameDataBase.GetInstance().stageDatase;
		GameObject backgroundGO = null;
		int addBG = 0;
		int sectionCnt = 0;
		bool isLiftRight = true;
		bool isLiftUp = true;
		
		stagePoints = new StagePointContainer[datases.Count];
		foreach(KeyValuePair<int, StageData> data in datases) {
			StageData stageData = data.Value;
			int stageIndex = (int)stageData.index;
			
			// A new background starts whenever the map scene name differs from the previous
			// stage's, so stages sharing a map must come one after another in the dictionary's
			// order.
			if(null == backgroundGO || backgroundGO.name != stageData.mapSceneName) {
				backgroundGO = Instantiate(Common.ResourceLoad("Prefabs/UI/StageViewBackground", FileType.prefab), this.transform) as GameObject;
				backgroundGO.name = stageData.mapSceneName;
				// Backgrounds sit side by side, 720 units apart, all lowered by 60.
				backgroundGO.transform.localPosition = new UnityEngine.Vector3(720.0f, 0.0f, 0.0f) * addBG + new UnityEngine.Vector3(0.0f, -60f, 0.0f);
				backgroundGO.transform.localScale = UnityEngine.Vector3.one;
				backgroundGO.GetComponent<UITexture>().mainTexture = Common.ResourceLoad("Graphics/MapLobbyBackground/" + stageData.mapSceneName, FileType.prefab) as UnityEngine.Texture;
				backgrounds.Add(backgroundGO);
				addBG++;
			}

			GameObject pointGO = Instantiate(Common.ResourceLoad("Prefabs/UI/StagePointContainer", FileType.prefab), backgroundGO.transform) as GameObject;
			pointGO.name = stageData.index.ToString();
			pointGO.transform.localScale = UnityEngine.Vector3.one;
			// Per 20 stages the column is sectionCnt % 4 and the row is (sectionCnt % 20) / 4, 150
			// units apart. For example, sectionCnt 5 in a top-down block, on a row running
			// leftward, lands at (225 - 150, 300 - 150) = (75, 150).
			if(isLiftUp) {
				if(isLiftRight) {
					pointGO.transform.localPosition = new UnityEngine.Vector3(-225.0f, 300.0f, 0.0f) + new UnityEngine.Vector3(150 * (sectionCnt % 4), -150 * ((sectionCnt % 20) / 4), 0.0f);
				} else {
					pointGO.transform.localPosition = new UnityEngine.Vector3(225.0f, 300.0f, 0.0f) + new UnityEngine.Vector3(-150 * (sectionCnt % 4), -150 * ((sectionCnt % 20) / 4), 0.0f);
				}
			} else {
				if(isLiftRight) {
					pointGO.transform.localPosition = new UnityEngine.Vector3(-225.0f, -300.0f, 0.0f) + new UnityEngine.Vector3(150 * (sectionCnt % 4), 150 * ((sectionCnt % 20) / 4), 0.0f);
				} else {
					pointGO.transform.localPosition = new UnityEngine.Vector3(225.0f, -300.0f, 0.0f) + new UnityEngine.Vector3(-150 * (sectionCnt % 4), 150 * ((sectionCnt % 20) / 4), 0.0f);
				}
			}

			// The button calls OnSelectedStage with the point object, whose name is the stage
			// index.
			UIHelper.AddOnClickEventForNGUI(this, pointGO.GetComponent<UIButton>(), "OnSelectedStage", pointGO, null);
			StagePointContainer container = pointGO.GetComponent<StagePointContainer>();
			// The last flag marks the point for the player's current stage.
			container.SetStagePoint(stageData, stageData.index > Common.mainUserInfo.currentStageIndex, Common.mainUserInfo.currentMedalTypes[stageIndex], stageData.index == Common.mainUserInfo.currentStageIndex);
			stagePoints[stageIndex] = pointGO.GetComponent<StagePointContainer>();

			sectionCnt++;
			// Every 4 points the row direction reverses, giving a zigzag path.
			if(sectionCnt % 4 == 0) {
				isLiftRight = !isLiftRight;
			}
			// Every 20 points the block switches between top-down and bottom-up. The extra flip
			// cancels the one just made at the multiple of 4, so the next block's first row keeps
			// the previous row's direction.
			if(sectionCnt % 20 == 0) {
				isLiftUp = !isLiftUp;
				isLiftRight = !isLiftRight;
			}
		}
		isInitContainer = true;
		
		int index = 0;
		bool isConnectLeft = true;
		isLiftUp = true;
		// Draws one connector from each point to the next, so n points get n - 1 lines, each
		// parented to the background of the earlier point.
		foreach(StagePointContainer pointContainer in stagePoints) {
			if(index == stagePoints.Length - 1)
				break;

			GameObject LineGO = Instantiate(Common.ResourceLoad("Prefabs/UI/MapBGLine", FileType.prefab), pointContainer.gameObject.transform.parent) as GameObject;
			
			// The fourth point of a row links vertically to the row below (top-down block) or
			// above (bottom-up block), using a line rotated 90 degrees and shifted half a row
			// spacing.
			if(index % 4 == 3) {
				LineGO.transform.position = pointContainer.transform.position;
				if(isLiftUp) {
					LineGO.transform.localPosition += new UnityEngine.Vector3(0.0f, -75.0f, 0.0f);
				} else {
					LineGO.transform.localPosition += new UnityEngine.Vector3(0.0f, 75.0f, 0.0f);
				}
				LineGO.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
				LineGO.transform.localScale = new UnityEngine.Vector3(1f, 1.7f, 1f);
			} else {
				LineGO.transform.position = pointContainer.transform.position;
				// Other points link half a spacing toward the next point in the row's direction.
				LineGO.transform.localPosition += new UnityEngine.Vector3((isConnectLeft) ? 75.0f : -75.0f, 0.0f, 0.0f);
				LineGO.transform.localScale = new UnityEngine.Vector3(1f, 1.7f, 1f);
			}

			index++;
			// The link from point 19 to point 20 crosses into the next background. It is laid
			// flat, moved 150 right and half a row toward the block edge, and widened to 250.
			if(index % 20 == 0 && index != 0) {
				LineGO.transform.localRotation = Quaternion.identity;
				LineGO.transform.localPosition += new UnityEngine.Vector3(150.0f, (isLiftUp) ? 75.0f : -75.0f, 0.0f);
				LineGO.GetComponent<UISprite>().width = 250;
			} else {
				LineGO.GetComponent<UISprite>().width = 150;
			}
			
			// These toggles mirror the layout toggles above so that each line follows its row's
			// direction.
			if(index % 4 == 0) {
				isConnectLeft = !isConnectLeft;
			}
			if(index % 20 == 0) {
				isLiftUp = !isLiftUp;
				isConnectLeft = !isConnectLeft;
			}
			
			// index now names the stage the line leads to, so lines into unlocked stages are white
			// and the rest are black.
			if(index <= Common.mainUserInfo.currentStageIndex) {
				LineGO.GetComponent<UISprite>().color = Color.white;
			} else {
				LineGO.GetComponent<UISprite>().color = Color.black;
			}
		}
		
		pos = (int)Common.mainUserInfo.currentStageIndex / 20;
 		if(Common.mainUserInfo.currentStageIndex >= GameDataBase.GetInstance().stageDatase.Count) {
			pos -= 1;
		}
		gameObject.GetComponent<UIScrollView>().ResetPosition();
		// Drag amount is the page over the last page index. With 3 backgrounds and pos 1, the view
		// scrolls to 0.5.
		gameObject.GetComponent<UIScrollView>().SetDragAmount((float)pos / ((float)backgrounds.Count - 1.0f), 0.0f, false);
	}
	
	public void CheckOnOffStageBG() {
		// Counts whole 720-wide pages in the scroll offset. An x of -3000 gives 4, so backgrounds
		// 0 to 8 stay active and the rest are switched off.
		int index = (int)(Mathf.Abs((float)this.transform.localPosition.x) / 720.0f);
		for(int i=0; i<backgrounds.Count; i++) {
			if(i >= (index-4) && i <= (index+4)) {
				backgrounds[i].SetActive(true);
			} else {
				backgrounds[i].SetActive(false);	
			}
		}
	}
	
	public void OnSelectedStage(GameObject selectedObject) {
		// The point's name holds its stage index, set when it was built.
		selectedStageData = GameDataBase.GetInstance().stageDatase[int.Parse(selectedObject.name)];

		if(null == selectedStageData) {
			Debug.LogError("not found stage. " + selectedObject.name);
			return ;
		}

		// MedalType.Size counts as no medal and hides the sprite. Otherwise the sprite name is the
		// enum's name, and the ray shows only for a gold medal.
		if(Common.mainUserInfo.currentMedalTypes[(int)selectedStageData.index] == MedalType.Size) {
			stageInfoPopup.transform.FindChild("LastMedalSprite").gameObject.SetActive(false);
		} else {
			stageInfoPopup.transform.FindChild("LastMedalSprite").GetComponent<UISprite>().spriteName = Common.mainUserInfo.currentMedalTypes[(int)selectedStageData.index].ToString();
			stageInfoPopup.transform.FindChild("LastMedalSprite").gameObject.SetActive(true);
			stageInfoPopup.transform.FindChild("LastMedalSprite/WinRay").gameObject.SetActive(Common.mainUserInfo.currentMedalTypes[(int)selectedStageData.index] == MedalType.GoldMedal);
		}
		
        // The index is zero-based and is displayed from 1.
        stageInfoPopup.transform.FindChild("StageTitle").GetComponent<UILabel>().text = "STAGE " + ((int)selectedStageData.index + 1);
		// score2, score1 and score0 fill the gold, silver and bronze rows, and the reward fields
		// below follow the same order.
		stageInfoPopup.transform.FindChild("GoldScoreLabel").GetComponent<UILabel>().text = selectedStageData.score2.ToString("#,#");
		stageInfoPopup.transform.FindChild("SilverScoreLabel").GetComponent<UILabel>().text = selectedStageData.score1.ToString("#,#");
		stageInfoPopup.transform.FindChild("BronzeScoreLabel").GetComponent<UILabel>().text = selectedStageData.score0.ToString("#,#");
		stageInfoPopup.transform.FindChild("GoldPrizeLabel").gameObject.SetActive(true);
		stageInfoPopup.transform.FindChild("SilverPrizeLabel").gameObject.SetActive(true);
		stageInfoPopup.transform.FindChild("BronzePrizeLabel").gameObject.SetActive(true);
		stageInfoPopup.transform.FindChild("GoldCompleteLabel").gameObject.SetActive(false);
		stageInfoPopup.transform.FindChild("SilverCompleteLabel").gameObject.SetActive(false);
		stageInfoPopup.transform.FindChild("BronzeCompleteLabel").gameObject.SetActive(false);
		stageInfoPopup.transform.FindChild("GoldPrizeLabel").GetComponent<UILabel>().text = selectedStageData.rewardGold2.ToString("#,#");
		stageInfoPopup.transform.FindChild("SilverPrizeLabel").GetComponent<UILabel>().text = selectedStageData.rewardGold1.ToString("#,#");
		stageInfoPopup.transform.FindChild("BronzePrizeLabel").GetComponent<UILabel>().text = selectedStageData.rewardGold0.ToString("#,#");

		// The experience reward shows only for the current stage or later ones, not for stages
		// already passed.
		if(Common.mainUserInfo.currentStageIndex <= selectedStageData.index) {
			stageInfoPopup.transform.FindChild("ExpLabel").gameObject.SetActive(true);
			stageInfoPopup.transform.FindChild("ExpLabel").GetComponent<UILabel>().text = selectedStageData.rewardExp.ToString("+#,#");
		} else {
			stageInfoPopup.transform.FindChild("ExpLabel").gameObject.SetActive(false);
		}

		// The tweener is reset before activation so that the popup animation replays on every
		// selection.
		UIHelper.ResetForwardTweener(stageInfoPopup);
		stageInfoPopup.SetActive(true);
	}

	public void OnStartStage() {
		// Uses the stage from the most recent OnSelectedStage call.
		MainLobbyController._instance.OnEnterStage(selectedStageData);
	}

	public void OnCloseStagePopup() {
		stageInfoPopup.SetActive(false);
	}
}
