/*
 * Runs the success or failure action stored by SetCallback when the pay plugin reports a
 * comma-separated result to the PayCallback object that Evledex4Unity.Init creates; each action
 * fires once.
 */
using UnityEngine;
using System;

public class AdPayCallback : MonoBehaviour
{

	private Action callback;
	private Action failCallback;

	private static AdPayCallback mInstance = null;
	
	public static AdPayCallback Instance {
		get {
			return mInstance;
		}
	}

	private void Awake ()
	{
		Debug.Log ("+++AdPayCallback Awake: ");
		mInstance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	
	public void handleResult (string result)
	{
		Debug.Log ("+++AdPayCallback handleResult: " + result);

		if (!string.IsNullOrEmpty (result)) {

			string[] strResult = result.Split (',');
			// A first field of 1 means success; fields 1 and 2 are read for logging, so a success
			// string needs three fields.
			if (strResult [0].Equals ("1")) {
				Debug.Log ("+++AdPayCallback payid : " + strResult [1]);
				Debug.Log ("+++AdPayCallback payStr : " + strResult [2]);

				if (callback != null) {
					callback ();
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
		callback = action;
		failCallback = failAction;
	}

}
