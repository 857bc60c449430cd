// Stands in for unity-webview's WebViewObject: a native web view laid over the game screen. There
// is no screen here: a page load fetches the URL over HTTP, keeps the back/forward history and
// reports start and finish (a finished load may be an error page, as on a device); visibility and
// margins are only kept, and JavaScript is not run.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

	public Action<string> onSetGoBackFunc;
	public Action<string> onSetGoForwardFunc;

	Action<string> m_Callback;
	Action<string> m_Started;
	Action<string> m_Loaded;
	bool m_Visible;
	(int left, int top, int right, int bottom) m_Margins;
	readonly List<string> m_History = new List<string>();
	int m_Index = -1;
	string m_LoadingUrl;
	Task m_Loading;

	public void Init(Action<string> cb = null, Action<string> started = null, Action<string> ld = null)
	{
		m_Callback = cb;
		m_Started = started;
		m_Loaded = ld;
	}

	/// <summary>Pages run no script here, so the script is dropped.</summary>
	public void EvaluateJS(string js)
	{
	}

	public void LoadURL(string url)
	{
		Navigate(url, null, true);
	}

	public void PostURL(string url, string data)
	{
		Navigate(url, data ?? string.Empty, true);
	}

	public void ReloadPage()
	{
		if (m_Index >= 0) Navigate(m_History[m_Index], null, false);
	}

	public bool CanGoBackPage() { return m_Index > 0; }

	public bool CanGoForwardPage() { return m_Index >= 0 && m_Index < m_History.Count - 1; }

	public void GoBackPage()
	{
		if (!CanGoBackPage()) return;
		m_Index--;
		Navigate(m_History[m_Index], null, false);
	}

	public void GoForwardPage()
	{
		if (!CanGoForwardPage()) return;
		m_Index++;
		Navigate(m_History[m_Index], null, false);
	}

	public void SetVisibility(bool v) { m_Visible = v; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		m_Margins = (left, top, right, bottom);
	}

	void Navigate(string url, string postData, bool addToHistory)
	{
		if (string.IsNullOrEmpty(url)) return;
		if (addToHistory)
		{
			if (m_Index < m_History.Count - 1) m_History.RemoveRange(m_Index + 1, m_History.Count - m_Index - 1);
			m_History.Add(url);
			m_Index = m_History.Count - 1;
		}
		m_LoadingUrl = url;
		m_Loading = Fetch(url, postData);
		if (m_Started != null) m_Started(url);
		if (onSetGoBackFunc != null) onSetGoBackFunc(CanGoBackPage() ? "IsBackButtonEnabled1" : "IsBackButtonEnabled0");
		if (onSetGoForwardFunc != null) onSetGoForwardFunc(CanGoForwardPage() ? "IsForwardButtonEnabled1" : "IsForwardButtonEnabled0");
	}

	static async Task Fetch(string url, string postData)
	{
		try
		{
			using (var response = postData == null
				? await s_Http.GetAsync(url).ConfigureAwait(false)
				: await s_Http.PostAsync(url, new StringContent(postData, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).ConfigureAwait(false))
				await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		}
		catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
		{
			// The view shows its error page, and the load still finishes.
		}
	}

	void Update()
	{
		if (m_Loading == null || !m_Loading.IsCompleted) return;
		m_Loading = null;
		if (m_Loaded != null) m_Loaded(m_LoadingUrl);
	}
}
