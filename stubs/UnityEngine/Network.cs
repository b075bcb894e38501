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
		public long Code;
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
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
						Code = (long)resp.StatusCode;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) Headers[h.Key] = string.Join(",", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) Headers[h.Key] = string.Join(",", h.Value);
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

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, fieldName + ".dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"); }
		void Add(string name, byte[] data, string file, string type) { m_Fields.Add(new KeyValuePair<string, byte[]>(name, data)); m_FileNames.Add(file); m_Types.Add(type); }

		bool Multipart { get { return m_FileNames.Exists(f => f != null); } }
		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}
		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!Multipart)
				{
					for (int i = 0; i < m_Fields.Count; i++)
					{
						string s = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Fields[i].Key) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Fields[i].Value));
						byte[] b = Encoding.UTF8.GetBytes(s);
						ms.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < m_Fields.Count; i++)
				{
					string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Fields[i].Key + "\""
						+ (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"\r\nContent-Type: " + m_Types[i] : "") + "\r\n\r\n";
					byte[] h = Encoding.UTF8.GetBytes(head);
					ms.Write(h, 0, h.Length);
					ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob m_Job;
		Texture2D m_Texture;
		AssetBundle m_Bundle;
		public readonly string url;

		public WWW(string url) { this.url = url; m_Job = new HttpJob(url, "GET", null, null); }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_Job = new HttpJob(url, "POST", form.data, form.headers);
		}
		public WWW(string url, byte[] postData) { this.url = url; m_Job = new HttpJob(url, postData != null ? "POST" : "GET", postData, null); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { this.url = url; m_Job = new HttpJob(url, postData != null ? "POST" : "GET", postData, headers); }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string EscapeURL(string s, Encoding e) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

		public override bool keepWaiting { get { return !m_Job.Done; } }
		public bool isDone { get { return m_Job.Done; } }
		public float progress { get { return m_Job.Progress; } }
		public float uploadProgress { get { return m_Job.Done ? 1f : 0f; } }
		public string error { get { return m_Job.Done ? m_Job.Error : null; } }
		public byte[] bytes { get { return m_Job.Done ? m_Job.Bytes : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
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
		public Dictionary<string, string> responseHeaders { get { return m_Job.Done ? new Dictionary<string, string>(m_Job.Headers) : new Dictionary<string, string>(); } }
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
		public void LoadImageIntoTexture(Texture2D tex) { if (m_Job.Done) tex.LoadImage(m_Job.Bytes); }
		// No bundles are built: a downloaded bundle holds nothing.
		public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = m_Job.Done && m_Job.Error == null ? new AssetBundle { name = url } : null); } }
		public void Dispose() { }
	}

	namespace Networking
	{
		public class UploadHandler : IDisposable
		{
			internal byte[] m_Data;
			public byte[] data { get { return m_Data; } }
			public string contentType { get; set; }
			public void Dispose() { }
		}

		public sealed class UploadHandlerRaw : UploadHandler
		{
			public UploadHandlerRaw(byte[] data) { m_Data = data; }
		}

		public class DownloadHandler : IDisposable
		{
			internal byte[] m_Data;
			internal bool m_Done;
			public byte[] data { get { return m_Data; } }
			public string text { get { return m_Data != null ? Encoding.UTF8.GetString(m_Data) : ""; } }
			public bool isDone { get { return m_Done; } }
			public void Dispose() { }
		}

		public sealed class DownloadHandlerBuffer : DownloadHandler { }

		public class UnityWebRequestAsyncOperation : AsyncOperation
		{
			public UnityWebRequest webRequest { get; internal set; }
		}

		public class UnityWebRequest : IDisposable
		{
			public const string kHttpVerbGET = "GET";
			public const string kHttpVerbHEAD = "HEAD";
			public const string kHttpVerbPOST = "POST";
			public const string kHttpVerbPUT = "PUT";
			public const string kHttpVerbCREATE = "CREATE";
			public const string kHttpVerbDELETE = "DELETE";

			readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
			HttpJob m_Job;

			public UnityWebRequest() { method = kHttpVerbGET; }
			public UnityWebRequest(string url) : this() { this.url = url; }
			public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
			public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
			{
				this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
			}

			public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
			public static UnityWebRequest Post(string uri, WWWForm formData)
			{
				UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
				foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
				return r;
			}

			public string url { get; set; }
			public string method { get; set; }
			public int timeout { get; set; }
			public UploadHandler uploadHandler { get; set; }
			public DownloadHandler downloadHandler { get; set; }
			public bool isDone { get { return m_Job != null && m_Job.Done && Finish(); } }
			public string error { get { return isDone ? m_Job.Error : null; } }
			public bool isNetworkError { get { return isDone && m_Job.Error != null && m_Job.Code == 0; } }
			public bool isHttpError { get { return isDone && m_Job.Code >= 400; } }
			public long responseCode { get { return isDone ? m_Job.Code : -1; } }
			public float downloadProgress { get { return m_Job != null ? m_Job.Progress : -1f; } }
			public float uploadProgress { get { return m_Job != null ? (m_Job.Done ? 1f : 0f) : -1f; } }
			public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
			public string GetRequestHeader(string name) { string v; return m_Headers.TryGetValue(name, out v) ? v : null; }
			public string GetResponseHeader(string name) { string v; return isDone && m_Job.Headers.TryGetValue(name, out v) ? v : null; }

			bool Finish()
			{
				if (downloadHandler != null && !downloadHandler.m_Done) { downloadHandler.m_Data = m_Job.Bytes; downloadHandler.m_Done = true; }
				return true;
			}

			public UnityWebRequestAsyncOperation SendWebRequest()
			{
				byte[] body = uploadHandler != null ? uploadHandler.data : null;
				if (uploadHandler != null && uploadHandler.contentType != null && !m_Headers.ContainsKey("Content-Type")) m_Headers["Content-Type"] = uploadHandler.contentType;
				m_Job = new HttpJob(url, method, body, m_Headers);
				UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
				op.m_IsDone = () => isDone;
				op.m_Progress = () => downloadProgress;
				return op;
			}
			public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
			public void Abort() { }
			public void Dispose() { }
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
			public bool IsValid() { return m_Name != null; }
			public int buildIndex { get { return -1; } }
		}

		public enum LoadSceneMode { Single = 0, Additive = 1 }

		// LoadScene takes effect at the start of the next Engine.Tick, as in Unity the load completes
		// in the next frame: roots not kept by DontDestroyOnLoad are destroyed, then the builder that the
		// host registered with Engine.RegisterScene runs.
		public static class SceneManager
		{
			internal static Scene s_Active = new Scene("");
			public static Scene GetActiveScene() { return s_Active; }
			public static int sceneCount { get { return 1; } }
			public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
			public static void LoadScene(string sceneName, LoadSceneMode mode)
			{
				Engine.s_PendingScene = sceneName;
			}
			public static AsyncOperation LoadSceneAsync(string sceneName)
			{
				LoadScene(sceneName);
				return new AsyncOperation { m_IsDone = () => Engine.s_PendingScene == null };
			}
		}
	}
}
