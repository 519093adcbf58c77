/*
 * Each enable schedules deactivation after delayTime seconds; a delayTime of zero turns the timer
 * off.
 */
using UnityEngine;

public class AutoDeactive : MonoBehaviour
{
	public float delayTime;

	private void OnEnable()
	{
		if (delayTime == 0f)
		{
			return;
		}
		Invoke("OnDeactive", delayTime);
	}

	private void OnDeactive()
	{
		gameObject.SetActive(false);
	}
}
