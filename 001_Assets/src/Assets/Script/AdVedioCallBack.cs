/*
 * Stores one-shot success and failure actions for video results, delays full-screen ad requests
 * with coroutines, and each frame checks an idle timer and touches on the native video icon.
 * Evledex4Unity.Init creates its GameObject and registers that name with the ad plugin, and
 * results arrive at handleResult. On an icon hit, Update requests a video and chooses the success
 * action from Evledex4Unity.curIcon.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdVedioCallBack : MonoBehaviour
{
	private Action callback;
	private Action failCallback;
	private float normalDelay = 0.2f;
	private float overDelay = 0.2f;
	private bool isPause = false;
	private float timeAtPauseStart = 0f;
	private static AdVedioCallBack mInstance = null;
	
	public static AdVedioCallBack Instance {
		get {
			return mInstance;
		}
	}

	
	private void Awake ()
	{
		Debug.Log ("+++AdVedioCallBack Awake: ");
		mInstance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	
	public void handleResult (string result)
	{
		Debug.Log ("+++AdVedioCallBack handleResult: " + result);
		if (!string.IsNullOrEmpty (result)) {
			// The result must parse as an integer; 1 is success and any other value takes the
			// failure branch.
			int r = int.Parse (result);
			if (r == 1) {
				Debug.Log ("+++AdVedioCallBack");
				if (callback != null) {
					callback ();
					// Clearing after the call makes each stored action run at most once per
					// SetCallback.
					callback = null;
				}
			} else if (failCallback != null) {
				failCallback ();
				callback = null;
				failCallback = null;
			}
		}
	}
	
	public void SetCallback (Action action, Action failAction = null)
	{
		// Overwrites both actions, so omitting failAction drops any earlier failure action.
		callback = action;
		failCallback = failAction;
	}

	IEnumerator delayNomal (string index)
	{
		Debug.Log ("+++ Ready To Show Nomal Delay");
		yield return new WaitForSeconds (normalDelay);
		Evledex4Unity.Instance.AndroidFullAd (index);
	}

	IEnumerator delayOver ()
	{
		Debug.Log ("+++ Ready To Show Over Delay");
		yield return new WaitForSeconds (overDelay);
		Evledex4Unity.Instance.AndroidFullAd ("12");
	}

	public void showDelayFull (string index)
	{
		StartCoroutine ("delayNomal",index);
	}

	public void showDelayOver ()
	{
		StartCoroutine ("delayOver");
	}




	public void stratPauseTimer ()
	{
		Debug.Log ("+++ PauseAd Timer Started!");
		// Real time is used so the timer keeps counting while Time.timeScale is zero.
		timeAtPauseStart = Time.realtimeSinceStartup;
		isPause = true;
	}

	public void stopPauseTimer ()
	{
		Debug.Log ("+++ PauseAd Timer Stoped!");
		isPause = false;
	}

	void Update ()
	{
		// More than 5 real seconds since the last start or touch disarms the timer and requests
		// one full ad; armed at 100.0, a frame at 105.1 fires it.
		if (isPause && (Time.realtimeSinceStartup - timeAtPauseStart > 5)) {
			isPause = false;
			
			Evledex4Unity.Instance.AndroidFullAd ("11");
			
		}
		
		if (isPause && Input.touchCount > 0) {
			Debug.Log ("+++ PauseAd Timer Restarted!");
			
			// Any touch while armed restarts the countdown from now.
			timeAtPauseStart = Time.realtimeSinceStartup;
		}

		if (Evledex4Unity.Instance.CheckInVideoIconArea ()) {
			Evledex4Unity.Instance.ShowVideoAd ("14");
			// The action is chosen right after the video request; a curIcon other than these two
			// leaves the previous action in place.
			if (Evledex4Unity.Instance.curIcon.Equals ("Top_Ads")) {
				SetCallback (topIconVideoCallback);
			} else if (Evledex4Unity.Instance.curIcon.Equals ("continue")) {
				SetCallback (() => {
					GameObject.FindObjectOfType<InGameManager> ().OnAdCallbackRevive ();
				});
			}
		}
	
	}

	#region CallBack

	public void extraVideoCallback ()
	{
	}

	public void RewardAdsEndBGMCheck ()
	{
	}

	/// <summary>
	/// Rewards follow the saved Top_Ads_Count: 0, 1, 3 and 4 only advance it, 2 grants the bow, 5
	/// grants arrows, and 6 or more calls SetUserCash with 2 each time; the equality checks come
	/// before the below-5 check.
	/// </summary>
	public void topIconVideoCallback ()
	{
		if (PlayerPrefs.GetInt ("Top_Ads_Count", 0) == 2) {
			// Bumping the count before showTopVideoIcon makes the next icon match the new value,
			// e.g. 2 becomes 3 and the arrow3 icon is shown.
			PlayerPrefs.SetInt ("Top_Ads_Count", PlayerPrefs.GetInt ("Top_Ads_Count", 0) + 1); 
			Evledex4Unity.Instance.showTopVideoIcon ();
			RifleData data = GameDataBase.GetInstance ().GetRifleData (RIFFLE_DURABILITY_VALUE.TYPE.BOW_1_IDX);
			Common.mainUserInfo.riffleDurability [RIFFLE_DURABILITY_VALUE.TYPE.BOW_1_IDX] = data.durability;
			Common.mainUserInfo.SaveData();
			PopupDialogController.Create (StringDatabase.GetString ("UI_AdRewardSuccessTitle"), "You obtained Hardwood Bow", PopupType.OK, gameObject, "RewardAdsEndBGMCheck");
            if (GameObject.Find("EquipmentViewContainer") != null)
            {
                GameObject.Find("EquipmentViewContainer").GetComponent<EquipmentViewContainer>().ResetMenu();
            }
		} else if (PlayerPrefs.GetInt ("Top_Ads_Count", 0) == 5) {
			PlayerPrefs.SetInt ("Top_Ads_Count", PlayerPrefs.GetInt ("Top_Ads_Count", 0) + 1); 
			Evledex4Unity.Instance.showTopVideoIcon ();
			BulletData data = GameDataBase.GetInstance ().GetBulletData (BULLET_COUNT_VALUE.TYPE.BASIC);
			Common.mainUserInfo.bulletCount [BULLET_COUNT_VALUE.TYPE.BASIC] = data.count;
			Common.mainUserInfo.SaveData();
			PopupDialogController.Create (StringDatabase.GetString ("UI_AdRewardSuccessTitle"), "You obtained Hardwood Arrow", PopupType.OK, gameObject, "RewardAdsEndBGMCheck");
			if (GameObject.Find ("EquipmentViewContainer") != null) {
				GameObject.Find ("EquipmentViewContainer").GetComponent<EquipmentViewContainer> ().ResetMenu ();
			}
		} else if (PlayerPrefs.GetInt ("Top_Ads_Count", 0) < 5) {
			PlayerPrefs.SetInt ("Top_Ads_Count", PlayerPrefs.GetInt ("Top_Ads_Count", 0) + 1); 
			Evledex4Unity.Instance.showTopVideoIcon ();
		} else {
			// The count is not advanced and the top icon is not re-shown here, so every later
			// reward takes this branch.
			Common.mainUserInfo.SetUserCash (2, "ShowGoldRewardVideo");
			if (GameObject.Find ("ChargeShopContainer") != null) {
				GameObject.Find ("ChargeShopContainer").GetComponent<ChargeShopContainer> ().UpdateUserCoin ();
			}  else {
				Evledex4Unity.Instance.plusLog ("ChargeShopContainer==NULL");
			}
			if (GameObject.Find ("EquipmentViewContainer") != null) {
				GameObject.Find ("EquipmentViewContainer").GetComponent<EquipmentViewContainer> ().UpdateUserCoin ();
			}  else {
				Evledex4Unity.Instance.plusLog ("EquipmentViewContainer==NULL");
			} 
			MainLobbyController._instance.UpdateUserInfo ();
			PopupDialogController.Create (StringDatabase.GetString ("UI_AdRewardSuccessTitle"), "You obtained 2 diamonds", PopupType.OK, gameObject, "RewardAdsEndBGMCheck");
		}
	}
	#endregion
}
