/*
 * Screen positions and sizes that an ad view can take.
 */
namespace AudienceNetwork
{
  public enum AdPosition
  {
    CUSTOM,
    TOP,
    BOTTOM,
  }

  public enum AdSize
  {
    BANNER_HEIGHT_50,
    BANNER_HEIGHT_90,
    RECTANGLE_HEIGHT_250,
  }
}
