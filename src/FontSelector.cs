/*
 * On Awake, assigns the Android font and style to the UILabel on this GameObject. The label is
 * left untouched when either the label or the font is missing.
 */
using UnityEngine;

public class FontSelector : MonoBehaviour {

	[SerializeField]
	Font androidFont;

	public Font AndroidFont
	{
		get { return androidFont;}
	}

	[SerializeField]
	FontStyle androidFontStyle;

	public FontStyle AndroidFontStyle
	{
		get { return androidFontStyle;}
	}

	[SerializeField]
	Font iosFont;

	public Font IosFont
	{
		get { return iosFont;}
	}

	[SerializeField]
	FontStyle iosFontStyle;
	public FontStyle IosFontStyle
	{
		get { return iosFontStyle;}
	}
	
	public void Awake () {

		Font targetFont = AndroidFont;

		FontStyle targetFontStyle = AndroidFontStyle;
		UILabel targetLabel = GetComponent<UILabel>();

		if(targetLabel == null || targetFont == null)
		{
			return;
		}
		targetLabel.trueTypeFont = targetFont;
		targetLabel.fontStyle = targetFontStyle;
	}
}
