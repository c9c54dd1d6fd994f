// Stands in for Unity's WWW: a real HTTP GET or POST made in the background with HttpClient.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Only url, isDone, error, bytes and text exist here; Unity's WWW also has texture, progress
	/// and responseHeaders.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] body;
		string failure;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (DictionaryEntry h in headers)
						{
							string k = h.Key.ToString(), v = Convert.ToString(h.Value);
							if (k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
							if (k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Content?.Headers.TryAddWithoutValidation(k, v);
							else req.Headers.TryAddWithoutValidation(k, v);
						}
					using (HttpResponseMessage res = await client.SendAsync(req, cancel.Token))
					{
						body = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			});
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? body : null; } }
		public string text { get { return isDone && body != null ? Encoding.UTF8.GetString(body) : ""; } }

		public void Dispose() { cancel.Cancel(); }
	}
}
