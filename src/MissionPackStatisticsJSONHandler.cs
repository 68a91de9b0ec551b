/*
 * Statistics are stored as one JSON array under a single PlayerPrefs key. Encoding writes every
 * pack and then asks the saved-games helper to delay its snapshot. Reading parses the whole string
 * into new objects each time, so changes to a returned list persist only when that list is passed
 * back to EncodeMissionPackStatistics. Enums are saved by name and the countdown time in
 * round-trip form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the mission packs' statistics as JSON in PlayerPrefs.
/// </summary>
public class MissionPackStatisticsJSONHandler
{
    const string PrefsKey = "MissionPackStatistics";

    static MissionPackStatisticsJSONHandler mainHandler;

    /// <summary>
    /// Created on first access and then shared; it holds no state of its own and reads and writes
    /// straight through PlayerPrefs.
    /// </summary>
    public static MissionPackStatisticsJSONHandler MainHandler
    {
        get
        {
            if (mainHandler == null)
            {
                mainHandler = new MissionPackStatisticsJSONHandler();
            }
            return mainHandler;
        }
    }

    /// <summary>The stored packs, read anew on each access; null when nothing is stored.</summary>
    public List<MissionPackStatistics> MissionPacks
    {
        get
        {
            string text = PlayerPrefs.GetString(PrefsKey, string.Empty);
            if (string.IsNullOrEmpty(text))
            {
                // Null rather than an empty list when nothing was ever saved or after ResetData
                // has deleted the key.
                return null;
            }
            List<MissionPackStatistics> packs = new List<MissionPackStatistics>();
            foreach (JSONObject pack in new JSONObject(text).list)
            {
                packs.Add(Decode(pack));
            }
            return packs;
        }
    }

    public void EncodeMissionPackStatistics(List<MissionPackStatistics> missionPacks)
    {
        JSONObject packs = new JSONObject(JSONObject.Type.ARRAY);
        foreach (MissionPackStatistics pack in missionPacks)
        {
            packs.Add(Encode(pack));
        }
        PlayerPrefs.SetString(PrefsKey, packs.Print());
        SavedGamesHelper.SharedHelper.DelaySnapshotSaving();
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteKey(PrefsKey);
    }

    static JSONObject Encode(MissionPackStatistics pack)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("MissionPack", pack.MissionPack.ToString());
        json.AddField("MissionsCompleted", pack.MissionsCompleted);
        json.AddField("MissionsFailed", pack.MissionsFailed);
        json.AddField("TotalScorePoints", pack.TotalScorePoints);
        json.AddField("TotalStars", pack.TotalStars);
        json.AddField("LandingsUnlocked", pack.LandingsUnlocked);
        json.AddField("MaxLandingsUnlocked", pack.MaxLandingsUnlocked);
        // The "o" format keeps the DateTime's ticks and Kind, and Decode parses it with
        // RoundtripKind, so a UTC time comes back as UTC.
        json.AddField("CountdownStartTime", pack.CountdownStartTime.ToString("o", CultureInfo.InvariantCulture));
        json.AddField("CountdownStartTimeValid", pack.CountdownStartTimeValid);
        json.AddField("UnlockCategorySelf", pack.UnlockCategorySelf.ToString());
        json.AddField("UnlockCategoryBundle", pack.UnlockCategoryBundle.ToString());
        return json;
    }

    static MissionPackStatistics Decode(JSONObject json)
    {
        MissionPackStatistics pack = new MissionPackStatistics();
        // The saved name must match a current member; a renamed or removed member makes Enum.Parse
        // throw an ArgumentException.
        pack.MissionPack = (MissionPackSet)Enum.Parse(typeof(MissionPackSet), json["MissionPack"].str);
        // Numbers are read through the field f and cast to int, which drops any fraction.
        pack.MissionsCompleted = (int)json["MissionsCompleted"].f;
        pack.MissionsFailed = (int)json["MissionsFailed"].f;
        pack.TotalScorePoints = (int)json["TotalScorePoints"].f;
        pack.TotalStars = (int)json["TotalStars"].f;
        pack.LandingsUnlocked = (int)json["LandingsUnlocked"].f;
        pack.MaxLandingsUnlocked = (int)json["MaxLandingsUnlocked"].f;
        pack.CountdownStartTime = DateTime.Parse(json["CountdownStartTime"].str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        pack.CountdownStartTimeValid = json["CountdownStartTimeValid"].b;
        pack.UnlockCategorySelf = (UnlockCategory)Enum.Parse(typeof(UnlockCategory), json["UnlockCategorySelf"].str);
        pack.UnlockCategoryBundle = (UnlockCategory)Enum.Parse(typeof(UnlockCategory), json["UnlockCategoryBundle"].str);
        return pack;
    }
}
