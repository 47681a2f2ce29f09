/// <summary>
/// Banner positions with explicit values, TOP = 1 and BOTTOM = 2, so no member has the value 0.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
