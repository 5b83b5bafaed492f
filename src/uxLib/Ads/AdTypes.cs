namespace uxLib.Ads
{
    /// <summary>
    /// Ad placements the mediator keeps a cycle of ad networks for.
    /// </summary>
    public enum AdTypes
    {
        Banner
    }
}
