// Stand-in for the Unity engine's WWW: runs in the background; file:// reads the file, http(s) is fetched (a few seconds at most).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;

		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone => done;

		public WWW(string url)
		{
			if (!url.Contains("://")) url = "http://" + url;
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						var r = await http.GetAsync(url);
						bytes = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
					text = System.Text.Encoding.UTF8.GetString(bytes);
				}
				catch (Exception e)
				{
					error = e.Message;
				}
				done = true;
			});
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}
}
