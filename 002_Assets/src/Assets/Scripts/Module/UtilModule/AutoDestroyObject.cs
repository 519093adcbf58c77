using System;
using UnityEngine;

public class AutoDestroyObject : MonoBehaviour
{
	public float delayTime;

	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, delayTime);
	}
}
