// Stand-in for NGUI (Tasharen): UIRect, UIWidget, UILabel, UISprite, UITexture and UIPanel; their values are kept, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;

    public override float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    private string mText = "";

    public Color effectColor = Color.black;

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    private float mFillAmount = 1f;

    public string spriteName;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
