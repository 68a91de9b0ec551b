// Stand-in for the phone's reachability check: the network is reachable unless a test or the
// start says otherwise.
public static class ConnectionUtilities
{
    public static bool InternetReachable = true;

    public static bool IsInternetReachable()
    {
        return InternetReachable;
    }
}
