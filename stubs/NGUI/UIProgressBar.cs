// Stand-in for NGUI (Tasharen): UIProgressBar, UISlider and UITextList; values and lines are kept.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public UIWidget backgroundWidget;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

public class UITextList : MonoBehaviour
{
    public int paragraphHistory = 100;
    public List<string> paragraphs = new List<string>();

    public void Add(string text)
    {
        paragraphs.Add(text);
        if (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
    }
}
