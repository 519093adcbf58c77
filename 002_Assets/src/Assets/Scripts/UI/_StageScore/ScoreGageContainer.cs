/*
 * Drives the in-stage score gauge. Initialize loads the stage's three star thresholds, resets the
 * score and places the star markers along the bar. AddScore then adds points, updates the label
 * and bar, and lights each star once its threshold is reached. starStep counts the stars already
 * lit, so each star plays its tween and sound only once. Initialize has to run before AddScore so
 * the thresholds are loaded.
 */
using UnityEngine;

public class ScoreGageContainer : MonoBehaviour 
{
	int oneStarScore = 0;
	int twoStarScore = 0;
	int threeStarScore = 0;

	int currentScore = 0;

	StarStepType starStep;

	public UILabel scoreLabel;
	public GameObject oneStar;
	public GameObject twoStar;
	public GameObject threeStar;
	public UIProgressBar scoreProgress;

	public void Initialize()
	{
		oneStarScore = Common.nowStageData.score0;
		twoStarScore = Common.nowStageData.score1;
		threeStarScore = Common.nowStageData.score2;
		currentScore = 0;

		// The label shows the current score in NGUI colour markup against the three-star score,
		// which is also the bar's full value.
		scoreLabel.text = string.Format("[FFB800FF]{0}[-]/{1}", currentScore.ToString(), threeStarScore.ToString());
		scoreProgress.value = 0F;

		ChangeStarColor(oneStar, true);
		ChangeStarColor(twoStar, true);
		ChangeStarColor(threeStar, true);

		// Each marker sits at its threshold's share of the bar width. With score0 1000 and score2
		// 4000 on a 400-wide bar, the first star is at x=100.
		oneStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width * ((float)oneStarScore / (float)threeStarScore), 0.0F, 0.0F);
		twoStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width * ((float)twoStarScore / (float)threeStarScore), 0.0F, 0.0F);
		threeStar.transform.localPosition = new Vector3(scoreProgress.backgroundWidget.width, 0.0F, 0.0F);

		Transform star = oneStar.gameObject.transform.FindChild("Star");
		Vector3 starScale = new Vector3(0.8F, 0.8F, 0.8F);
		threeStar.gameObject.transform.FindChild("Star").localScale = starScale;
		starScale = new Vector3(0.8F, 0.8F, 0.8F);
		twoStar.gameObject.transform.FindChild("Star").localScale = starScale;
		star.localScale = starScale;

		starStep = StarStepType.Zero;
	}

	public void AddScore(int addScore)
	{
		currentScore += addScore;

		scoreLabel.text = string.Format("[FFB800FF]{0}[-]/{1}", currentScore.ToString(), threeStarScore.ToString());
		UIHelper.ResetForwardTweener(scoreLabel.gameObject, true);
		// The bar fills as a fraction of the three-star score; 3000 of 4000 gives 0.75.
		scoreProgress.value = ((float)currentScore / (float)threeStarScore);

		// The loop lets one large add light several stars in order. From Zero with thresholds
		// 1000/2000/4000, an add of 2500 lights star one, then star two, then stops at three.
		while(true)
		{
			if(starStep < StarStepType.One && currentScore >= oneStarScore)
			{
				starStep++;

				ChangeStarColor(oneStar, false);
				SoundManager.Instance.PlaySFX("std_medal");
			}
			else if(starStep < StarStepType.Two && currentScore >= twoStarScore)
			{
				starStep++;

				ChangeStarColor(twoStar, false);
				SoundManager.Instance.PlaySFX("std_medal");
			}
			else if(starStep < StarStepType.Three && currentScore >= threeStarScore)
			{
				starStep++;
				
				ChangeStarColor(threeStar, false);
				SoundManager.Instance.PlaySFX("std_medal");
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Only isGray false has an effect: it replays the forward tweeners of every sprite under the
	/// star group. True leaves the sprites unchanged.
	/// </summary>
	private void ChangeStarColor(GameObject starGroup, bool isGray)
	{
		UISprite[] sprites = starGroup.GetComponentsInChildren<UISprite>();

		foreach(UISprite sprite in sprites)
		{
			if(!isGray)
			{
				UIHelper.ResetForwardTweener(sprite.gameObject, true);
			}
		}
	}
}
