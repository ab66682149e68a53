// Stand-in for UnityEngine.WWW: real HTTP (GET, or POST with a body, with headers) to this machine only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Only hosts localhost, 127.x.x.x and ::1 are reached; any other host fails at once with error
	/// "Cannot resolve destination host", as a phone without a connection would. The request starts
	/// on construction and runs on a worker thread; the first time the game looks at isDone, text,
	/// bytes or error (or yields the WWW), the frame loop waits for the reply once, at most Timeout
	/// seconds, so a run takes the same frames every time. isDone is true only once the reply is
	/// there: a request still unanswered then stays unfinished (isDone false, text and bytes empty,
	/// error null) without blocking again, so the game's own timeouts run.
	/// error is null on a 2xx answer, else "&lt;code&gt; &lt;reason&gt;" (text still holds the body) or
	/// "Cannot connect to destination host".
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		public static float Timeout = 10f;
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Task<Reply> request;
		Reply reply;
		bool waited;
		static readonly Reply unfinished = new Reply();

		sealed class Reply
		{
			public byte[] bytes = new byte[0];
			public string error;
		}

		public WWW(string url) : this(url, null, null) { }

		/// <summary>With postData this POSTs it, else GETs; Content-Type among headers goes on the body.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				reply = new Reply { error = "Invalid URL" };
			else if (!IsThisMachine(uri))
				reply = new Reply { error = "Cannot resolve destination host" };
			else
				request = Send(uri, postData, headers);
		}

		public string url { get; }

		public bool isDone { get { return Wait() != unfinished; } }
		public byte[] bytes { get { return Wait().bytes; } }
		public string text { get { return Encoding.UTF8.GetString(Wait().bytes); } }
		public string error { get { return Wait().error; } }

		public override bool keepWaiting { get { return !isDone; } }

		static bool IsThisMachine(Uri uri)
		{
			string host = uri.Host.Trim('[', ']');
			if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
			return IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
		}

		Reply Wait()
		{
			if (reply != null) return reply;
			if (!waited)
			{
				waited = true;
				request.Wait(TimeSpan.FromSeconds(Timeout));
			}
			if (request.IsCompleted) reply = request.Result;
			return reply ?? unfinished;
		}

		static async Task<Reply> Send(Uri uri, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using var message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) message.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (var header in headers)
					{
						if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
						if (message.Content != null)
						{
							message.Content.Headers.Remove(header.Key);
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				using var response = await client.SendAsync(message).ConfigureAwait(false);
				var reply = new Reply { bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false) };
				if (!response.IsSuccessStatusCode)
					reply.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				return reply;
			}
			catch (Exception)
			{
				return new Reply { error = "Cannot connect to destination host" };
			}
		}
	}
}
