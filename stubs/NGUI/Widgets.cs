// A small working replacement for the NGUI widgets the game calls: widgets keep their colour, size
// and depth, labels their text and font, sprites their names (there are no atlases: a sprite's
// atlas entry is a blank one of the widget's size), toggles, sliders and inputs their values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    protected Color mColor = Color.white;
    [SerializeField]
    protected int mWidth = 100;
    [SerializeField]
    protected int mHeight = 100;
    [SerializeField]
    protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}

public class UILabel : UIWidget
{
    [SerializeField]
    string mText = string.Empty;
    [SerializeField]
    Font mTrueTypeFont;
    [SerializeField]
    FontStyle mFontStyle;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { mTrueTypeFont = value; }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set { mFontStyle = value; }
    }
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

/// <summary>An atlas of sprites; there is no art, so it only has a name.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
    [SerializeField]
    string mSpriteName = string.Empty;
    [SerializeField]
    UIAtlas mAtlas;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return new UISpriteData { name = mSpriteName, width = mWidth, height = mHeight };
    }
}

public class UIButton : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
    [SerializeField]
    bool startsActive;

    public bool value
    {
        get { return startsActive; }
        set { startsActive = value; }
    }
}

public class UIInput : MonoBehaviour
{
    [SerializeField]
    string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set { mValue = value; }
    }
}

public class UISlider : MonoBehaviour
{
    [SerializeField]
    float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
}

/// <summary>
/// Sets the label on its object to the text of its key when enabled.
/// </summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    public string value
    {
        set
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null) label.text = value;
        }
    }

    public void OnEnable()
    {
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}
