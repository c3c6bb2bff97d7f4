// Stand-in for the Unity engine: WWW (an HTTP GET/POST made in the background while frames go on, or a read of a
// file:// path; "jar:file://...!/assets/NAME", the game's packaged files, reads NAME in FrameLoop.ResourcesPath; the
// sign-in service's pictures come from its stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });
		internal static int s_InFlight;
		internal static readonly SemaphoreSlim s_Finished = new SemaphoreSlim(0);

		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		AssetBundle m_Bundle;
		Texture2D m_Texture;

		public string url { get; private set; }
		public bool isDone => m_Done;
		/// <summary>
		/// Only 0 or 1 in this stub, where Unity also reports the fraction downloaded so far.
		/// </summary>
		public float progress => m_Done ? 1f : 0f;
		public string error => m_Done ? m_Error : null;
		public byte[] bytes => m_Bytes;
		public int bytesDownloaded => m_Bytes.Length;
		public string text => m_Done ? Resources.DecodeText(m_Bytes) : "";
		public Dictionary<string, string> responseHeaders => m_Headers;
		public AssetBundle assetBundle => m_Bundle;
		/// <summary>
		/// A blank 8 by 8 texture whatever was downloaded, where Unity decodes the downloaded
		/// image.
		/// </summary>
		public Texture2D texture => m_Texture ??= new Texture2D(8, 8, TextureFormat.RGB24, false);
		/// <summary>
		/// Does nothing here, where Unity loads the downloaded image into the given texture.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			string file = LocalPath(url);
			if (file != null) { ReadFile(file); return; }
			if (SignInService.IsPicture(url)) { m_Done = true; return; }
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value?.ToString()) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key.ToString());
						req.Content.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value?.ToString());
					}
			Interlocked.Increment(ref s_InFlight);
			Task.Run(() => Send(req));
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await s_Client.SendAsync(req))
				{
					byte[] body = await res.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					m_Headers = headers;
					m_Bytes = body;
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
			m_Done = true;
			Interlocked.Decrement(ref s_InFlight);
			s_Finished.Release();
		}

		static string LocalPath(string url)
		{
			const string jar = "!/assets/";
			if (url.StartsWith("jar:file://") && url.Contains(jar))
				return Path.Combine(FrameLoop.ResourcesPath, url.Substring(url.IndexOf(jar) + jar.Length));
			if (url.StartsWith("file://")) return Uri.UnescapeDataString(url.Substring(7));
			return null;
		}
		void ReadFile(string file)
		{
			if (File.Exists(file)) m_Bytes = File.ReadAllBytes(file);
			else if (file.EndsWith(".assetbundle") && (m_Bundle = AssetBundle.FromFolder(file.Substring(0, file.Length - 12))) != null) { }
			else m_Error = "Couldn't open file " + file;
			m_Done = true;
		}

		/// <summary>
		/// Does nothing here, where Unity ends a running download and frees what it holds.
		/// </summary>
		public void Dispose() { }
	}
}
