/*
 * Drives the end-of-mission screen, which shows either a failure panel or a completion panel with
 * a score table, stars and an optional perfect-game animation. ResetUI hides both panels, clears
 * scores and stars and attaches handlers to the score table. SetupMissionFailedUI or
 * SetupMissionCompletedUI then shows one panel, starts polling for the watch label and can play a
 * jingle followed by the looping theme. When the score table finishes committing, it becomes
 * scrollable and the stars appear one by one, followed by the perfect animation if IsPerfectGame
 * is set. StopIU cancels the pending timers and detaches the handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EndGameUIController : MonoBehaviour {

	[SerializeField]
	GameObject failControlRoot;
	[SerializeField]
	GameObject completeControlRoot;
	[SerializeField]
	GameObject completeControlScoreReport;
	[SerializeField]
	UILabel scoreDescriptionLabel;
	[SerializeField]
	UILabel scorePointsLabel;
	
	/// <summary>
	/// Indexed from 0 up to StarsCount - 1 when the stars start, so it needs at least StarsCount
	/// entries.
	/// </summary>
	[SerializeField]
	List<StarUIReport> starUIs;
	
	[SerializeField]
	ScorePointUITable scorePointUITable;
	[SerializeField]
	UILabel failedHintLabel;
	[SerializeField]
	UILabel failedCauseLabel;

	[SerializeField]
	EndGamePerfectUIController perfectUIController;

	public UILabel ScoreDescriptionLabel
	{
		get { return scoreDescriptionLabel; }
	}
	public UILabel ScorePointsLabel
	{
		get { return scorePointsLabel; }
	}
	public ScorePointUITable ScorePointUITable
	{
		get { return scorePointUITable; }
	}

	/// <summary>
	/// Number of stars to reveal; ResetUI leaves it unchanged, so it must be set before the score
	/// commit completes.
	/// </summary>
	public int StarsCount {get; set;}
	/// <summary>
	/// Chooses the title and hint in SetupMissionFailedUI, so it must be set before that call;
	/// ResetUI returns it to None.
	/// </summary>
	public MissionFailedCauseSet FailedCause {get; set;}
	bool isScoreReportCompleted = false;
	public bool IsScoreReportCompleted
	{
		get { return isScoreReportCompleted; }
		set { isScoreReportCompleted = value; }
	}
	bool isPerfectGame = false;
	public bool IsPerfectGame
	{
		get { return isPerfectGame; }
		set { isPerfectGame = value; }
	}

	public event Action<EndGameUIController> MissionFailedContinueDidCall;
	public event Action<EndGameUIController> MissionCompletedContinueDidCall;
	public event Action<EndGameUIController> MissionFailedRetryDidCall;
	public event Action<EndGameUIController> MissionCompletedRetryDidCall;

	[SerializeField]
	AudioSource ambientAudioSource;

	[SerializeField]
	UILabel replayLabelFail;
	[SerializeField]
	UILabel replayLabelComplete;

	[SerializeField]
	UIButton replayButtonFail;
	[SerializeField]
	UIButton replayButtonComplete;

	[SerializeField]
	UILabel retryLabelFail;
	[SerializeField]
	UILabel retryLabelComplete;
	[SerializeField]
	UILabel watchLabelFail;
	[SerializeField]
	UILabel watchLabelComplete;

	[SerializeField]
	Transform retryLabelNormalPosition;
	[SerializeField]
	Transform retryLabelWatchPosition;

	public UILabel ReplayLabelFail
	{
		get { return replayLabelFail; }
	}
	public UILabel ReplayLabelComplete
	{
		get { return replayLabelComplete; }
	}
	public UIButton ReplayButtonFail
	{
		get { return replayButtonFail; }
	}
	public UIButton ReplayButtonComplete
	{
		get { return replayButtonComplete; }
	}
	public UILabel RetryLabelFail
	{
		get { return retryLabelFail; }
	}
	public UILabel RetryLabelComplete
	{
		get { return retryLabelComplete; }
	}
	public UILabel WatchLabelFail
	{
		get { return watchLabelFail; }
	}
	public UILabel WatchLabelComplete
	{
		get { return watchLabelComplete; }
	}


	public Transform RetryLabelNormalPosition
	{
		get { return retryLabelNormalPosition; }
	}
	public Transform RetryLabelWatchPosition
	{
		get { return retryLabelWatchPosition; }
	}

	/// <summary>
	/// Drops a pending theme-loop start when the component is disabled; the other timers are
	/// cancelled in StopIU.
	/// </summary>
	public void OnDisable()
	{
		CancelInvoke("PlayEndGameLoop");
	}

	public void ResetUI()
	{
		//complete reset
		BeginListeningToScoreTableEvents();
		IsScoreReportCompleted = false;

		failControlRoot.SetActive(false);
		completeControlRoot.SetActive(false);

		completeControlScoreReport.SetActive(false);
		scorePointsLabel.text = string.Empty;

		isPerfectGame = false;

		FailedCause = MissionFailedCauseSet.None;
		scorePointUITable.ResetReports();
		for(int i = 0 ; i < starUIs.Count ; i++)
		{
			starUIs[i].ResetBehaviour();
		}
		
		CancelInvoke("StartPerfectAnimation");
		CancelInvoke("PlayEndGameLoop");

		if(perfectUIController != null)
		{
			perfectUIController.ResetBehavior();
		}

	}

	/// <summary>
	/// Ends the screen's activity: the perfect animation, the theme loop and the self-rescheduling
	/// label poll are cancelled, and the score-table handlers are detached.
	/// </summary>
	public void StopIU()
	{
		CancelInvoke("StartPerfectAnimation");
		CancelInvoke("PlayEndGameLoop");
		CancelInvoke("ShowRetryWatchLabelIfNeeded");
		EndListeningToScoreTableEvents();
	}

	/// <summary>
	/// Shows the completion panel only; the score root and the score commit are started separately
	/// through SetupMissionCompletedScorePointsReportUI and StartScorePointsReportBehaviour.
	/// </summary>
	public void SetupMissionCompletedUI(bool playJingle, AudioSource endGameAmbient)
	{
		completeControlRoot.SetActive(true);
		ShowRetryWatchLabelIfNeeded();
		if(playJingle)
		{
			AudioController audioController = AudioController.MainController;
			// The jingle plays once on the given source, and the theme loop is scheduled after its
			// duration: a 3 s jingle starts PlayEndGameLoop at 3 s, while a duration of 0 or less
			// schedules nothing. Cancelling first keeps a single pending start.
			audioController.PlayAudioSample(AudioSampleSet.JingleMissionCompleted,endGameAmbient, false);
			float time = audioController.GetAudioSampleDuration(AudioSampleSet.JingleMissionCompleted);
			if(time > 0)
			{
				CancelInvoke("PlayEndGameLoop");
				Invoke("PlayEndGameLoop" , time);
			}
		}
	}

	private void ShowRetryWatchLabelIfNeeded()
	{
		RemoteConfiguration remoteConfig = RemoteConfiguration.MainController;
		// All three checks must pass: the remote flag, the current config allowing ads, and a
		// loaded retry video ad. Both panels' labels are moved together, so whichever panel is
		// active matches.
		if(remoteConfig.ShouldDisplayRetryWatchVideoLabel && remoteConfig.CurrentConfig.ShouldDisplayAds() 
		   && AdvertisementController.MainController.IsAdLoaded(AdGameZoneSet.LoadingRetry,AdZoneSet.VideoRetry))
		{
			retryLabelComplete.transform.position = RetryLabelWatchPosition.position;
			watchLabelComplete.gameObject.SetActive(true);

			retryLabelFail.transform.position = RetryLabelWatchPosition.position;
			watchLabelFail.gameObject.SetActive(true);
		}
		else
		{
			retryLabelComplete.transform.position = RetryLabelNormalPosition.position;
			watchLabelComplete.gameObject.SetActive(false);

			retryLabelFail.transform.position = RetryLabelNormalPosition.position;
			watchLabelFail.gameObject.SetActive(false);
		}

		// Reschedules itself every 0.1 s so the watch label follows the ad becoming ready; one loop
		// runs however many setups start it, until StopIU.
		CancelInvoke("ShowRetryWatchLabelIfNeeded");
		Invoke("ShowRetryWatchLabelIfNeeded", 0.1f);
	}

	public void SetupMissionCompletedScorePointsReportUI()
	{
		completeControlScoreReport.SetActive(true);
	}

	public void StartScorePointsReportBehaviour()
	{

		scorePointUITable.CommitReports();
	}

	public void StartStarsReportBehaviour()
	{

		// Each star's appear time grows by startDelay plus delayBetweenStars * i, and totalTime
		// sums them. For three stars the times are 0.8, 1.8 and 3.0 with a sum of 5.6; subtracting
		// 1.0 puts the perfect animation at 4.6 s.
		float totalTime = 0;
		float delayBetweenStars = 0.2f;
		float startDelay = 0.8f;
	
		float currentAppearTime = 0;
		for(int i = 0 ; i < StarsCount ; i++)
		{
			currentAppearTime += delayBetweenStars * i + startDelay;
			starUIs[i].StartReportBehaviour(currentAppearTime);
			totalTime += currentAppearTime;
		}


		totalTime -= (startDelay + delayBetweenStars);

		// The perfect animation runs only when IsPerfectGame was set before the commit finished.
		if(IsPerfectGame)
		{
			CancelInvoke("StartPerfectAnimation");
			Invoke("StartPerfectAnimation" , totalTime);
		}

	}

	void StartPerfectAnimation()
	{
		if(perfectUIController != null)
		{
			perfectUIController.StartBehavoir();
		}
	}

	/// <summary>
	/// Shows the failure panel with the title and hint of the first entry whose cause equals
	/// FailedCause; without a match the two labels keep their current text. Audio is handled as in
	/// SetupMissionCompletedUI.
	/// </summary>
	public void SetupMissionFailedUI(List<MissionFailedCauseConfigsSet> keys, bool playJingle, AudioSource endGameAmbient)
	{
		MissionFailedCauseConfigsSet configs = null;
		foreach(MissionFailedCauseConfigsSet set in keys)
		{
			if(set.missionFailedCauseSet.Equals(FailedCause))
			{
				configs = set;
				break;
			}
		}
		if(configs != null)
		{
			LocalizationUtilities.LocalizeLabel(failedCauseLabel , configs.titleKey);
			LocalizationUtilities.LocalizeLabel(failedHintLabel , configs.hintKey);
		}
		failControlRoot.SetActive(true);
		ShowRetryWatchLabelIfNeeded();
		if(playJingle)
		{
			AudioController audioController = AudioController.MainController;
			audioController.PlayAudioSample(AudioSampleSet.JingleMissionFailed,endGameAmbient, false);
			float time = audioController.GetAudioSampleDuration(AudioSampleSet.JingleMissionFailed);
			if(time > 0)
			{
				CancelInvoke("PlayEndGameLoop");
				Invoke("PlayEndGameLoop" , time);
			}
		}
	}

	public void SetupFinalCompletedScoreTableImmediately()
	{
		scorePointUITable.SetupFinalViewImmediatly();
	}

	public void StopScoreReport()
	{
		scorePointUITable.StopBehaviour();
	}

	/// <summary>
	/// Invoked by name after a jingle; starts the looping main theme with a fade on the ambient
	/// source, and does nothing when that source is unassigned.
	/// </summary>
	public void PlayEndGameLoop()
	{
		if(ambientAudioSource != null)
		{
			AudioController.MainController.PlayAudioSampleWithFade (AudioSampleSet.MainThemeLoop, ambientAudioSource, 1, 1, true);
		}
	}


	#region Score Report

	void BeginListeningToScoreTableEvents()
	{
		scorePointUITable.CommitDidComplete += OnScoreReportsCommitted;
		scorePointUITable.ScorePointsDidReported += OnScorePointsReported;
	}

	/// <summary>
	/// Runs when the table finishes committing: marks the report complete and unlocks dragging,
	/// touch and scrolling of the table. It then starts the stars, which in turn schedule the
	/// perfect animation.
	/// </summary>
	public void OnScoreReportsCommitted(ScorePointUITable sender)
	{
		isScoreReportCompleted = true;
		scorePointUITable.TableDraggable.enabled = true;
		scorePointUITable.TableCollider.enabled = true;
		scorePointUITable.ScrollContainer.enabled = true;
		StartStarsReportBehaviour();
	}

	public void OnScorePointsReported(ScorePointUITable sender , int points)
	{
		// The label text is the only store of the running total: with "120" shown and 30 reported,
		// it becomes "150".
		int currentPoints = Convert.ToInt32( scorePointsLabel.text);
		scorePointsLabel.text = (currentPoints + points).ToString();
	}

	#endregion

	#region Buttons Action

	/// <summary>
	/// Each button handler raises its matching event with this controller as the argument, leaving
	/// the reaction to subscribers.
	/// </summary>
	public void OnMissionFailedContinueButtonClicked()
	{
		EventUtilities.NotifyAction<EndGameUIController>(MissionFailedContinueDidCall, this);
	}
	public void OnMissionCompletedContinueButtonClicked()
	{
		EventUtilities.NotifyAction<EndGameUIController>(MissionCompletedContinueDidCall, this);
	}
	public void OnMissionFailedRetryButtonClicked()
	{
		EventUtilities.NotifyAction<EndGameUIController>(MissionFailedRetryDidCall, this);
	}
	public void OnMissionCompletedRetryButtonClicked()
	{
		EventUtilities.NotifyAction<EndGameUIController>(MissionCompletedRetryDidCall, this);
	}

	void EndListeningToScoreTableEvents()
	{
		scorePointUITable.CommitDidComplete -= OnScoreReportsCommitted;
		scorePointUITable.ScorePointsDidReported -= OnScorePointsReported;
	}

	#endregion
}
