/*
 * Destroys its object delayTime seconds after Start, using Unity's delayed Destroy.
 */
using UnityEngine;

public class AutoDestroyObject : MonoBehaviour
{
	public float delayTime;

	private void Start()
	{
		Destroy(gameObject, delayTime);
	}
}
