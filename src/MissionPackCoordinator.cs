using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pack board, where the player picks the pack whose mission board opens.
/// </summary>
public class MissionPackCoordinator : MonoBehaviour
{
    [SerializeField]
    private MainMenuUIController mainMenuUIController;

    /// <summary>
    /// Brings the pack board back in place of the mission board. This version's pack board shows
    /// every pack alike, so the other values (animation, scroll index, packs just unlocked) change
    /// nothing on it.
    /// </summary>
    public void LoadMissioPackBoard(bool show, bool animated, int packIndex, List<MissionPackSet> unlockedMissionPacks)
    {
        if (show)
        {
            mainMenuUIController.CloseMissionBoard();
        }
    }
}
