/// <summary>
/// Three location-awareness levels; TRUNCATED is first, so it is the default value 0.
/// </summary>
public enum MoPubLocationAwareness
{
    TRUNCATED,
    DISABLED,
    NORMAL,
}
