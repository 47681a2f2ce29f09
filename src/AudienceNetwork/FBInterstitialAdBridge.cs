/*
 * Callback delegates for interstitial ad events. The internal variants take an int uniqueId ahead
 * of the public arguments.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
  internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
  public delegate void FBInterstitialAdBridgeCallback();

  internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
  public delegate void FBInterstitialAdBridgeErrorCallback(string error);
}
