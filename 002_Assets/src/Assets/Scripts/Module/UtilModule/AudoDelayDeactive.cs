/*
 * Deactivates its object lifeTime seconds after Start. Reset cancels the pending call and restarts
 * the countdown.
 */
using UnityEngine;

public class AudoDelayDeactive : MonoBehaviour
{
	public float lifeTime;

	private void Start()
	{
		Invoke("OnDeactive", lifeTime);
	}

	public void Reset()
	{
		CancelInvoke("OnDeactive");
		Invoke("OnDeactive", lifeTime);
	}

	private void OnDeactive()
	{
		gameObject.SetActive(false);
	}
}
