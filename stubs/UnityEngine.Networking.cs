// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient, every request
// sent to the host and port of the setting GAME_WEB_HOST (default 127.0.0.1:8080), keeping path
// and query. A refused connection is an error result.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal Task m_Task;
		// The frame that waits for the answer holds until it comes (at most the timeout), so a run
		// does not depend on how fast frames pass on the wall clock.
		public override bool isDone { get { m_Task.Wait(); return true; } }
	}

	public class UnityWebRequest
	{
		public string url;
		public int timeout;
		public long responseCode { get; private set; }
		public bool isDone { get; private set; }
		public bool isError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler = new DownloadHandler();

		public static UnityWebRequest Get(string url) { return new UnityWebRequest { url = url }; }

		public static string Redirect(string url)
		{
			string host = Environment.GetEnvironmentVariable("GAME_WEB_HOST");
			if (string.IsNullOrEmpty(host)) host = "127.0.0.1:8080";
			var u = new Uri(url);
			return "http://" + host + u.PathAndQuery;
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			return new UnityWebRequestAsyncOperation { m_Task = Task.Run(Run) };
		}

		async Task Run()
		{
			try
			{
				using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 30) })
				using (var resp = await client.GetAsync(Redirect(url)))
				{
					responseCode = (long)resp.StatusCode;
					downloadHandler.text = await resp.Content.ReadAsStringAsync();
				}
			}
			catch (Exception e)
			{
				isError = true;
				error = e.Message;
			}
			isDone = true;
		}
	}
}
