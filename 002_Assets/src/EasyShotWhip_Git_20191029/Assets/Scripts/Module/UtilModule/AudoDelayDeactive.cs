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
		Invoke("OnDeactive", lifeTime);
	}

	private void OnDeactive()
	{
		base.gameObject.SetActive(value: false);
	}
}
