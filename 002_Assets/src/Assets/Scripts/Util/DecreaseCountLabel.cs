/*
 * As a coroutine, counts a UILabel on the same object down from a start value to zero over a given
 * time, then sends a message to an optional listener.
 */
using System.Collections;
using UnityEngine;

public class DecreaseCountLabel : MonoBehaviour
{
    private UILabel countLabel;

    private void Awake()
    {
        countLabel = GetComponent<UILabel>();
    }

    public IEnumerator StartCounter(int startValue, float playTime, GameObject endEventListener = null, string endFunction = "")
    {
        float tempTime = 0f;
        int currentValue=0;

        while(tempTime < playTime)
        {
            // With start 1000 and playTime 2, the label shows 750 at 0.5 s; the cast drops the
            // fraction, and the format adds thousands separators.
            currentValue = (int)Mathf.Lerp(startValue, 0, tempTime / playTime);
            countLabel.text = currentValue.ToString("#,0");
            tempTime += Time.deltaTime;
                
            yield return null;
        }
        // The loop stops before reaching zero, so zero is set explicitly.
        countLabel.text = "0";
        if (null != endEventListener)
        {
            endEventListener.SendMessage(endFunction);
        }
    }
}
