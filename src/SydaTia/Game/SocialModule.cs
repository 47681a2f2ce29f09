/*
 * Thin layer over the Facebook social adapter. On init it subscribes to login and rank-score
 * events and requests a rank refresh; it also forwards score posts and user-info lookups to the
 * adapter.
 */
using Ixberex;
namespace SydaTia.Game
{
	public class SocialModule : TSingleton<SocialModule>
	{
		public void InitSocialModule()
		{
			   TSingleton<EventSystem>.S.Register(SDKEventID.OnFBLoginEvent, OnFBLoginEvent);
			   TSingleton<EventSystem>.S.Register(SDKEventID.OnFBRefreshRankScoreEvent, OnFBRefreshScoreEvent);
			   RefreshRankInfo();
		}

		public void SyncScore2Social(int score)
		{
			TSingleton<FacebookSocialAdapter>.S.PostScore(score);
		}

		public UserInfoBase GetNextUserInfoBeyondScore(int score)
		{
			return TSingleton<FacebookSocialAdapter>.S.fbUserInfoMgr.GetNextUserInfoBeyondScore(score);
		}

		public UserInfoBase GetSelfUserInfo()
		{
			return TSingleton<FacebookSocialAdapter>.S.selfUserInfo;
		}

		/// <summary>
		/// A login sends the same rank request again that init sends.
		/// </summary>
		protected void OnFBLoginEvent(int key, params object[] args)
		{
			RefreshRankInfo();
		}

		protected void OnFBRefreshScoreEvent(int key, params object[] args)
		{
		}

		protected void RefreshRankInfo()
		{
			TSingleton<FacebookSocialAdapter>.S.RefreshRankScore(30);
		}
	}
}
