/*
 * Forwards a sound file name to SoundManager's PlaySFX.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
	public void PlaySFX(string fileName)
	{
		SoundManager.Instance.PlaySFX(fileName);
	}
}
