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
}
