/*
 * Hides this loading panel after it has stayed active longer than Common.LoadingWaitingTime,
 * running the one-shot closeCallback first.
 */
using UnityEngine;

public class LoadingTopPanel : MonoBehaviour
{
	float showLoadingTimer = 0.0f;
	public System.Action closeCallback;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void FixedUpdate()
	{
		if (gameObject.activeInHierarchy)
		{
			showLoadingTimer += Time.deltaTime;
			if (showLoadingTimer > Common.LoadingWaitingTime)
			{
				if (closeCallback != null)
				{
					closeCallback();
					closeCallback = null;
				}
				
				gameObject.SetActive(false);
				showLoadingTimer = 0;
			}
		}
	}
	
	/// <summary>
	/// Disabling the panel by any route resets the timer and drops the callback, so an early close
	/// leaves no stale callback behind.
	/// </summary>
	void OnDisable()
	{
		showLoadingTimer = 0;
		closeCallback = null;
	}
}
