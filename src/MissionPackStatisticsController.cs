/*
 * Holds one statistics entry per mission pack in a lazily created singleton and persists the list
 * through MissionPackStatisticsJSONHandler. The list is loaded from stored JSON on first access.
 * If nothing is stored, remote-config defaults are used and saved at once; otherwise each pack's
 * MaxLandingsUnlocked is clamped against the configured limit. Updates re-encode the whole list.
 * Initialize also listens to TimeRef, so that once the app start time is set, playable packs
 * without a valid countdown start are stamped and saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MissionPackStatisticsController : MonoBehaviour 
{
	private static MissionPackStatisticsController mainController = null;

	public static MissionPackStatisticsController MainController 
	{
		get 
		{
			// The instance is created through SingletonUtilities on first access; IsCreated reads
			// the field and never triggers creation.
			if(mainController == null)
			{
				mainController = SingletonUtilities.GetInstance<MissionPackStatisticsController>("Prefabs/", "MissionPackStatisticsController");
			}

			return mainController;
		}
	}

	public static bool IsCreated
	{
		get
		{
			return (mainController != null);
		}
	}

	// Late load
	private MissionPackStatisticsJSONHandler StatisticsJSONHandler
	{
		get
		{
			if(statisticsJSONHandler == null) statisticsJSONHandler = MissionPackStatisticsJSONHandler.MainHandler;
			return statisticsJSONHandler;
		}
	}
	private MissionPackStatisticsJSONHandler statisticsJSONHandler;

	public List<MissionPackStatistics> MissionPacks
	{
		get
		{
			if(missionPacks == null)
			{
				CreateMissionPacksData();
			}

			return missionPacks;
		}
	}
	private List<MissionPackStatistics> missionPacks;

	private void CreateMissionPacksData()
	{
		// Get the player statistics from json data
		missionPacks = StatisticsJSONHandler.MissionPacks;

		// A null list means nothing is stored, so the defaults are encoded right away and the next
		// load finds them.
		if(missionPacks == null)
		{
			missionPacks = RemoteConfiguration.MainController.CurrentConfig.GetDefaultMissionPacks(this);
			
			// Store new
			StatisticsJSONHandler.EncodeMissionPackStatistics(missionPacks);
		}
		else
		{
			ClampActiveLandings();
		}
	}

	public void RefreshMissionPackData()
	{
		StatisticsJSONHandler.ResetData();
		CreateMissionPacksData();
	}

	public MissionPackStatistics DefaultStatistics
	{
		get
		{	
			// A fresh object is built on every access: the Afghanistan pack, zero scores,
			// demo-unlocked, countdown starting now and landings at the configured maximum, then
			// adjusted by the remote config.
			MissionPackStatistics defaultStatistics = new MissionPackStatistics();
			defaultStatistics.MissionPack = MissionPackSet.Afghanistan;
			defaultStatistics.TotalScorePoints = 0;
			defaultStatistics.MissionsCompleted = 0;
			defaultStatistics.MissionsFailed = 0;
			defaultStatistics.TotalStars = 0;
			defaultStatistics.LandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(defaultStatistics);
			defaultStatistics.CountdownStartTime = TimeRef.SharedRef.Now;
			defaultStatistics.UnlockCategorySelf = UnlockCategory.DemoUnlocked;
			defaultStatistics.UnlockCategoryBundle = UnlockCategory.DemoUnlocked;

			RemoteConfiguration.MainController.CurrentConfig.SetupPackStatistics(defaultStatistics);

			return defaultStatistics; 
		}
	}

	private bool isInitialized;
	public bool IsInitialized
	{
		get { return isInitialized; }
	}

	#region Events
	public event Action<MissionPackSet> MissionEnded;
	#endregion

	#region UnityMethods
	public void Initialize()
	{
		// Repeated calls do nothing, so the TimeRef listener is attached only once.
		if(isInitialized)
		{
			return;
		}

		// Create data if necessary
		if(missionPacks == null)
		{
			CreateMissionPacksData();
		}

		BeginListeningToTimeRefEvents();

		isInitialized = true;
	}

	public void OnDestroy()
	{
		EndListeningToTimeRefEvents();
	}
	#endregion
	#region PublicMethods
	private int GetMissionPackStatisticsIndex(MissionPackSet missionPackSet)
	{
		// Returns the position of the first pack with the given set, or -1 if none matches;
		// IndexOf finds that same object again.
		foreach(MissionPackStatistics statistics in MissionPacks)
		{
			if(statistics.MissionPack.Equals(missionPackSet))
			{
				return MissionPacks.IndexOf(statistics);
			}
		}

		return -1;
	}

	public MissionPackStatistics GetMissionPackStatistics(int missionPackIndex)
	{
		return MissionPacks[missionPackIndex];
	}

	public MissionPackStatistics GetMissionPackStatisticsFromSet(MissionPackSet missionPackSet)
	{
		foreach(MissionPackStatistics statistics in MissionPacks)
		{
			if(statistics.MissionPack.Equals(missionPackSet))
			{
				return statistics;
			}
		}

		return null;
	}

	/// <summary>
	/// Unlike GetMissionPackStatisticsFromSet, a missing pack yields a new, unstored default,
	/// except for an active bundle or None, which yield null.
	/// </summary>
	public MissionPackStatistics GetMissionPackStatisticsOrNewFromSet(MissionPackSet missionPackSet)
	{
		foreach(MissionPackStatistics statistics in MissionPacks)
		{
			if(statistics.MissionPack.Equals(missionPackSet))
			{
				return statistics;
			}
		}

		bool isBoundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPackSet);
		if(isBoundle==false && !missionPackSet.Equals(MissionPackSet.None))
		{
			return GetNewMissionPack(missionPackSet);
		}

		return null;
	}

	/// <summary>
	/// The lookup uses missionPackSet, not statistics.MissionPack. A missing entry is added, and
	/// the whole list is saved afterwards.
	/// </summary>
	public void UpdateStatisticsForMissionPack(MissionPackStatistics statistics, MissionPackSet missionPackSet)
	{
		int statisticsIndex = GetMissionPackStatisticsIndex(missionPackSet);
		if(statisticsIndex < 0)
		{
			AddMissionPack(statistics);
		}
		else
		{
			MissionPacks[statisticsIndex] = statistics;
		}

		// Check clamp
		int maxLandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(statistics);
		// For example, a limit of 5 with 3 landings unlocked sets MaxLandingsUnlocked to 5; with 5
		// unlocked the value is left unchanged.
		bool landingsFull = statistics.LandingsUnlocked >= maxLandingsUnlocked;
		if(landingsFull==false)
		{
			statistics.MaxLandingsUnlocked = maxLandingsUnlocked;
		}
		
		StatisticsJSONHandler.EncodeMissionPackStatistics(MissionPacks);
	}

	public void AddNewMissionPack(MissionPackStatistics missionPack)
	{

		// A set that already exists is ignored, so this path never adds a duplicate.
		MissionPackStatistics existingStats = GetMissionPackStatisticsFromSet(missionPack.MissionPack);
		if(existingStats != null)
		{
			return;
		}

		AddMissionPack(missionPack);
	}

	private void AddMissionPack(MissionPackStatistics missionPack)
	{
		bool isBoundle = GameConstants.MainConstants.ActiveBoundlePacks.Contains(missionPack.MissionPack);
		// Each bundle is inserted at index 0, so bundles added here come before every regular
		// pack.
		if(isBoundle)
		{
			MissionPacks.Insert(0, missionPack);
		}
		else
		{
			MissionPacks.Add(missionPack);
		}
	}

	public void StoreMissionPacks()
	{
		StatisticsJSONHandler.EncodeMissionPackStatistics(MissionPacks);
	}

	#endregion

	/// <summary>
	/// Same search as GetMissionPackStatisticsFromSet, but any missing set, bundles and None
	/// included, yields a new unstored pack.
	/// </summary>
	public MissionPackStatistics GetNewOrNotBoughtMissionPack(MissionPackSet missionPackSet)
	{
		foreach(MissionPackStatistics statistics in MissionPacks)
		{
			if(statistics.MissionPack.Equals(missionPackSet))
			{
				return statistics;
			}
		}

		return GetNewMissionPack(missionPackSet);
	}

	public MissionPackStatistics GetNewMissionPack(MissionPackSet missionPackSet)
	{
		// The pack is returned without being added to the list or saved.
		MissionPackStatistics newStatistics = new MissionPackStatistics();
		
		newStatistics.MissionPack = missionPackSet;
		newStatistics.MissionsCompleted = 0;
		newStatistics.MissionsFailed = 0;
		newStatistics.TotalScorePoints = 0 ;
		newStatistics.TotalStars = 0;
		newStatistics.MaxLandingsUnlocked = 0;
		// This is set after MissionPack so the limit lookup sees the right pack.
		newStatistics.LandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(newStatistics);
		newStatistics.CountdownStartTime = TimeRef.SharedRef.Now;
		newStatistics.UnlockCategorySelf = UnlockCategory.None;
		newStatistics.UnlockCategoryBundle = UnlockCategory.None;
		
		RemoteConfiguration.MainController.CurrentConfig.SetupPackStatistics(newStatistics);


		return newStatistics;
	}

	public void NotifyMissionEnded(MissionPackSet pack)
	{
		EventUtilities.NotifyAction(MissionEnded, pack);
	}

	/// <summary>
	/// Same rule as in UpdateStatisticsForMissionPack. Runs on the raw field, so missionPacks must
	/// already be loaded.
	/// </summary>
	private void ClampActiveLandings()
	{
		foreach(MissionPackStatistics stat in missionPacks)
		{
			int maxLandingsUnlocked = RemoteConfiguration.MainController.GetLandingsMax(stat);
			bool landingsNotFull = stat.LandingsUnlocked < maxLandingsUnlocked;
			if(landingsNotFull==true)
			{
				stat.MaxLandingsUnlocked = maxLandingsUnlocked;
			}
		}
	}

	public StoreBoundleConfigs GetBoundleConfigsFromSet(MissionPackSet boundle)
	{
		foreach(StoreBoundleConfigs configs in GameConstants.MainConstants.StoreBoundleConfigs)
		{
			if(configs.boundle.Equals(boundle))
			{
				return configs;
			}
		}

		return null;
	}

	#region Listeners
	private void BeginListeningToTimeRefEvents()
	{
		TimeRef timeRef = TimeRef.SharedRef;
		// Without a TimeRef nothing is attached, yet Initialize still marks itself initialized, so
		// no retry happens later.
		if(timeRef == null) return;

		timeRef.AppStartTimeWasSet += TimeRefAppStartTimeWasSet;
	}

	public void TimeRefAppStartTimeWasSet(TimeRef timeRef)
	{
		// The loop runs over a snapshot, since each update writes back into MissionPacks.
		foreach(MissionPackStatistics missionPack in MissionPacks.ToArray())
		{
			SetCountdownStartTimeIfNeeded(missionPack, timeRef);
		}
	}

	private void SetCountdownStartTimeIfNeeded(MissionPackStatistics missionPack, TimeRef timeRef)
	{
		// No update needed
		if(missionPack == null 
			|| !missionPack.IsPlayable
			|| missionPack.CountdownStartTimeValid 
			|| timeRef == null)
		{
			return;
		}


		// Validity follows IsAppStartTimeSet, so a pack stamped before the start time is set stays
		// invalid and is stamped again on the next event. Each stamped pack triggers a full save.
		missionPack.CountdownStartTimeValid = timeRef.IsAppStartTimeSet;
		missionPack.CountdownStartTime = timeRef.Now;

		UpdateStatisticsForMissionPack(missionPack, missionPack.MissionPack);
	}

	private void EndListeningToTimeRefEvents()
	{
		// SharedRefCreated is checked first so teardown does not go through SharedRef when none
		// exists.
		if(!TimeRef.SharedRefCreated) return;

		TimeRef.SharedRef.AppStartTimeWasSet -= TimeRefAppStartTimeWasSet;
	}
	#endregion
}
