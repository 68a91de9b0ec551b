// Stand-in for the game's advertisement service: no ad ever loads.
public class AdvertisementController
{
    static AdvertisementController mainController;

    public static AdvertisementController MainController
    {
        get { return mainController ?? (mainController = new AdvertisementController()); }
    }

    public bool IsAdLoaded(AdGameZoneSet gameZone, AdZoneSet zone)
    {
        return false;
    }

    /// <summary>The request is written to the log; no ad comes.</summary>
    public void LoadAd(AdGameZoneSet gameZone, AdZoneSet zone)
    {
        UnityEngine.Debug.Log("Ads: " + gameZone + " " + zone + " requested, none loaded");
    }

    public void ShowAd(AdGameZoneSet gameZone, AdZoneSet zone)
    {
    }
}
