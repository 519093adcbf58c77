/*
 * Counts the attached UILabel up from 0 to endValue over playTime seconds, then may send
 * endFunction to a listener. The label is fetched in Awake.
 */
using System.Collections;
using UnityEngine;

public class IncreaseCountLabel : MonoBehaviour
{
    UILabel countLabel;

    void Awake()
    {
        countLabel = GetComponent<UILabel>();
    }

    public IEnumerator StartCounter(int endValue, float playTime = 1f, GameObject endEventListener = null, string endFunction = "")
    {
        float timeChk = 0.0f;
        int currentCount = 0;

        while (timeChk < playTime)
        {
            // At half of playTime with endValue 1000, this shows 500. The exact target is written
            // after the loop.
            currentCount = (int)Mathf.Lerp(0.0f, endValue, timeChk / playTime);
            countLabel.text = currentCount.ToString("#,0");

            timeChk += Time.deltaTime;
            yield return null;
        }

        countLabel.text = endValue.ToString("#,0");

        if (null != endEventListener)
            endEventListener.SendMessage(endFunction);
    }
}
