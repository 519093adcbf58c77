/*
 * Draws one stage marker on the map. SetStagePoint sets the index text, cradle colors and sprites,
 * lock state and medal, and for the last stage it spawns a ray and a star effect.
 * RefreshStagePoint later updates only the lock and medal parts. Update keeps the ray on the
 * marker because the ray is parented to the marker's parent, not to the marker itself.
 */
using System;
using UnityEngine;

public class StagePointContainer : MonoBehaviour
{
	public StageData stageData;

	public UILabel stageIndex;

	public UISprite credleSprite;

	public UISprite credleGroundSprite;

	public UISprite clearMedalSprite;

	public UISprite lockSprite;

	public GameObject nowStageRay;

	/// <summary>
	/// Read only for cradleIndex 0 and 1; higher values take a fixed color in SetStagePoint.
	/// </summary>
	private Color[] stageIndexColor = new Color[3]
	{
		Color.white,
		Color.cyan,
		Color.red
	};

	public void SetStagePoint(StageData stageData, bool isLock, MedalType medalType, bool isLastStage = false)
	{
		this.stageData = stageData;
		// The zero-based index is shown one-based: index 0 displays "1".
		stageIndex.text = (stageData.index + 1).ToString();
		if (stageData.cradleIndex > 1)
		{
			stageIndex.color = Assets.Scripts.Util.FMUtil.ColorPercentFromBinary(255f, 142f, 0f, 255f);
		}
		else
		{
			stageIndex.color = stageIndexColor[stageData.cradleIndex];
		}
		credleSprite.spriteName = "stagecradle_" + stageData.cradleIndex;
		credleGroundSprite.spriteName = "stage_" + stageData.mapSceneName;
		// A locked point shows its ground at quarter alpha, shows the lock icon, hides the number,
		// disables the button and greys the cradle.
		credleGroundSprite.alpha = ((!isLock) ? 1f : 0.25f);
		lockSprite.gameObject.SetActive(isLock);
		stageIndex.gameObject.SetActive(!isLock);
		// MedalType.Size means no medal. Otherwise the sprite name is the medal's enum name, read
		// from the user info at this stage's index.
		if (Common.mainUserInfo.currentMedalTypes[stageData.index] != MedalType.Size)
		{
			clearMedalSprite.gameObject.SetActive(value: true);
			clearMedalSprite.spriteName = Common.mainUserInfo.currentMedalTypes[stageData.index].ToString();
		}
		else
		{
			clearMedalSprite.gameObject.SetActive(value: false);
		}
		if (isLock)
		{
			base.GetComponent<UIButton>().enabled = false;
			credleSprite.color = UIHelper.ColorPercentFromBinary(120f, 120f, 120f, 255f);
		}
		else
		{
			base.GetComponent<UIButton>().enabled = true;
			credleSprite.color = UIHelper.ColorPercentFromBinary(255f, 255f, 255f, 255f);
		}
		if (isLastStage)
		{
			// The ray goes under the parent and is kept in nowStageRay for Update, while the star
			// effect becomes a child of this marker.
			nowStageRay = (UnityEngine.Object.Instantiate(Common.ResourceLoad("Prefabs/UI/NowStageRay", FileType.prefab, loadCache: true), base.transform.position, Quaternion.identity, base.transform.parent) as GameObject);
			UnityEngine.Object.Instantiate(Common.ResourceLoad("Prefabs/UI/StarBangEffect", FileType.prefab, loadCache: true), base.transform.position, Quaternion.identity, base.transform);
		}
	}

	public void Update()
	{
		if (null != nowStageRay)
		{
			nowStageRay.transform.position = base.transform.position;
		}
	}

	/// <summary>
	/// Needs SetStagePoint to have run first because it reads stageData. It leaves the colors and
	/// cradle sprites unchanged and spawns no effects.
	/// </summary>
	public void RefreshStagePoint(bool isLock, MedalType medalType)
	{
		credleGroundSprite.alpha = ((!isLock) ? 1f : 0.25f);
		lockSprite.gameObject.SetActive(isLock);
		stageIndex.gameObject.SetActive(!isLock);
		if (Common.mainUserInfo.currentMedalTypes[stageData.index] != MedalType.Size)
		{
			clearMedalSprite.gameObject.SetActive(value: true);
			clearMedalSprite.spriteName = Common.mainUserInfo.currentMedalTypes[stageData.index].ToString();
		}
		else
		{
			clearMedalSprite.gameObject.SetActive(value: false);
		}
		if (isLock)
		{
			base.GetComponent<UIButton>().enabled = false;
		}
		else
		{
			base.GetComponent<UIButton>().enabled = true;
		}
	}
}
