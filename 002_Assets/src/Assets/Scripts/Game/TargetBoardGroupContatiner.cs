/*
 * Brings a target group back once all of its targets are inactive. CheckReBuildTargetGroup tests
 * the list, and ReBuildTargetGroup reactivates every entry after reBuildDelayTime seconds.
 */
using UnityEngine;
using System.Collections;

public class TargetBoardGroupContatiner : MonoBehaviour {

	public GameObject[] targetObjectList;
	public float reBuildDelayTime = 2f;

	public void CheckReBuildTargetGroup()
	{
		if(targetObjectList.Length > 0)
		{
			int inactiveCnt = 0;
			// The loop stops at the first active target, so the count reaches the length only when
			// none is active.
			for(int loop = 0; targetObjectList.Length > loop; ++loop)
			{
				if(targetObjectList[loop].activeInHierarchy)
					break;
				inactiveCnt++;
			}

			if(inactiveCnt == targetObjectList.Length)
			{
				StartCoroutine(ReBuildTargetGroup());
			}
		}
	}

	private IEnumerator ReBuildTargetGroup()
	{
		yield return new WaitForSeconds(reBuildDelayTime);

		for(int loop = 0; targetObjectList.Length > loop; ++loop)
		{
			targetObjectList[loop].SetActive(true);
		}
	}
}
