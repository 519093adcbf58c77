// Stand-in for NGUI (Tasharen): UIProgressBar, UISlider and UITextList; values are kept, a list's lines show in its label.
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
    private readonly List<string> paragraphs = new List<string>();

    // The lines show in the list's label (NGUI's textLabel, found in the list's children), one a line.
    public void Add(string text)
    {
        paragraphs.Add(text);
        if (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
        UILabel textLabel = GetComponentInChildren<UILabel>();
        if (textLabel != null) textLabel.text = string.Join("\n", paragraphs);
    }
}
