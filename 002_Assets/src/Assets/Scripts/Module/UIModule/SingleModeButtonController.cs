/*
 * Sets up one single-mode entry button. SetButton fills the labels, texture and lock state from
 * SingleModeData, and SetMiniGameButton sets up a fixed, unlocked minigame entry. A touch forwards
 * the stored data to eventListener via SendMessage with touchedEventFuncName.
 */
using UnityEngine;

public class SingleModeButtonController : MonoBehaviour
{
	public SingleModeData singleModeData;

	public GameObject eventListener;

	public string touchedEventFuncName;

	public UILabel modeNameLabel;

	public UILabel bestScoreLabel;

	public UILabel limitStageLabel;

	public GameObject lockButton;

    public UITexture bgTexture;

	public void SetButton(SingleModeData singleModeData)
	{
		this.singleModeData = singleModeData;
		// The button starts locked and disabled and unlocks once limitStage is at most
		// currentStageIndex: a limitStage of 10 unlocks at index 10 but not at 9.
		lockButton.SetActive(value: true);
		limitStageLabel.text = "STAGE " + singleModeData.limitStage;
		base.GetComponent<UIButton>().enabled = false;
		if (singleModeData.limitStage <= Common.mainUserInfo.currentStageIndex)
		{
			lockButton.SetActive(value: false);
			base.GetComponent<UIButton>().enabled = true;
		}
		modeNameLabel.text = StringDatabase.GetString("UI_SingleMode_" + singleModeData.index);
		bestScoreLabel.text = Common.mainUserInfo.singleModeBestScore[singleModeData.index].ToString();
        bgTexture.mainTexture = Common.ResourceLoad("Graphics/Texture/" + singleModeData.stagePrefName, FileType.prefab, true) as Texture;
    }

	/// <summary>
	/// Leaves singleModeData untouched, so a touch sends whatever the field already holds.
	/// </summary>
	public void SetMiniGameButton()
	{
		lockButton.SetActive(value: false);
		base.GetComponent<UIButton>().enabled = true;
		modeNameLabel.text = "MINIGAME";
		bestScoreLabel.gameObject.SetActive(value: false);
        bgTexture.mainTexture = Common.ResourceLoad("Graphics/Texture/Stage_MiniGame_0", FileType.prefab, true) as Texture;
    }

	public void OnTouchedButton()
	{
		eventListener.SendMessage(touchedEventFuncName, singleModeData);
	}
}
