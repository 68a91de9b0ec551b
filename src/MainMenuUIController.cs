using System;
using UnityEngine;

/// <summary>
/// The main menu's screens: the pack board and the mission board. It tells when a pack's mission
/// board is asked for and when the board is left, and counts the landings towards an extra mission.
/// </summary>
public class MainMenuUIController : MonoBehaviour
{
    private const string ElapsedLandingsKey = "ElapsedLandingsToExtraMission";

    [SerializeField]
    private GameObject missionPackBoard;
    [SerializeField]
    private MissionBoardUIController missionBoardUIController;
    [SerializeField]
    private AudioSource uiAudioSource;

    public event Action<MainMenuUIController, MissionPackSet> MissionBoardDidOpen;
    public event Action<MainMenuUIController> MissionBoardDidClose;

    public AudioSource UIAudioSource
    {
        get { return uiAudioSource; }
    }

    /// <summary>Landings since the last extra mission offer; kept across scenes.</summary>
    public int ElapsedLandingsToExtraMission
    {
        get { return PlayerPrefsUtilities.GetInt(ElapsedLandingsKey, 0); }
        set { PlayerPrefsUtilities.SetInt(ElapsedLandingsKey, value); }
    }

    /// <summary>Asks for the mission board of a pack.</summary>
    public void OpenMissionPack(MissionPackSet missionPackSet)
    {
        EventUtilities.NotifyAction(MissionBoardDidOpen, this, missionPackSet);
    }

    /// <summary>The mission board takes the place of the pack board.</summary>
    public void OpenMissionBoard()
    {
        missionPackBoard.SetActive(false);
    }

    /// <summary>The board's back button: the board is hidden and the pack board shows again.</summary>
    public void CloseMissionBoard()
    {
        AudioController.MainController.PlayAudioSample(AudioSampleSet.MainMenuBack, uiAudioSource, false);
        missionBoardUIController.MissionBoard.alpha = 0;
        missionBoardUIController.Back.alpha = 0;
        missionPackBoard.SetActive(true);
        EventUtilities.NotifyAction(MissionBoardDidClose, this);
    }

    public void IncrementElapsedLandingsToExtraMission()
    {
        ElapsedLandingsToExtraMission += 1;
    }

    public void LoadAdvertisements()
    {
        if (RemoteConfiguration.MainController.CurrentConfig.ShouldDisplayAds())
        {
            GameplayLoader.MainLoader.LoadAds();
        }
    }
}
