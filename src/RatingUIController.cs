/*
 * Presents the rating prompt: a hostess and speech balloon tween in, with button pairs that switch
 * between the rating question and a follow-up. The class only shows and animates UI. Each button
 * handler re-raises its press as an event, which RatingUICoordinator subscribes to.
 */
using UnityEngine;
using System;

public class RatingUIController : MonoBehaviour 
{
	#region Inspector Members

	[SerializeField]
	private UIWidget ratingUI;
	[SerializeField]
	private TweenPosition hostessTweenPosition;
	[SerializeField]
	private TweenAlpha hostessTweenAlpha;
	[SerializeField]
	private TweenPosition balloonTweenPosition;

	[SerializeField]
	private UIButton rateButton;
	[SerializeField]
	private UIButton laterButton;
	[SerializeField]
	private UIButton neverButton;
	[SerializeField]
	private UIButton noButton;

	[SerializeField]
	private UILabel balloonLabel;

	[SerializeField]
	private string ratingLocalization;
	[SerializeField]
	private string laterLocalization;
	#endregion

	#region Events

	public event Action<RatingUIController> CommitRateButtonPressed;
	public event Action<RatingUIController> CommitLaterButtonPressed;
	public event Action<RatingUIController> CommitNeverButtonPressed;
	public event Action<RatingUIController> CommitNoButtonPressed;
	#endregion

	#region Public Methods
	public void EnableRatingUI(bool uiEnabled)
	{
		this.ratingUI.gameObject.SetActive(uiEnabled);
	}

	/// <summary>
	/// With rate true, the Rate and No buttons show with the rating text; with false, Later and
	/// Never replace them with the later text. The tweens are reset before playing, so every call
	/// restarts the animation from its first frame, including the switch to the follow-up.
	/// </summary>
	public void PlayAppearingAnimation(bool rate)
	{
		rateButton.gameObject.SetActive(rate);
		laterButton.gameObject.SetActive(!rate);

		noButton.gameObject.SetActive(rate);
		neverButton.gameObject.SetActive(!rate);

		this.balloonLabel.text = GetLocalizedText(rate);

//		Reset
		hostessTweenPosition.ResetToBeginning();
		hostessTweenAlpha.ResetToBeginning();
		balloonTweenPosition.ResetToBeginning();

//		Animate
		hostessTweenPosition.PlayForward();
		hostessTweenAlpha.PlayForward();
		balloonTweenPosition.PlayForward();

	}

	private string GetLocalizedText(bool rate)
	{
		string localization = rate ? ratingLocalization : laterLocalization;
		string result = LocalizationUtilities.GetLocalizedString(localization);
		// Only the rating text is used as a format string, with the missions passed from player
		// statistics 0 as argument 0 and 0 as argument 1.
		if(rate)
		{
			PlayerStatistics stats = PlayerStatisticsController.MainController.GetPlayerStatistics(0);
			int missionsPassed = stats.MissionsPassed;
			result = string.Format(result, missionsPassed, 0);
		}
		return result;
	}
	#endregion

	#region Listeners
	/// <summary>
	/// Each of these handlers raises its button's Commit event with this controller as the
	/// argument.
	/// </summary>
	public void OnRateButtonPressed()
	{	
		EventUtilities.NotifyAction<RatingUIController>(this.CommitRateButtonPressed, this);
	}
	public void OnLaterButtonPressed()
	{	
		EventUtilities.NotifyAction<RatingUIController>(this.CommitLaterButtonPressed, this);
	}

	public void OnNeverButtonPressed()
	{	
		EventUtilities.NotifyAction<RatingUIController>(this.CommitNeverButtonPressed, this);
	}

	public void OnNoButtonPressed()
	{	
		EventUtilities.NotifyAction<RatingUIController>(this.CommitNoButtonPressed, this);
	}

	#endregion
}
