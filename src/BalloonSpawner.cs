/*
 * Shows a row of text balloons drawn from one pooled list. Each spawn draws a random unused
 * localization key for the requested category and takes the first pooled balloon not already
 * shown. It places that balloon right of the others and stores the mover x at which it has
 * scrolled past. Update compares the mover's local x with those thresholds, removes passed
 * balloons and raises BalloonDespawned for each. ResetBalloons parks the shown balloons, forgets
 * them, zeroes the mover and clears the key lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BalloonSpawner : MonoBehaviour
{
    [SerializeField]
    private List<BalloonController> genericBalloons;
    [SerializeField]
    private List<string> disasterLocalizationKeys;
    /// <summary>
    /// Working copy of disasterLocalizationKeys from which keys are drawn without replacement; each
    /// other working list below does the same for its own category.
    /// </summary>
    private List<string> availableDisasterLocalizationKeys;

    [SerializeField]
    private List<string> savedLocalizationKeys;
    private List<string> availableSavedLocalizationKeys;

    [SerializeField]
    private List<string> angryLocalizationKeys;
    private List<string> availableAngryLocalizationKeys;

    [SerializeField]
    private List<string> unhappyLocalizationKeys;
    private List<string> availableUnhappyLocalizationKeys;

    [SerializeField]
    private List<string> genericLocalizationKeys;
    private List<string> availableGenericLocalizationKeys;

    /// <summary>
    /// Weighted pool for casual spawns: one entry is picked uniformly, so listing a category twice
    /// doubles its chance.
    /// </summary>
    [SerializeField]
    private List<BalloonCasualCategorySet> casualCategories;

    private List<BalloonController> spawnedBalloons;
    /// <summary>
    /// Created on first access and set to null by ResetBalloons, so a reference held across a reset
    /// points at the discarded list.
    /// </summary>
    public List<BalloonController> SpawnedBalloons
    {
        get { return spawnedBalloons ?? (spawnedBalloons = new List<BalloonController>()); }
    }

    [SerializeField]
    private UIPanel balloonsPanel;
    [SerializeField]
    private Transform balloonsRoot;
    [SerializeField]
    private TransformMover balloonsMover;
    public TransformMover BalloonsMover
    {
        get { return this.balloonsMover; }
    }

    [SerializeField]
    private UIRoot uiRoot;

    /// <summary>
    /// Raised once per removed balloon with the spawner as argument; handlers get no reference to
    /// which balloon left.
    /// </summary>
    public event Action<BalloonSpawner> BalloonDespawned;

    /// <summary>
    /// Capacity equals the pool size because every category draws from genericBalloons; a null pool
    /// gives 0, so SpawnBalloon adds nothing.
    /// </summary>
    private int MaxSpawnableBalloons
    {
        get { return genericBalloons == null ? 0 : genericBalloons.Count; }
    }

    /// <summary>
    /// Incremented before each assignment, so the first balloon after a reset gets depth 12001 and
    /// each later one draws above the earlier ones.
    /// </summary>
    private int uiDepth = 12000;

    #region PROPERTIES

    /// <summary>
    /// Refills from the serialized list when null or emptied, so each key shows once per cycle
    /// before any repeat; an empty serialized list yields a new empty list on every access.
    /// </summary>
    public List<string> AvailableDisasterLocalizationKeys
    {
        get
        {
            if (availableDisasterLocalizationKeys == null || availableDisasterLocalizationKeys.Count == 0)
            {
                availableDisasterLocalizationKeys = new List<string>(this.disasterLocalizationKeys);
            }

            return availableDisasterLocalizationKeys;
        }
    }

    public List<string> AvailableSavedLocalizationKeys
    {
        get
        {
            if (availableSavedLocalizationKeys == null || availableSavedLocalizationKeys.Count == 0)
            {
                availableSavedLocalizationKeys = new List<string>(this.savedLocalizationKeys);
            }

            return availableSavedLocalizationKeys;
        }
    }

    public List<string> AvailableAngryLocalizationKeys
    {
        get
        {
            if (availableAngryLocalizationKeys == null || availableAngryLocalizationKeys.Count == 0)
            {
                availableAngryLocalizationKeys = new List<string>(this.angryLocalizationKeys);
            }

            return availableAngryLocalizationKeys;
        }
    }

    public List<string> AvailableUnhappyLocalizationKeys
    {
        get
        {
            if (availableUnhappyLocalizationKeys == null || availableUnhappyLocalizationKeys.Count == 0)
            {
                availableUnhappyLocalizationKeys = new List<string>(this.unhappyLocalizationKeys);
            }

            return availableUnhappyLocalizationKeys;
        }
    }

    public List<string> AvailableGenericLocalizationKeys
    {
        get
        {
            if (availableGenericLocalizationKeys == null || availableGenericLocalizationKeys.Count == 0)
            {
                availableGenericLocalizationKeys = new List<string>(this.genericLocalizationKeys);
            }

            return availableGenericLocalizationKeys;
        }
    }

    #endregion

    #region MONOBEHAVIOUR

    public void Update()
    {
        this.DespawnBalloonsIfNeeded();
    }

    #endregion

    #region BALLOON_DESPAWNING

    private List<BalloonController> balloonsToDespawn;
    private List<BalloonController> BalloonsToDespawn
    {
        get { return balloonsToDespawn ?? (balloonsToDespawn = new List<BalloonController>()); }
    }

    private void DespawnBalloonsIfNeeded()
    {
        // A balloon counts as passed once the mover's local x drops below its threshold;
        // SpawnAvailableBalloon derives that threshold.
        float moverX = this.BalloonsMover.transform.localPosition.x;
        foreach(var eachBalloon in this.SpawnedBalloons)
        {
            if(moverX < eachBalloon.DespawnThreshold)
            {
                this.BalloonsToDespawn.Add(eachBalloon);
            }
        }

        // Removal runs in a second pass because removing from SpawnedBalloons while enumerating it
        // would throw InvalidOperationException.
        foreach(var eachBalloon in this.BalloonsToDespawn)
        {
            this.SpawnedBalloons.Remove(eachBalloon);
            EventUtilities.NotifyAction(this.BalloonDespawned, this);
        }

        this.BalloonsToDespawn.Clear();
    }

    #endregion

    #region BALLOON_SPAWNING

    public const float BalloonPaddingX = 640;

    /// <summary>
    /// Resets the balloons.
    /// </summary>
    public void ResetBalloons()
    {
        this.uiDepth = 12000;
        foreach (var eachBalloon in this.SpawnedBalloons)
        {
            // Shown balloons are parked far above view rather than deactivated, and no
            // BalloonDespawned events are raised for them.
            eachBalloon.gameObject.transform.position = new Vector3(0, 100000, 0);
        }
        // Dropping the list marks every pooled balloon as free again; SpawnedBalloons recreates it
        // on next access.
        spawnedBalloons = null;
        // Thresholds are negative offsets that assume the mover starts at 0, so it is restarted
        // there.
        this.BalloonsMover.transform.localPosition = Vector3.zero;
        this.BalloonsMover.enabled = true;
        this.ResetAvailableLocalizationKeys();
        // The panel stays hidden until the next SpawnBalloon call turns it back on.
        this.balloonsPanel.gameObject.SetActive(false);
    }

    private void ResetAvailableLocalizationKeys()
    {
        this.availableAngryLocalizationKeys = null;
        this.availableDisasterLocalizationKeys = null;
        this.availableGenericLocalizationKeys = null;
        this.availableSavedLocalizationKeys = null;
        this.availableUnhappyLocalizationKeys = null;
    }

    /// <summary>
    /// Spawns a balloon.
    /// </summary>
    /// <param name="balloonCategory">Balloon category.</param>
    public void SpawnBalloon(BalloonCategorySet balloonCategory)
    {
        // The panel is activated before the capacity check, so it shows even when no balloon is
        // added.
        this.balloonsPanel.gameObject.SetActive(true);
        if (SpawnedBalloons.Count >= MaxSpawnableBalloons)
        {
            return;
        }

        BalloonController newBalloon = null;
        // Categories other than Saved, Disaster and Casual leave newBalloon null, so nothing is
        // tracked.
        if (balloonCategory.Equals(BalloonCategorySet.Saved))
        {
            newBalloon = SpawnSavedBalloon();
        }
        else if (balloonCategory.Equals(BalloonCategorySet.Disaster))
        {
            newBalloon = SpawnDisasterBalloon();
        }
        else if (balloonCategory.Equals(BalloonCategorySet.Casual))
        {
            newBalloon = SpawnCasualBalloon();
        }

        // Null means no key or no free pooled balloon; adding a balloon here is what marks it busy
        // for SpawnAvailableBalloon.
        if (newBalloon != null)
        {
            this.SpawnedBalloons.Add(newBalloon);
        }
    }

    /// <summary>
    /// Returns the right edge of the furthest balloon plus padding, or 0 when none are shown.
    /// Example: one balloon at x 940 with label width 300 gives 940 + 300 + 640 = 1880.
    /// </summary>
    private float GetNextBalloonX()
    {
        float maxX = 0;

        foreach(var eachSpawnedBalloon in this.SpawnedBalloons)
        {
            float proposedMaxX = eachSpawnedBalloon.transform.localPosition.x + eachSpawnedBalloon.TextLabel.width + BalloonPaddingX;
            if (proposedMaxX > maxX)
            {
                maxX = proposedMaxX;
            }
        }

        return maxX;
    }

    private BalloonController SpawnCasualBalloon()
    {
        if (casualCategories.Count <= 0)
        {
            return null;
        }

        // Random.Range with ints excludes the upper bound, so every index in the list is reachable
        // and none past it.
        int index = UnityEngine.Random.Range(0, casualCategories.Count);

        BalloonCasualCategorySet selectedCategory = casualCategories[index];
        if (selectedCategory.Equals(BalloonCasualCategorySet.Generic))
        {
            return SpawnGenericBalloon();
        }
        else if (selectedCategory.Equals(BalloonCasualCategorySet.Unhappy))
        {
            return SpawnUnhappyBalloon();
        }
        else if (selectedCategory.Equals(BalloonCasualCategorySet.Angry))
        {
            return SpawnAngryBalloon();
        }

        // shouldnt reach here.
        return null;
    }

    private BalloonController SpawnGenericBalloon()
    {
        // Reading the property can refill the list first, so a count of 0 only happens when
        // genericLocalizationKeys itself is empty.
        if (this.AvailableGenericLocalizationKeys.Count <= 0 || genericBalloons.Count <= 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, this.AvailableGenericLocalizationKeys.Count);
        string localizationKey = AvailableGenericLocalizationKeys[index];
        // The drawn key is removed so it cannot repeat until the list empties and refills.
        this.AvailableGenericLocalizationKeys.RemoveAt(index);

        return SpawnAvailableBalloon(this.genericBalloons, localizationKey);
    }

    /// <summary>
    /// Same draw-and-remove steps as SpawnGenericBalloon but with the unhappy keys; the angry,
    /// saved and disaster methods below follow this shape, and all of them use the genericBalloons
    /// pool.
    /// </summary>
    private BalloonController SpawnUnhappyBalloon()
    {
        if (this.AvailableUnhappyLocalizationKeys.Count <= 0 || genericBalloons.Count <= 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, this.AvailableUnhappyLocalizationKeys.Count);
        string localizationKey = AvailableUnhappyLocalizationKeys[index];
        this.AvailableUnhappyLocalizationKeys.RemoveAt(index);

        return SpawnAvailableBalloon(this.genericBalloons, localizationKey);
    }

    private BalloonController SpawnAngryBalloon()
    {
        if (this.AvailableAngryLocalizationKeys.Count <= 0 || genericBalloons.Count <= 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, this.AvailableAngryLocalizationKeys.Count);
        string localizationKey = AvailableAngryLocalizationKeys[index];
        this.AvailableAngryLocalizationKeys.RemoveAt(index);

        return SpawnAvailableBalloon(this.genericBalloons, localizationKey);
    }
    private BalloonController SpawnSavedBalloon()
    {
        if (this.AvailableSavedLocalizationKeys.Count <= 0 || genericBalloons.Count <= 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, this.AvailableSavedLocalizationKeys.Count);
        string localizationKey = AvailableSavedLocalizationKeys[index];
        this.AvailableSavedLocalizationKeys.RemoveAt(index);

        return SpawnAvailableBalloon(this.genericBalloons, localizationKey);
    }

    private BalloonController SpawnDisasterBalloon()
    {
        if (this.AvailableDisasterLocalizationKeys.Count <= 0 || genericBalloons.Count <= 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, this.AvailableDisasterLocalizationKeys.Count);
        string localizationKey = AvailableDisasterLocalizationKeys[index];
        this.AvailableDisasterLocalizationKeys.RemoveAt(index);

        return SpawnAvailableBalloon(this.genericBalloons, localizationKey);
    }

    /// <summary>
    /// Picks the first pooled balloon not currently spawned, so pool order, not chance, decides
    /// which one is reused. It is then placed after the rightmost shown balloon and given its text
    /// and depth.
    /// </summary>
    private BalloonController SpawnAvailableBalloon(List<BalloonController> balloons, string localizationKey)
    {

        List<BalloonController> availableBalloons = new List<BalloonController>();
        foreach (var eachBalloon in balloons)
        {
            if (!this.SpawnedBalloons.Contains(eachBalloon))
            {
                availableBalloons.Add(eachBalloon);
            }
        }

        if (availableBalloons.Count <= 0)
        {
            return null;
        }

        BalloonController availableBalloon = availableBalloons[0];

        float nextX = this.GetNextBalloonX();
        availableBalloon.transform.localPosition = new Vector3(nextX, 0, 0);
        // Text is set before the threshold line, which reads the label width.
        availableBalloon.TextLabel.text = Localization.Get(localizationKey);
        availableBalloon.TextLabel.depth = (this.uiDepth += 1);

        // Threshold is minus the balloon's right edge. Example: nextX 1880 and width 300 give
        // -2180, so the balloon is dropped once the mover's local x falls below -2180.
        availableBalloon.DespawnThreshold = -nextX - availableBalloon.TextLabel.width;

        return availableBalloon;
    }

    #endregion
}
