/*
 * Fades a sprite's colour when activated: Start stops the tween and tints the sprite with
 * inactiveColor, and Activate rewinds the TweenColor and plays it forward. The sprite and tween
 * are fetched lazily from this GameObject when unassigned.
 */
using UnityEngine;

public class FailureUIController : MonoBehaviour {
	
	[SerializeField]
	UISprite sprite;
	
	UISprite TargetSprite
	{
		get 
		{ 
			if(sprite == null)
			{
				sprite = GetComponent<UISprite>();
			}
			return sprite;
		}
	}
	
	TweenColor tweenColor;
	
	TweenColor TargetTweenColor
	{
		get 
		{ 
			if(tweenColor == null)
			{
				tweenColor = GetComponent<TweenColor>();
			}
			return tweenColor;
		}
	}
	
	public void Start()
	{
		TargetTweenColor.enabled = false;
		TargetSprite.color = inactiveColor;
	}

	[SerializeField]
	Color inactiveColor = new Color(0.41960785f, 0.08627451f, 0.08627451f, 0.07843137f);

	public void Activate()
	{
		TargetTweenColor.ResetToBeginning();
		TargetTweenColor.PlayForward();
	}
	
}
