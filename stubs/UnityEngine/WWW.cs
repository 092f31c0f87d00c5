// Stand-in for Unity's UnityEngine.WWW and Caching: called members only. A WWW downloads its URL with
// .NET's HttpClient, started when it is made; it is done on a later frame, once the answer is in.
// Nothing is cached: LoadFromCacheOrDownload downloads every time.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		readonly int m_StartFrame;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task<Tuple<byte[], string>> m_Download;
		AssetBundle m_AssetBundle;
		bool m_AssetBundleRead;

		public WWW(string url)
		{
			m_Url = url;
			m_StartFrame = Time.frameCount;
			m_Download = Download(url, m_Cancel.Token);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		/// <summary>The body and null, or what there is of the body and the error's message.</summary>
		static async Task<Tuple<byte[], string>> Download(string url, CancellationToken token)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(url, token).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						return Tuple.Create(body, (int)response.StatusCode + " " + response.ReasonPhrase);
					return Tuple.Create(body, (string)null);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create(new byte[0], e.Message);
			}
		}

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_Download.IsCompleted && Time.frameCount > m_StartFrame; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Null while downloading or on success.</summary>
		public string error { get { return isDone ? m_Download.Result.Item2 : null; } }

		public byte[] bytes { get { return isDone ? m_Download.Result.Item1 : new byte[0]; } }

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		/// <summary>The bundle in the downloaded bytes (see AssetBundle); null while downloading, on error, or when they hold none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_AssetBundleRead && isDone && error == null)
				{
					m_AssetBundleRead = true;
					m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
					if (m_AssetBundle != null)
						m_AssetBundle.name = Path.GetFileName(new Uri(m_Url).AbsolutePath);
				}
				return m_AssetBundle;
			}
		}

		/// <summary>Stops the download if it is still running.</summary>
		public void Dispose()
		{
			m_Cancel.Cancel();
		}
	}
}
