/*
 * Bridges Unity to two Android Java classes, one for ads and one for payments, calling their
 * static methods with the current activity. Load must run first: it reads 0.dat from
 * streamingAssets, splits it on '_' into the two class names, and then Init binds the classes,
 * fetches the activity and window, and creates the AdVedioCallBack and PayCallback objects whose
 * names it registers as handles. The video icon state kept here, isShowVideoIcon and curIcon, is
 * read each frame by AdVedioCallBack to pick a reward.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Runtime.InteropServices;

public class Evledex4Unity : MonoBehaviour
{
	private static Evledex4Unity mInstance = null;
	
	private AndroidJavaClass mAndroidAdClass = null;
	private AndroidJavaClass mAndroidPayClass = null;
	private AndroidJavaObject mActivity = null;
	private AndroidJavaObject mWindow = null;

	// 定义包名和类名。
	private readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
	private string AndroidAdClassName;
	private string AndroidPayClassName;

	public static Evledex4Unity Instance {
		get {
			// A lazily created instance gets no class names, because only Load sets them.
			if (mInstance == null)
				mInstance = new GameObject ().AddComponent<Evledex4Unity> ();

			return mInstance;
		}
	}

	private void Init ()
	{
		// Existing bindings are kept, but the two callback objects are created on every call.
		if (mAndroidAdClass == null)
			mAndroidAdClass = new AndroidJavaClass (AndroidAdClassName);

		if (mAndroidPayClass == null)
			mAndroidPayClass = new AndroidJavaClass (AndroidPayClassName);

		if (mActivity == null) {
			using (AndroidJavaClass jc = new AndroidJavaClass (UnityPlayerName)) {
				mActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}
		
		if (mAndroidAdClass != null && mActivity != null)
			mAndroidAdClass.CallStatic ("init", mActivity);
		
		if (mAndroidPayClass != null && mActivity != null)
			mAndroidPayClass.CallStatic ("onCreate", mActivity);
		
		if (mWindow == null && mActivity != null)
			mWindow = mActivity.Call<AndroidJavaObject> ("getWindow");

		GameObject cb = new GameObject ();
		cb.name = "AdVedioCallBack";
		SetHandleName (cb.name);
		cb.AddComponent<AdVedioCallBack> ();

		GameObject payCb = new GameObject ();
		payCb.name = "PayCallback";
		if (mAndroidPayClass != null)
			mAndroidPayClass.CallStatic ("setHandleName", payCb.name);
		payCb.AddComponent<AdPayCallback> ();
		
	}

	private void SetHandleName (string name)
	{
		if (mAndroidAdClass != null)
			mAndroidAdClass.CallStatic ("setHandleName", mActivity, name);
		
	}
	
	void Awake ()
	{
		Debug.Log ("Garbemex4Unity awake");
		mInstance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	

	public void ShowBanner (string position)
	{		
	}
	//for init
	public void CloseBanner ()
	{

		Debug.Log ("+++ Close banner For init");
	}
	
	
	public void FbShare ()
	{
		Debug.Log ("+++ Share To Fb");
		// FbShare, ShowVideoAd, ShowToast, Toast and HiddenVideoIcon skip the null check the other
		// calls make, so they need Init to have bound the ad class.
		mAndroidAdClass.CallStatic ("shareFb", mActivity);
	}
	
	public void AndroidFullAd (string type)
	{
		Debug.Log ("+++ ShowFullScreenAd: " + type);
		
		if (mAndroidAdClass != null)
			mAndroidAdClass.CallStatic ("showFullAd", mActivity,type);
	}

	public void ShowFullScreenAd (string type)
	{
		// The ad is not shown here; AdVedioCallBack waits normalDelay seconds, then calls
		// AndroidFullAd.
		AdVedioCallBack.Instance.showDelayFull (type);
	}

	public void ShowVideoAd (string type)
	{
		Debug.Log ("+++ ShowVideoAd: " + type);
		mAndroidAdClass.CallStatic ("showVideo", mActivity, type);
	}

	public void ExitGame ()
	{
		if (mAndroidAdClass != null) {
			Debug.Log ("+++ ExitGame: ");
			mAndroidAdClass.CallStatic ("showExitDialog", mActivity, "Are you sure exit game?");
		}
	}

	public void Pay (int payid)
	{
		if (mAndroidPayClass != null) {
			Debug.Log ("+++ pay id: " + payid);
			// Both overloads call doCharge, so the Java class needs a one-argument and a
			// two-argument version.
			mAndroidPayClass.CallStatic ("doCharge", payid);
		}
	}

	public void Pay (int payid, string payStr)
	{
		if (mAndroidPayClass != null) {
			Debug.Log ("+++ pay id: " + payid);
			mAndroidPayClass.CallStatic ("doCharge", payid, payStr);
		}
	}

	public void ShowToast (string s)
	{
		Debug.Log ("+++Show Tosat：" + s);
		mAndroidAdClass.CallStatic ("toast", s);
	}

	public long getFakeServerTime ()
	{
		DateTime unixEpoch = new DateTime (1970, 1, 1);
		// Ticks are 100 ns, so dividing by 10,000,000 truncates to whole seconds, e.g. 25,000,000
		// ticks past the epoch gives 2; DateTime.Now is local time, so the zone offset is
		// included.
		return (DateTime.Now.Ticks - unixEpoch.Ticks) / 10000000;
	}

	public void Toast (string msg)
	{
		Debug.Log ("+++ Show Toast:" + msg);
		mAndroidAdClass.CallStatic ("showAlertDialog", msg);
	}

	public void ShowVideoRewardDlg (int gold)
	{
		string msg = string.Format ("Congratulations! Get a double rewards, Gold: {0}", gold);
		Toast (msg);
	}
		
	public void ShowVideoIcon (string imgName, string position, int x, int y, int w, int h, bool animation)
	{
		isShowVideoIcon = true;
		// Callers set curIcon after this call, so the logged icon is the previous one.
		plusLog ("ShowVideoIcon,Icon== " + curIcon);
		if (mAndroidAdClass != null)
			mAndroidAdClass.CallStatic ("showVideoIcon", imgName, position, x, y, w, h, animation);
	}

	public void HiddenVideoIcon ()
	{
		// Clearing the flag makes CheckInVideoIconArea return false without querying the plugin.
		isShowVideoIcon = false;
		curIcon = string.Empty;
		mAndroidAdClass.CallStatic ("hiddenVideoIcon");
	}

	private bool isShowVideoIcon = false;

	public string curIcon = string.Empty;

	public void ShowVideoIcon ()
	{
		ShowVideoIcon ("doublereward_icon", "14", 70, 30, 226, 165, true);
	}

	public bool CheckInVideoIconArea ()
	{
		if (!isShowVideoIcon)
			return false;
		if (Input.touchCount > 0) {
			// Only the Began phase counts, so one touch yields at most one hit; the Java class
			// does the hit test on the Unity touch position.
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				float x = Input.GetTouch (0).position.x;
				float y = Input.GetTouch (0).position.y;
				bool isClicked = mAndroidAdClass.CallStatic<bool> ("checkVideoIconClick", x, y);
				Debug.Log ("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + isClicked);
				return isClicked;
			}
		}
		return false;
	}
	
	
	//加载
	public void Load ()
	{
		string path = Application.streamingAssetsPath + "/0.dat";
		StartCoroutine (ILoad (path));
	}
	
	public IEnumerator ILoad (string path)
	{
		WWW www = new WWW (path);
		yield return www;
		string classNames = www.text;
		Debug.Log ("+++--- name: " + classNames);
		// The file must contain a '_', or reading strArray[1] throws and Init never runs.
		string[] strArray = classNames.Split ('_');
		AndroidAdClassName = strArray [0];
		AndroidPayClassName = strArray [1];
		Init ();
	}

	public string dealText (string stringIn)
	{
		Debug.Log ("+++ StringIn== " + stringIn + " ---StringOut== " + stringIn);
		return stringIn;
	}
	
	public void LogGOsChildsName (GameObject go)
	{
		Transform[] ts = go.GetComponentsInChildren<Transform> ();
		string childsNames = "+++ GameObject " + go.name + " has childs as follow: ";
		foreach (Transform c in ts)
			childsNames += "\n" + c.name;
		Debug.Log (childsNames);
	}

	
	
	
	public void plusLog (object obj)
	{
		Debug.Log ("+++ " + obj);
	}




	public void showTopVideoIcon ()
	{
		// Icon choice tracks the Top_Ads_Count that topIconVideoCallback advances: 0 to 5 give
		// bow3, bow2, bow1, arrow3, arrow2, arrow1, and higher the diamond icon, all at the same
		// spot and size.
		int x = 50;
		int y = -1;
		int w = 805;
		int h = 125;
		bool animation = false;
		switch (PlayerPrefs.GetInt ("Top_Ads_Count", 0)) {
		case 0:
			ShowVideoIcon ("bow3VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		case 1:
			ShowVideoIcon ("bow2VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		case 2:
			ShowVideoIcon ("bow1VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		case 3:
			ShowVideoIcon ("arrow3VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		case 4:
			ShowVideoIcon ("arrow2VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		case 5:
			ShowVideoIcon ("arrow1VideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		default:
			ShowVideoIcon ("diamondVideoIcon", "14", x, y, w, h, animation);
			curIcon = "Top_Ads";
			break;
		}
	}

	public void showContinueVideoIcon ()
	{
		ShowVideoIcon ("videoContinueIcon", "14", 90, 74, 200, 232, true);
		// This value makes an icon hit store the revive action in AdVedioCallBack.
		curIcon = "continue";
	}
}
