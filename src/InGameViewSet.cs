public enum InGameViewSet
{
    Full
}
