/*
 * Callback delegates for ad view events. The internal ones also carry an int uniqueId.
 */
namespace AudienceNetwork
{
  internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
  public delegate void FBAdViewBridgeCallback();

  internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
  public delegate void FBAdViewBridgeErrorCallback(string error);
}
