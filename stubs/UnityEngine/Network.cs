// Stand-in for the Unity engine (not Unity's code): WWW, WWWForm, UnityWebRequest with its handlers, and
// SceneManager. Requests are real HTTP through HttpClient, run in the background; the code polls isDone/progress.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One HTTP exchange run in the background.
	internal sealed class HttpJob
	{
		static readonly HttpClient s_Client = new HttpClient();
		volatile bool m_Done;
		volatile float m_Progress;
		public byte[] Bytes = new byte[0];
		public string Error;
		public bool Done { get { return m_Done; } }
		public float Progress { get { return m_Progress; } }

		public HttpJob(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			Task.Run(() => Run(url, method, body, headers));
		}

		async Task Run(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url))
				{
					string contentType = null;
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (body != null)
					{
						req.Content = new ByteArrayContent(body);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
					{
						long? len = resp.Content.Headers.ContentLength;
						MemoryStream ms = new MemoryStream();
						using (Stream s = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
						{
							byte[] buf = new byte[16384];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length).ConfigureAwait(false)) > 0)
							{
								ms.Write(buf, 0, n);
								if (len > 0) m_Progress = Math.Min(0.99f, (float)ms.Length / len.Value);
							}
						}
						Bytes = ms.ToArray();
						if (!resp.IsSuccessStatusCode) Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_Progress = 1f;
			m_Done = true;
		}
	}

	// Fields sent url-encoded.
	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		internal byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob m_Job;
		Texture2D m_Texture;
		AssetBundle m_Bundle;
		public readonly string url;

		public WWW(string url) { this.url = url; m_Job = new HttpJob(url, "GET", null, null); }
		public WWW(string url, WWWForm form) { this.url = url; m_Job = new HttpJob(url, "POST", form.data, null); }
		public WWW(string url, byte[] postData) { this.url = url; m_Job = new HttpJob(url, postData != null ? "POST" : "GET", postData, null); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { this.url = url; m_Job = new HttpJob(url, postData != null ? "POST" : "GET", postData, headers); }

		/// <summary>
		/// The version and crc arguments are ignored; this always downloads anew and caches
		/// nothing, unlike Unity, which reuses a cached bundle of the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		/// <summary>
		/// The encoding argument is ignored.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return Uri.EscapeDataString(s); }

		public override bool keepWaiting { get { return !m_Job.Done; } }
		public bool isDone { get { return m_Job.Done; } }
		public float progress { get { return m_Job.Progress; } }
		// null on success; "404 Not Found" for an HTTP error status, the failure's message otherwise.
		public string error { get { return m_Job.Done ? m_Job.Error : null; } }
		public byte[] bytes { get { return m_Job.Done ? m_Job.Bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (m_Job.Done && m_Job.Error == null) t.LoadImage(m_Job.Bytes);
				return t;
			}
		}
		public Texture2D textureNonReadable { get { return m_Texture ?? (m_Texture = texture); } }
		// No bundles are built: a downloaded bundle holds nothing.
		public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = m_Job.Done && m_Job.Error == null ? new AssetBundle { name = url } : null); } }
		/// <summary>
		/// Does nothing; in Unity, disposing a WWW aborts a download still running.
		/// </summary>
		public void Dispose() { }
	}

	namespace Networking
	{
		public class UploadHandler
		{
			internal byte[] m_Data;
		}

		public sealed class UploadHandlerRaw : UploadHandler
		{
			public UploadHandlerRaw(byte[] data) { m_Data = data; }
		}

		public class DownloadHandler
		{
			internal byte[] m_Data;
			public string text { get { return m_Data != null ? Encoding.UTF8.GetString(m_Data) : ""; } }
		}

		public sealed class DownloadHandlerBuffer : DownloadHandler { }

		public class UnityWebRequest
		{
			public const string kHttpVerbPOST = "POST";

			readonly string m_Url, m_Method;
			readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

			public UnityWebRequest(string url, string method) { m_Url = url; m_Method = method; }

			public UploadHandler uploadHandler { get; set; }
			public DownloadHandler downloadHandler { get; set; }
			public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

			// Done when the answer is in; the download handler then holds its body.
			public AsyncOperation Send()
			{
				HttpJob job = new HttpJob(m_Url, m_Method, uploadHandler != null ? uploadHandler.m_Data : null, m_Headers);
				return new AsyncOperation
				{
					m_IsDone = () =>
					{
						if (!job.Done) return false;
						if (downloadHandler != null) downloadHandler.m_Data = job.Bytes;
						return true;
					}
				};
			}
		}
	}

	namespace SceneManagement
	{
		public struct Scene
		{
			readonly string m_Name;
			internal Scene(string name) { m_Name = name; }
			public string name { get { return m_Name; } }
			public bool isLoaded { get { return m_Name != null; } }
		}

		// LoadScene takes effect at the start of the next Engine.Tick, as in Unity the load completes
		// in the next frame: roots not kept by DontDestroyOnLoad are destroyed, then the builder that the
		// host registered with Engine.RegisterScene runs.
		public static class SceneManager
		{
			internal static Scene s_Active = new Scene("");
			public static Scene GetActiveScene() { return s_Active; }
			public static void LoadScene(string sceneName) { Engine.s_PendingScene = sceneName; }
		}
	}
}
