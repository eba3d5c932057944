// Part of the stand-in for the Unity engine, which is not here: WWW, a real HTTP GET through
// HttpClient (which honours http_proxy), and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Starts the request when made. A coroutine that yields it goes on once it is done (the
	/// player loop waits for it, at most the 10 s timeout). error is set, when done, if the
	/// request failed or the status was not a success.
	/// </summary>
	public sealed class WWW
	{
		private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		private readonly Task m_request;
		private byte[] m_bytes;
		private string m_error;

		public WWW(string url)
		{
			m_request = _Get(url);
		}

		public bool isDone { get { return m_request.IsCompleted; } }
		public string error { get { return isDone ? m_error : null; } }

		/// <summary>
		/// A new texture holding the downloaded image.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Texture2D image = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				image.LoadImage(m_bytes);
				return image;
			}
		}

		/// <summary>
		/// Stops a request still running.
		/// </summary>
		public void Dispose()
		{
			m_cancel.Cancel();
		}

		internal void _Wait()
		{
			m_request.Wait();
		}

		private async Task _Get(string url)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.GetAsync(url, m_cancel.Token))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}
	}

	/// <summary>
	/// Form fields for a POST; keeps the files added to it for the service that receives them.
	/// </summary>
	public sealed class WWWForm
	{
		internal readonly List<(string field, string fileName, byte[] data)> m_files = new List<(string field, string fileName, byte[] data)>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			m_files.Add((fieldName, fileName, contents));
		}
	}
}
