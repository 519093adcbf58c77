/*
 * Coroutines that show timed in-game notices and an opponent emoticon. Each notice coroutine sets
 * its label's localized text, restarts the label's forward tween, shows the label for five seconds
 * and then hides it. They must be run with StartCoroutine, because nothing happens until the
 * enumerator is stepped. The repair-complete notice also consumes the pending repair prices.
 */
using Assets.Scripts.Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public partial class InGameManager : MonoBehaviour
{
	private IEnumerator RifleRepairNotice()
	{
		this.rifleRepairNoticeLabel.text = StringDatabase.GetString("UI_RepairRifleNoticeDesc");
		UIHelper.ResetForwardTweener(this.rifleRepairNoticeLabel.gameObject, true);
		this.rifleRepairNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		this.rifleRepairNoticeLabel.gameObject.SetActive(false);
	}

	private IEnumerator RifleRepairCompleteNotice()
	{
		string noticeText = string.Empty;
		// The diamond price wins when both are set. If both are zero, the label shows an empty
		// string. For example, with diamonds 0 and gold 1500, the gold message shows "1,500".
		if (this.rifleRepairDiaPrice > 0)
		{
			noticeText = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteDiaNoticeDesc"), FMUtil.FormatComma(this.rifleRepairDiaPrice));
		}
		else if (this.rifleRepairGoldPrice > 0)
		{
			noticeText = string.Format(StringDatabase.GetString("UI_RifleRepairCompleteGoldNoticeDesc"), FMUtil.FormatComma(this.rifleRepairGoldPrice));
		}
		// Clearing both prices keeps a later completion notice from reusing this repair's cost.
		this.rifleRepairDiaPrice = 0;
		this.rifleRepairGoldPrice = 0;
		this.rifleRepairCompleteNoticeLabel.text = noticeText;
		UIHelper.ResetForwardTweener(this.rifleRepairCompleteNoticeLabel.gameObject, true);
		this.rifleRepairCompleteNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		this.rifleRepairCompleteNoticeLabel.gameObject.SetActive(false);
	}

	private IEnumerator ChangeDefaultBulletNotice()
	{
		this.changeDefaltBulletNoticeLabel.text = StringDatabase.GetString("UI_ChangeDefaltBulletNoticeDesc");
		UIHelper.ResetForwardTweener(this.changeDefaltBulletNoticeLabel.gameObject, true);
		this.changeDefaltBulletNoticeLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(5f);
		this.changeDefaltBulletNoticeLabel.gameObject.SetActive(false);
	}

	private IEnumerator ShowMultiEmoticon(int point)
	{
		MultiAIManager.Instance.GetTargetNo();
		int emoticonId;
		// The integer Random.Range excludes its upper bound, so it returns 0 or 1 with equal odds.
		// A point below 10 gives emoticon 4 or 5, and 10 or more gives 1 or 3.
		if (point < 10)
		{
			emoticonId = ((UnityEngine.Random.Range(0, 2) != 0) ? 5 : 4);
		}
		else
		{
			emoticonId = ((UnityEngine.Random.Range(0, 2) != 0) ? 3 : 1);
		}
		// The emoticon is applied to playerInfos[1] only after a two-second delay.
		yield return new WaitForSeconds(2f);
		this.multiTunbaseInfoTop.playerInfos[1].SetEmoticon(emoticonId);
	}
}
