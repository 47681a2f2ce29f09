/*
 * Callback delegates for rewarded video ad events. The internal variants take an int uniqueId
 * before the public arguments.
 */
using UnityEngine;
using AOT;

namespace AudienceNetwork
{
  internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
  public delegate void FBRewardedVideoAdBridgeCallback();

  internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);
  public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);
}
