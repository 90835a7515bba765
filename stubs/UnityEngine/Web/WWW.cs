// Stands in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient, started when the WWW is made; yieldable.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		readonly DateTime deadline = DateTime.UtcNow.AddSeconds(30);
		readonly int frame = Time.frameCount;
		volatile bool done;
		byte[] result = new byte[0];
		string failure;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null)
			{
				request.Content = new ByteArrayContent(form.data);
				foreach (KeyValuePair<string, string> h in form.headers) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			task = Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage response = await client.SendAsync(request);
					result = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
				done = true;
			});
		}

		public string url { get; }
		// As in Unity, never done in the frame that made it. Game time runs faster than real time, so a later poll waits
		// for the answer (up to 30 s of real time from the start).
		public bool isDone
		{
			get
			{
				if (Time.frameCount == frame) return false;
				if (!done) { TimeSpan left = deadline - DateTime.UtcNow; if (left > TimeSpan.Zero) task.Wait(left); }
				return done;
			}
		}
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone ? result : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public override bool keepWaiting => !isDone;
		public void Dispose() { }
	}
}
