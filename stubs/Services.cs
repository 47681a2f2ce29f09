// Stand-ins for the outside services: Unity Ads (a rewarded ad shows and reports finished after a
// frame), the app store (every purchase answers failed: unpaid), Facebook (never logged in),
// Firebase analytics (events recorded in memory and logged), Google Mobile Ads' argument types,
// and the Thinksquirrel utilities namespace.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>Runs actions on the next frame (for services that answer later).</summary>
	internal class ServiceStandIn : MonoBehaviour
	{
		static ServiceStandIn s_Runner;
		readonly List<Action> m_Pending = new List<Action>();

		internal static void NextFrame(Action a)
		{
			if (!s_Runner) s_Runner = new GameObject("[ServiceStandIn]").AddComponent<ServiceStandIn>();
			s_Runner.m_Pending.Add(a);
		}

		void Update()
		{
			var list = m_Pending.ToArray();
			m_Pending.Clear();
			foreach (var a in list) a();
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; Debug.Log("Ads stand-in: initialized"); }
		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Ads stand-in: showing " + placementId);
			ServiceStandIn.NextFrame(() =>
			{
				Debug.Log("Ads stand-in: " + placementId + " finished");
				if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
			});
		}
	}
}

namespace UnityEngine.Purchasing
{
	public static class StoreService
	{
		/// <summary>Every purchase answers failed: nothing is paid here.</summary>
		public static void Purchase(string productId, Action<bool, string> callback)
		{
			Debug.Log("Store stand-in: purchase " + productId);
			ServiceStandIn.NextFrame(() =>
			{
				Debug.Log("Store stand-in: " + productId + " failed (unpaid)");
				callback(false, "unpaid");
			});
		}
	}
}

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }
		public static void Init(Action onInit) { IsInitialized = true; if (onInit != null) onInit(); }
	}
}

namespace Firebase.Analytics
{
	public class Parameter
	{
		public string Name, Value;
		public Parameter(string name, string value) { Name = name; Value = value; }
	}

	public static class FirebaseAnalytics
	{
		public static readonly List<string> LoggedEvents = new List<string>();
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			string line = name;
			foreach (var p in parameters) line += " " + p.Name + "=" + p.Value;
			LoggedEvents.Add(line);
			Debug.Log("Analytics: " + line);
		}
	}
}

namespace GoogleMobileAds.Api
{
	public class AdRequest { }
	public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
	public class CustomNativeEventArgs : EventArgs { }
}

namespace Thinksquirrel.Utilities { }
