/*
 * Lazily loads a single shared helper from a prefab and debounces snapshot saving, so that
 * repeated save requests end in one PlayerPrefsUtilities.SaveSnapshot call.
 */
using UnityEngine;

public class SavedGamesHelper : MonoBehaviour
{
    public const string PrefabName = "Saved Games Helper";
    private static SavedGamesHelper sharedHelper;

    #region Properties

    public static SavedGamesHelper SharedHelper
    {
        get
        {
            if (!IsSharedHelperCreated)
            {
                sharedHelper = SingletonUtility.LoadSingleton<SavedGamesHelper>(PrefabName);
            }

            return sharedHelper;
        }
    }

    public static bool IsSharedHelperCreated
    {
        get
        {
            return sharedHelper != null;
        }
    }
    #endregion

    public void DelaySnapshotSaving()
    {
        // Cancelling the pending call restarts the three-second wait on every request, so a burst
        // of calls saves only once.
        CancelInvoke("SaveSnapshot");
        Invoke("SaveSnapshot", 3.0f);
    }

    void SaveSnapshot()
    {
        PlayerPrefsUtilities.SaveSnapshot();
    }
}
