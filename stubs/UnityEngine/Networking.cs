// Stands in for the Unity engine: UnityEngine.Networking (UnityWebRequest and its handlers),
// WWW and WWWForm. Requests are real HTTP requests made with .NET's HttpClient (file:// URLs
// read the file); a coroutine yielding the request resumes when it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		internal bool m_Done;
		public bool isDone => m_Done;
		public byte[] data => GetData();
		public string text => GetText();
		public string error { get; internal set; }
		protected virtual byte[] GetData() => m_Data;
		protected virtual string GetText() => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
		internal virtual void Complete(byte[] bytes) { m_Data = bytes; m_Done = true; }
		public virtual void Dispose() { }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
	}
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		readonly bool m_Readable = true;
		Texture2D m_Texture;
		public DownloadHandlerTexture() { }
		public DownloadHandlerTexture(bool readable) { m_Readable = readable; }
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null && m_Data != null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(m_Data); }
				return m_Texture;
			}
		}
		public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
	}
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		AssetBundle m_Bundle;
		/// <summary>
		/// The url, version, hash and crc arguments are all ignored in this stub, so no CRC check
		/// or caching happens. Unity fails a bundle download whose CRC does not match a nonzero
		/// crc.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { }
		public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
		public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
		public AssetBundle assetBundle => m_Bundle ??= m_Data != null ? AssetBundle.LoadFromMemory(m_Data) : null;
		public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
	}
	public sealed class DownloadHandlerFile : DownloadHandler
	{
		readonly string m_Path;
		public DownloadHandlerFile(string path) { m_Path = path; }
		public bool removeFileOnAbort { get; set; }
		internal override void Complete(byte[] bytes)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_Path)));
			File.WriteAllBytes(m_Path, bytes);
			m_Done = true;
		}
		protected override byte[] GetData() => null;
	}
	public sealed class DownloadHandlerAudioClip : DownloadHandler
	{
		public DownloadHandlerAudioClip(string url, AudioType audioType) { }
		/// <summary>
		/// Always gives a new empty clip with zero samples and ignores the downloaded bytes in this
		/// stub, unlike Unity, which decodes the audio.
		/// </summary>
		public AudioClip audioClip => AudioClip.Create("clip", 0, 1, 44100, false);
		public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data => m_Data;
		public string contentType { get; set; }
		public float progress { get; internal set; }
		public virtual void Dispose() { }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public class CertificateHandler : IDisposable
	{
		protected virtual bool ValidateCertificate(byte[] certificateData) => false;
		public void Dispose() { }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

		/// <summary>
		/// This shared client keeps HttpClient's default 100-second timeout, so a request whose
		/// timeout is 0 still fails after that long; Unity treats 0 as no timeout. redirectLimit,
		/// chunkedTransfer, useHttpContinue and certificateHandler are stored but never read by the
		/// request in this stub, unlike Unity, which applies them.
		/// </summary>
		internal static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true });
		readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
		Dictionary<string, string> m_ResponseHeaders;
		UnityWebRequestAsyncOperation m_Op;
		System.Threading.CancellationTokenSource m_Cancel;
		volatile bool m_Done;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(Uri uri) { this.uri = uri; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(Uri uri, string method) { this.uri = uri; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }
		public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(uri.AbsoluteUri, method, downloadHandler, uploadHandler) { }

		public string url { get; set; }
		public Uri uri { get => new Uri(url); set => url = value.AbsoluteUri; }
		public string method { get; set; } = kHttpVerbGET;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public CertificateHandler certificateHandler { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public bool disposeCertificateHandlerOnDispose { get; set; } = true;
		public int timeout { get; set; }
		public int redirectLimit { get; set; } = 32;
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; } = true;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isDone => m_Done;
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;
		public bool isModifiable => m_Op == null;
		/// <summary>
		/// Only ever 0 or 1 in this stub, while Unity reports intermediate values during the
		/// transfer; uploadProgress behaves the same way.
		/// </summary>
		public float downloadProgress => m_Done ? 1 : 0;
		public float uploadProgress => m_Done ? 1 : 0;
		public ulong downloadedBytes { get; private set; }
		/// <summary>
		/// Gives the whole upload payload length even before the request is sent, unlike Unity,
		/// which counts the bytes actually sent.
		/// </summary>
		public ulong uploadedBytes => (ulong)(uploadHandler?.data?.Length ?? 0);

		public void SetRequestHeader(string name, string value) => m_RequestHeaders[name] = value;
		public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out var v) ? v : null;
		public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
		public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
			m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
			m_Cancel = new System.Threading.CancellationTokenSource();
			if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
			var headers = new Dictionary<string, string>(m_RequestHeaders);
			Task.Run(() => Run(headers));
			return m_Op;
		}
		public AsyncOperation Send() => SendWebRequest();

		async Task Run(Dictionary<string, string> headers)
		{
			try
			{
				var r = await Http.Fetch(url, method, uploadHandler?.data, uploadHandler?.contentType, headers, m_Cancel.Token).ConfigureAwait(false);
				responseCode = r.status;
				m_ResponseHeaders = r.headers;
				downloadedBytes = (ulong)(r.body?.Length ?? 0);
				if (downloadHandler != null) downloadHandler.Complete(r.body ?? Array.Empty<byte>());
				if (r.status >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + r.status + " " + r.reason; }
				else result = Result.Success;
			}
			catch (OperationCanceledException) { result = Result.ConnectionError; error = m_Aborted ? "Request aborted" : "Request timeout"; }
			catch (Exception e) { result = Result.ConnectionError; error = Http.Describe(e); }
			finally { m_Done = true; m_Op.SetDone(); }
		}
		bool m_Aborted;
		public void Abort() { m_Aborted = true; m_Cancel?.Cancel(); }
		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
			if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
			if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
		}

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);
		public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
		public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
		public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
		public static UnityWebRequest Post(string uri, string postData)
		{
			var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWWTranscoder.URLEncode(postData ?? ""))));
			r.uploadHandler.contentType = "application/x-www-form-urlencoded";
			return r;
		}
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData?.data ?? Array.Empty<byte>()));
			if (formData != null) foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			if (formData != null) r.uploadHandler.contentType = formData.headers["Content-Type"];
			return r;
		}
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			var f = new WWWForm();
			foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
			return Post(uri, f);
		}
		public static string EscapeURL(string s) => WWWTranscoder.URLEncode(s);
		public static string UnEscapeURL(string s) => WWWTranscoder.URLDecode(s);
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
		public static UnityWebRequest GetTexture(string uri, bool nonReadable) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
	}
	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);
		public static UnityWebRequest GetAssetBundle(string uri, uint crc) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null);
	}
	public static class UnityWebRequestMultimedia
	{
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
	}

	// The HTTP exchange shared by UnityWebRequest and WWW.
	internal static class Http
	{
		internal struct Response { public int status; public string reason; public Dictionary<string, string> headers; public byte[] body; }

		internal static async Task<Response> Fetch(string url, string method, byte[] body, string contentType, Dictionary<string, string> headers, System.Threading.CancellationToken ct)
		{
			var uri = new Uri(url);
			if (uri.IsFile)
			{
				if (!File.Exists(uri.LocalPath)) throw new FileNotFoundException("Cannot connect to destination host", uri.LocalPath);
				return new Response { status = 200, reason = "OK", headers = new Dictionary<string, string>(), body = await File.ReadAllBytesAsync(uri.LocalPath, ct).ConfigureAwait(false) };
			}
			using var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
			if (body != null)
			{
				msg.Content = new ByteArrayContent(body);
				if (contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			foreach (var h in headers)
			{
				if (msg.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					msg.Content.Headers.Remove(h.Key);
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			using var resp = await UnityWebRequest.s_Client.SendAsync(msg, ct).ConfigureAwait(false);
			var bytes = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
			var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var h in resp.Headers) hs[h.Key] = string.Join(", ", h.Value);
			foreach (var h in resp.Content.Headers) hs[h.Key] = string.Join(", ", h.Value);
			hs["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
			return new Response { status = (int)resp.StatusCode, reason = resp.ReasonPhrase, headers = hs, body = bytes };
		}

		internal static string Describe(Exception e)
		{
			for (var x = e; x != null; x = x.InnerException)
				if (x is System.Net.Sockets.SocketException) return "Cannot connect to destination host";
			return e is HttpRequestException || e is FileNotFoundException ? "Cannot connect to destination host" : e.Message;
		}
	}
}

namespace UnityEngine
{
	internal static class WWWTranscoder
	{
		internal static string URLEncode(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
		internal static string URLDecode(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace("+", " "));
	}

	public sealed class WWWForm
	{
		readonly List<(string name, byte[] data, string file, string mime)> m_Fields = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----" + Guid.NewGuid().ToString("N");
		bool m_Multipart;
		public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
		public void AddField(string fieldName, string value, Encoding e) => m_Fields.Add((fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"
		};
		public byte[] data
		{
			get
			{
				if (!m_Multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => WWWTranscoder.URLEncode(f.name) + "=" + WWWTranscoder.URLEncode(Encoding.UTF8.GetString(f.data)))));
				var ms = new MemoryStream();
				void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in m_Fields)
				{
					W("--" + m_Boundary + "\r\n");
					W("Content-Type: " + f.mime + "\r\n");
					W("Content-disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"" : "") + "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length);
					W("\r\n");
				}
				W("--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_Request;
		readonly int m_CacheVersion = -1;
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
			if (postData != null) m_Request.uploadHandler.contentType = headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded";
			if (headers != null) foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
			m_Request.SendWebRequest();
		}
		WWW(string url, int version)
		{
			this.url = url;
			m_CacheVersion = version;
			var cached = Caching.PathOf(url, version);
			m_Request = new UnityWebRequest(File.Exists(cached) ? new Uri(cached).AbsoluteUri : url, "GET", new DownloadHandlerBuffer(), null);
			m_Request.SendWebRequest();
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, version);
		/// <summary>
		/// The crc argument is ignored here, unlike Unity, which checks it against the downloaded
		/// bundle. The Hash128 overloads use the hash's hash code as the cache version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url, version);
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url, hash.GetHashCode());
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url, hash.GetHashCode());
		public static string EscapeURL(string s) => WWWTranscoder.URLEncode(s);
		public static string EscapeURL(string s, Encoding e) => WWWTranscoder.URLEncode(s);
		public static string UnEscapeURL(string s) => WWWTranscoder.URLDecode(s);
		public static string UnEscapeURL(string s, Encoding e) => WWWTranscoder.URLDecode(s);

		public string url { get; }
		public bool isDone => m_Request.isDone;
		public override bool keepWaiting => !m_Request.isDone;
		public float progress => m_Request.downloadProgress;
		public float uploadProgress => m_Request.uploadProgress;
		public int bytesDownloaded => (int)m_Request.downloadedBytes;
		public ThreadPriority threadPriority { get; set; }
		public string error
		{
			get
			{
				if (!m_Request.isDone) return null;
				return m_Request.result == UnityWebRequest.Result.ConnectionError ? m_Request.error : m_Request.responseCode >= 400 ? m_Request.error.Substring("HTTP/1.1 ".Length) : null;
			}
		}
		public Dictionary<string, string> responseHeaders => m_Request.GetResponseHeaders() ?? new Dictionary<string, string>();
		public byte[] bytes => m_Request.isDone ? m_Request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>();
		public string text => m_Request.isDone ? m_Request.downloadHandler.text ?? "" : "";
		public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); } return m_Texture; } }
		public Texture2D textureNonReadable => texture;
		/// <summary>
		/// Gives an empty clip named after the URL and ignores the downloaded data, unlike Unity,
		/// which decodes it; the threeD overload ignores its flag too.
		/// </summary>
		public AudioClip GetAudioClip() => AudioClip.Create(url, 0, 1, 44100, false);
		public AudioClip GetAudioClip(bool threeD) => GetAudioClip();
		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle != null || !isDone || error != null) return m_Bundle;
				var data = bytes;
				if (m_CacheVersion >= 0)
				{
					var cached = Caching.PathOf(url, m_CacheVersion);
					if (!File.Exists(cached)) File.WriteAllBytes(cached, data);
				}
				return m_Bundle = AssetBundle.LoadFromMemory(data);
			}
		}
		public void Dispose() => m_Request.Dispose();
	}
}
