// Stands in for the Easy Movie Texture plug-in's MediaPlayerCtrl: a native MP4 player drawing into
// a texture. There is no decoder here: Load fetches the file (over HTTP, or from disk), keeps a
// copy under saveFileRoot and reads the movie's length from its MP4 header; then it is READY (or
// in ERROR). Play runs for that length by the game clock and ends with OnEnd. No frame is drawn,
// so there is no video texture.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_IO, MEDIA_ERROR_MALFORMED }

	public delegate void VideoReady();
	public delegate void VideoEnd();
	public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

	static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

	public string saveFileRoot;
	public VideoReady OnReady;
	public VideoEnd OnEnd;
	public VideoError OnVideoError;

	MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
	Task<byte[]> m_Loading;
	string m_FileName;
	double m_Length;
	double m_Position;
	float m_Volume = 1f;

	public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }

	public Texture2D GetVideoTexture() { return null; }

	public void SetVolume(float volume) { m_Volume = Mathf.Clamp01(volume); }

	public void Load(string url)
	{
		UnLoad();
		m_FileName = Path.GetFileName(url.Split('?')[0]);
		m_Loading = Fetch(url);
	}

	public void Play()
	{
		if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
		if (m_State == MEDIAPLAYER_STATE.END || m_State == MEDIAPLAYER_STATE.STOPPED) m_Position = 0;
		m_State = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop()
	{
		if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED || m_State == MEDIAPLAYER_STATE.END)
		{
			m_State = MEDIAPLAYER_STATE.STOPPED;
			m_Position = 0;
		}
	}

	public void UnLoad()
	{
		m_Loading = null;
		m_Length = 0;
		m_Position = 0;
		m_State = MEDIAPLAYER_STATE.NOT_READY;
	}

	static async Task<byte[]> Fetch(string url)
	{
		Uri uri;
		if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
		{
			using (var response = await s_Http.GetAsync(uri).ConfigureAwait(false))
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}
		return await File.ReadAllBytesAsync(uri != null && uri.IsFile ? uri.LocalPath : url).ConfigureAwait(false);
	}

	void Update()
	{
		if (m_Loading != null && m_Loading.IsCompleted)
		{
			var loading = m_Loading;
			m_Loading = null;
			if (!loading.IsCompletedSuccessfully)
			{
				Fail(MEDIAPLAYER_ERROR.MEDIA_ERROR_IO);
				return;
			}
			byte[] data = loading.Result;
			if (!string.IsNullOrEmpty(saveFileRoot) && !string.IsNullOrEmpty(m_FileName))
			{
				Directory.CreateDirectory(saveFileRoot);
				File.WriteAllBytes(Path.Combine(saveFileRoot, m_FileName), data);
			}
			m_Length = Mp4Length(data);
			if (m_Length < 0)
			{
				Fail(MEDIAPLAYER_ERROR.MEDIA_ERROR_MALFORMED);
				return;
			}
			m_State = MEDIAPLAYER_STATE.READY;
			if (OnReady != null) OnReady();
		}
		else if (m_State == MEDIAPLAYER_STATE.PLAYING)
		{
			m_Position += Time.deltaTime;
			if (m_Position >= m_Length)
			{
				m_Position = m_Length;
				m_State = MEDIAPLAYER_STATE.END;
				if (OnEnd != null) OnEnd();
			}
		}
	}

	void Fail(MEDIAPLAYER_ERROR error)
	{
		m_State = MEDIAPLAYER_STATE.ERROR;
		if (OnVideoError != null) OnVideoError(error, error);
	}

	/// <summary>The movie's length in seconds from the mvhd box inside moov, or -1 when the data is no MP4.</summary>
	static double Mp4Length(byte[] data)
	{
		long moov = FindBox(data, 0, data.Length, "moov", out long moovEnd);
		if (moov < 0) return -1;
		long mvhd = FindBox(data, moov, moovEnd, "mvhd", out long mvhdEnd);
		if (mvhd < 0 || mvhd + 4 > mvhdEnd) return -1;
		int version = data[mvhd];
		long p = mvhd + 4 + (version == 1 ? 16 : 8);
		if (p + (version == 1 ? 12 : 8) > mvhdEnd) return -1;
		long timescale = ReadUInt(data, p, 4);
		long duration = ReadUInt(data, p + 4, version == 1 ? 8 : 4);
		return timescale == 0 ? -1 : (double)duration / timescale;
	}

	/// <summary>Finds a box of the given type among the boxes in [start, end); returns where its content starts.</summary>
	static long FindBox(byte[] data, long start, long end, string type, out long contentEnd)
	{
		long p = start;
		while (p + 8 <= end)
		{
			long size = ReadUInt(data, p, 4);
			long header = 8;
			if (size == 1)
			{
				if (p + 16 > end) break;
				size = ReadUInt(data, p + 8, 8);
				header = 16;
			}
			else if (size == 0)
				size = end - p;
			if (size < header || p + size > end) break;
			if (data[p + 4] == type[0] && data[p + 5] == type[1] && data[p + 6] == type[2] && data[p + 7] == type[3])
			{
				contentEnd = p + size;
				return p + header;
			}
			p += size;
		}
		contentEnd = -1;
		return -1;
	}

	static long ReadUInt(byte[] data, long p, int bytes)
	{
		long v = 0;
		for (int i = 0; i < bytes; i++) v = (v << 8) | data[p + i];
		return v;
	}
}
