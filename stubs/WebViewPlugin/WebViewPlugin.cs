// Stands in for the native web view plugin: the Java class com.garnorex.plugin.webview.WebViewPlugin
// that WebViewAndroid creates through AndroidJavaObject (the sign-in's SMS pages, AuthWebViewObject).
// There is no screen here: a page load fetches the URL over HTTP (a post as a form), and the page's
// start, finish or error is told, as the plugin does by UnitySendMessage, to the object named on
// Initialize. A page that sends the view on (an HTTP redirect) to an address registered with
// RegisterLoadingCallbackURL is not loaded: the address is handed back to OnUrlLoading, as the
// plugin hands back the page's return. Visibility and the view's rectangle are only kept, and
// JavaScript is not run.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace com.garnorex.plugin.webview
{
	public class WebViewPlugin
	{
		static readonly HttpClient s_Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };

		string m_ObjectName;
		bool m_Ready;
		bool m_Visible;
		(int left, int top, int width, int height) m_Rect;
		readonly List<(string url, int compareType)> m_CallbackUrls = new List<(string, int)>();
		readonly List<string> m_History = new List<string>();
		int m_Index = -1;

		public void Initialize(string objectName)
		{
			m_ObjectName = objectName;
			m_Ready = true;
		}

		public void Uninitialize()
		{
			m_Ready = false;
		}

		public bool IsReady()
		{
			return m_Ready;
		}

		public void LoadURL(string url)
		{
			Navigate(url, null, true);
		}

		public void PostURL(string url, byte[] data)
		{
			Navigate(url, data ?? new byte[0], true);
		}

		public void SetVisibility(bool visibility) { m_Visible = visibility; }

		public void SetRect(int left, int top, int width, int height) { m_Rect = (left, top, width, height); }

		public void SetFullScreen() { m_Rect = (0, 0, Screen.width, Screen.height); }

		public void GoBackPage()
		{
			if (m_Index <= 0) return;
			m_Index--;
			Navigate(m_History[m_Index], null, false);
		}

		public void GoForwardPage()
		{
			if (m_Index < 0 || m_Index >= m_History.Count - 1) return;
			m_Index++;
			Navigate(m_History[m_Index], null, false);
		}

		public void ReloadPage()
		{
			if (m_Index >= 0) Navigate(m_History[m_Index], null, false);
		}

		public void RegisterLoadingCallbackURL(string url, int compareType)
		{
			m_CallbackUrls.Add((url, compareType));
		}

		public void RemoveLoadingCallbackURL(string url, int compareType)
		{
			m_CallbackUrls.Remove((url, compareType));
		}

		/// <summary>Pages run no script here, so the script is dropped.</summary>
		public void EvaluateJS(string js)
		{
		}

		void Navigate(string url, byte[] postData, bool addToHistory)
		{
			if (string.IsNullOrEmpty(url)) return;
			if (addToHistory)
			{
				if (m_Index < m_History.Count - 1) m_History.RemoveRange(m_Index + 1, m_History.Count - m_Index - 1);
				m_History.Add(url);
				m_Index = m_History.Count - 1;
			}
			Send("OnPageStarted", url);
			Fetch(url, postData);
		}

		async void Fetch(string url, byte[] postData)
		{
			string next = null;
			bool loaded = false;
			try
			{
				using (var response = postData == null
					? await s_Http.GetAsync(url).ConfigureAwait(false)
					: await s_Http.PostAsync(url, new FormBody(postData)).ConfigureAwait(false))
				{
					System.Net.Http.Headers.HeaderStringValues location;
					// The address as the page wrote it (an app's own scheme is no address HTTP takes).
					if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.NonValidated.TryGetValues("Location", out location))
					{
						string to = location.ToString();
						next = to.Contains("://") ? to : new Uri(new Uri(url), to).ToString();
					}
					else
					{
						await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						loaded = response.IsSuccessStatusCode;
					}
				}
			}
			catch (Exception e)
			{
				// The view shows its error page.
			}
			EngineLoop.Post(() =>
			{
				if (next != null)
				{
					// The view goes on to the address the page sent it to, unless the game asked for it.
					if (IsCallbackUrl(next)) Send("OnUrlLoading", next);
					else Navigate(next, null, true);
				}
				else Send(loaded ? "OnPageFinished" : "OnReceivedError", url);
			});
		}

		bool IsCallbackUrl(string url)
		{
			// 0: StartsWith (WebViewUrlCompareType), the one kind there is.
			return m_CallbackUrls.Exists(callback => callback.compareType == 0 && url.StartsWith(callback.url, StringComparison.Ordinal));
		}

		void Send(string method, string url)
		{
			if (!m_Ready) return;
			foreach (var target in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				if (target.name == m_ObjectName)
				{
					target.SendMessage(method, url, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		sealed class FormBody : ByteArrayContent
		{
			public FormBody(byte[] data) : base(data)
			{
				Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
		}
	}
}
