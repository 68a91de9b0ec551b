/*
 * Decides whether to show the rating prompt and records the player's answer. The prompt needs both
 * the native rater's conditions and the game's: a completed selected mission, no earlier rating,
 * and enough successful landings since the last answer. While the prompt is open, the coordinator
 * listens to RatingUIController's four button events. Rate, Later and Never unsubscribe, hide the
 * UI and store the current landing count and the gap before the next prompt in PlayerPrefs. No
 * only switches the UI to its follow-up.
 */
using UnityEngine;

public class RatingUICoordinator : MonoBehaviour 
{
	#region Members

	[SerializeField]
	private RatingUIController ratingUIController;
	[SerializeField]
	private AudioSource uiAudioSource;

	#endregion

	#region Unit methods

	public bool CheckRatingConditions()
	{
		// Check native settings
		bool nativeRatingConditionsMet = NativeToolkitManager.SharedManager.AppiRaterRatingConditionsMet();

		// Check game settings
		bool gameRatingConditionsMet = AreGameConditionsMet();

		// Show Rating UI
		bool showRating = nativeRatingConditionsMet && gameRatingConditionsMet;

		if(showRating)
		{
			ShowRatingUI();
		}

		return showRating;
	}

	private void ShowRatingUI()
	{
		NativeToolkitManager.SharedManager.AppiRaterIncrementRatingCount();
		
		this.ratingUIController.EnableRatingUI(true);
		this.ratingUIController.PlayAppearingAnimation(true);
		// Subscribing happens on every showing; Rate, Later and Never unsubscribe, so listeners do
		// not pile up across prompts.
		this.BeginListeningToUIEvents();
	}
	#endregion 
	#region Private Methods
	private bool AreGameConditionsMet()
	{
		MissionConfigs missionConfigs = MissionBuildingController.MainController.MissionSelected;
		if(missionConfigs == null || ! missionConfigs.Status.Equals( MissionStatusSet.Completed) ) return false;

		int ratingBuildRated 		= PlayerPrefsUtilities.GetInt("RatingBuildRated", 0);
		// Once rated, the stored flag blocks every later prompt.
		if(ratingBuildRated>0) 		return false;

		int successfulLandings 		= PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		
		int nextRateLandings 		= PlayerPrefsUtilities.GetInt("RatingNextRateLandings", RemoteConfiguration.MainController.NextRateLandings);
		// With no stored value the landings are counted from none, so the first prompt comes after
		// NextRateLandings successful landings.
		int lastRateLandings 		= PlayerPrefsUtilities.GetInt("RatingLastRateLandings", 0);
		
		DebugLog.ForceLog("M2 [RatingUICoordinator]: AreGameConditionsMet successfulLandings "
			+ successfulLandings + " nextRateLandings " + nextRateLandings + " lastRateLandings " + lastRateLandings ) ;


		// Check time since last rating		
		if(successfulLandings - lastRateLandings >= nextRateLandings)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Stores the answer with the current build version. lastRateLandings is the landing count at
	/// answer time, and nextRateLandings is the gap required before the next prompt.
	/// </summary>
	private void ResetGameConditions(bool rated, int nextRateLandings, int lastRateLandings)
	{
		string bundleVersion 		= NativeToolkitManager.SharedManager.GetBuildVersion();
		PlayerPrefsUtilities.SetString( "RatingBuildVersion", bundleVersion);
		
		PlayerPrefsUtilities.SetInt("RatingBuildRated", rated ? 1 : 0);
		PlayerPrefsUtilities.SetInt("RatingNextRateLandings", nextRateLandings);
		PlayerPrefsUtilities.SetInt("RatingLastRateLandings", lastRateLandings);
	}

	#endregion
	#region Listeners
	private void BeginListeningToUIEvents()
	{
		this.ratingUIController.CommitRateButtonPressed += UIControllerCommitRateButtonPressed;
		this.ratingUIController.CommitLaterButtonPressed += UIControllerCommitLaterButtonPressed;
		this.ratingUIController.CommitNeverButtonPressed += UIControllerCommitNeverButtonPressed;
		this.ratingUIController.CommitNoButtonPressed += UIControllerCommitNoButtonPressed;
	}

	private void UIControllerCommitRateButtonPressed(RatingUIController controller)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

		this.EndListeningToUIEvents();

		AnalyticsController.MainController.NotifyAnalyticEvent(
			AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.OK, 0f);
		NativeToolkitManager.SharedManager.AppiRaterRateButtonPressed();
				
		int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		// Rate sets the rated flag, which stops all future prompts, along with the normal gap from
		// the remote config.
		ResetGameConditions(true, RemoteConfiguration.MainController.NextRateLandings, successfulLandings);

		this.ratingUIController.EnableRatingUI(false);
	}

	private void UIControllerCommitLaterButtonPressed(RatingUIController controller)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

		this.EndListeningToUIEvents();
		
		AnalyticsController.MainController.NotifyAnalyticEvent(
			AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.Later, 0f);
		NativeToolkitManager.SharedManager.AppiRaterNotNowButtonPressed();
		
		int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		// Later leaves prompting allowed, with the NextRateLandingsLater gap counted from the
		// current landings.
		ResetGameConditions(false, RemoteConfiguration.MainController.NextRateLandingsLater, successfulLandings);

		this.ratingUIController.EnableRatingUI(false);
	}

	private void UIControllerCommitNoButtonPressed(RatingUIController controller)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

		// No keeps the listeners and the UI open and switches to the Later and Never choice.
		this.ratingUIController.PlayAppearingAnimation(false);
	}

	private void UIControllerCommitNeverButtonPressed(RatingUIController controller)
	{
		AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuSelect, this.uiAudioSource, false);

		this.EndListeningToUIEvents();
		
		AnalyticsController.MainController.NotifyAnalyticEvent(
			AnalyticsMainEventSet.Rating, AnalyticsMinorRatingEventSet.No, 0f);
		NativeToolkitManager.SharedManager.AppiRaterNotNowButtonPressed();
		
		int successfulLandings = PlayerStatisticsController.MainController.GetPlayerStatistics(0).MissionsPassed;
		// Never is not stored as rated; it only sets the NextRateLandingsNever gap, so prompts can
		// return after that many landings.
		ResetGameConditions(false, RemoteConfiguration.MainController.NextRateLandingsNever, successfulLandings);

		this.ratingUIController.EnableRatingUI(false);
	}



	private void EndListeningToUIEvents()
	{
		this.ratingUIController.CommitRateButtonPressed -= this.UIControllerCommitRateButtonPressed;
		this.ratingUIController.CommitLaterButtonPressed -= this.UIControllerCommitLaterButtonPressed;
		this.ratingUIController.CommitNeverButtonPressed -= this.UIControllerCommitNeverButtonPressed;
		this.ratingUIController.CommitNoButtonPressed -= this.UIControllerCommitNoButtonPressed;
	}
	#endregion
}
