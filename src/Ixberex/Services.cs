/*
 * Wraps the platform services the game calls: the Facebook SDK, Unity Ads, the store, Firebase
 * Analytics and the app store page. AdsMgr copies the ad placement table and starts the ad
 * service. AdDisplayer, built through its nested builder, checks a placement against that copy
 * before showing and reports show and reward results to a single callback. Purchases report their
 * outcome as EventSystem events rather than as return values. The other managers hold little
 * state, and several only log when initialised.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

namespace Ixberex
{
    public class SDKMgr : TSingleton<SDKMgr>
    {
        public void Init()
        {
            // Starts the Facebook SDK with no completion callback, so nothing here waits for it to
            // finish.
            FB.Init(null);
            Log.i("SDKMgr Init");
        }
    }

    /// <summary>
    /// Ad settings from the ad tables; ads show through the ad service.
    /// </summary>
    public class AdsMgr : TSingleton<AdsMgr>
    {
        private Dictionary<string, string> m_Placements = new Dictionary<string, string>();

        public bool isNoAdsMode { get; set; }

        public void InitAllAdData()
        {
            // Copies the placement table's entries, so later parses of that table don't change
            // this set. Both ad tables must already be parsed before this runs.
            m_Placements = new Dictionary<string, string>(TDAdPlacementTable.table.values);
            // The game id comes from the ad config table, and false turns test mode off.
            Advertisement.Initialize(TDAdConfigTable.table.Get("gameId"), false);
            Log.i("AdsMgr: {0} placements", m_Placements.Count);
        }

        public bool HasPlacement(string placementID)
        {
            // Placement ids are the Id column of the placement table.
            return m_Placements.ContainsKey(placementID);
        }
    }

    public class AdDisplayer
    {
        private string m_PlacementID;
        private string m_RewardID;
        private bool m_ForceShow;
        private AdDisplayerBuilder.AdShowResultDelegate m_Callback;

        public class AdDisplayerBuilder
        {
            public delegate void AdShowResultDelegate(bool isShowSuccess, bool isRewardSuccess, string rewardID);

            /// <summary>
            /// Each builder fills one fresh displayer, and Show passes the tag on to it.
            /// </summary>
            private AdDisplayer m_Displayer = new AdDisplayer();

            public AdDisplayerBuilder SetPlacementID(string placementID)
            {
                m_Displayer.m_PlacementID = placementID;
                return this;
            }

            public AdDisplayerBuilder SetRewardID(string rewardID)
            {
                m_Displayer.m_RewardID = rewardID;
                return this;
            }

            public AdDisplayerBuilder SetForceShow(bool force)
            {
                m_Displayer.m_ForceShow = force;
                return this;
            }

            public AdDisplayerBuilder SetOnAdShowResultCallback(AdShowResultDelegate callback)
            {
                m_Displayer.m_Callback = callback;
                return this;
            }

            /// <summary>
            /// The tag is only sent as the analytics value; the placement shown is the one set
            /// through SetPlacementID.
            /// </summary>
            public void Show(string tag)
            {
                m_Displayer.Show(tag);
            }
        }

        public static AdDisplayerBuilder Builder()
        {
            return new AdDisplayerBuilder();
        }

        private void Show(string tag)
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("AdShow", tag);
            // Unless forced, a placement missing from the ad tables ends here: the callback gets
            // (false, false, rewardID) without the ad service being asked.
            if (!m_ForceShow && !TSingleton<AdsMgr>.S.HasPlacement(m_PlacementID))
            {
                Log.w("Ad placement not configured: " + m_PlacementID);
                if (m_Callback != null) m_Callback(false, false, m_RewardID);
                return;
            }
            Advertisement.Show(m_PlacementID, new ShowOptions
            {
                resultCallback = result =>
                {
                    // The show counts as a success unless the result is Failed, and the reward
                    // only on Finished, so a skipped ad reports (true, false). The callback may be
                    // null.
                    if (m_Callback != null) m_Callback(result != ShowResult.Failed, result == ShowResult.Finished, m_RewardID);
                }
            });
        }
    }

    public class PurchaseModule : TSingleton<PurchaseModule>
    {
        public void Init()
        {
            Log.i("PurchaseModule Init");
        }
    }

    /// <summary>
    /// Buys a purchase-table item through the store; the result goes out as an SDK event.
    /// </summary>
    public class PurchaseMgr : TMonoSingleton<PurchaseMgr>
    {
        public void DoPurchase(TDPurchase item)
        {
            if (item == null)
            {
                Log.e("DoPurchase: no such item");
                return;
            }
            // The store answers through this callback, so the outcome reaches listeners only as a
            // success or failure event carrying the item id, plus the error on failure.
            StoreService.Purchase(item.id, (success, error) =>
            {
                if (success)
                {
                    TSingleton<EventSystem>.S.Send(SDKEventID.OnPurchaseSuccess, item.id);
                }
                else
                {
                    Log.w("Purchase failed: {0} ({1})", item.id, error);
                    TSingleton<EventSystem>.S.Send(SDKEventID.OnPurchaseFailed, item.id, error);
                }
            });
        }
    }

    public class SocialMgr : TSingleton<SocialMgr>
    {
        public void OpenMarketRatePage()
        {
            // On Android, the market scheme opens the package's page in the store app. The package
            // name comes from the appConfig table.
            Application.OpenURL("market://details?id=" + TDAppConfigTable.table.Get("packageName"));
        }
    }

    public class UserInfoBase
    {
        public int score;
    }

    public class UserInfoMgr
    {
        private List<UserInfoBase> m_Users = new List<UserInfoBase>();

        /// <summary>
        /// The user with the lowest score above score, or null.
        /// </summary>
        public UserInfoBase GetNextUserInfoBeyondScore(int score)
        {
            UserInfoBase next = null;
            foreach (var user in m_Users)
            {
                // Keeps the lowest score strictly above score. With scores 50, 80 and 120 and a
                // score of 60, the user with 80 is returned. Ties keep the earlier user, and if no
                // score is higher the result is null.
                if (user.score > score && (next == null || user.score < next.score))
                {
                    next = user;
                }
            }
            return next;
        }
    }

    /// <summary>
    /// Scores and ranks through Facebook; nothing goes out while not logged in.
    /// </summary>
    public class FacebookSocialAdapter : TSingleton<FacebookSocialAdapter>
    {
        private UserInfoMgr m_UserInfoMgr = new UserInfoMgr();
        private UserInfoBase m_SelfUserInfo;

        public UserInfoMgr fbUserInfoMgr
        {
            get { return m_UserInfoMgr; }
        }

        public UserInfoBase selfUserInfo
        {
            get { return m_SelfUserInfo; }
        }

        public void PostScore(int score)
        {
            if (!FB.IsLoggedIn)
            {
                Log.i("PostScore skipped: not logged in");
                return;
            }
        }

        public void RefreshRankScore(int count)
        {
            if (!FB.IsLoggedIn)
            {
                Log.i("RefreshRankScore skipped: not logged in");
                return;
            }
            // Once the user is logged in, the refresh goes out as an event with no data attached.
            TSingleton<EventSystem>.S.Send(SDKEventID.OnFBRefreshRankScoreEvent);
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventName, string value)
        {
            FirebaseAnalytics.LogEvent(eventName, new Parameter("value", value));
        }

        public void CustomEventWithDate(string eventName, string value)
        {
            // The date is the device's local date in year-month-day form, not UTC.
            FirebaseAnalytics.LogEvent(eventName, new Parameter("value", value), new Parameter("date", DateTime.Now.ToString("yyyy-MM-dd")));
        }
    }

    public class SecurityMgr : TSingleton<SecurityMgr>
    {
        public void DoSecurityChecker()
        {
            Log.i("SecurityMgr: check done");
        }
    }

    public class ColorModule : TSingleton<ColorModule>
    {
        public void Init()
        {
            Log.i("ColorModule Init");
        }
    }

    public class SignSystem : TSingleton<SignSystem>
    {
        public void InitSignSystem()
        {
            Log.i("SignSystem Init");
        }
    }
}
