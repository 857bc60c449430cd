/*
 * Sends the player's chat input along one of several paths chosen by the current remark type. A
 * caller starts StartWindow, whose coroutine either hands off to a whisper window, runs a share
 * flow for the LINE or TWITTER types, or opens the on-screen keyboard. In the keyboard path, the
 * owner must call Update every frame so KeyboadExec can watch the keyboard and either send the
 * text or start a confirmation window. m_keyboard, m_is_speech_keyboard_open and m_isChatChecking
 * are shared between that polling and the coroutines, and the coroutine in StartWindowTask ends
 * only when the open and checking flags are both false.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class RemarkWindow : IChatMessageSender
{
	private TouchScreenKeyboard m_keyboard = null;
	private bool m_is_speech_keyboard_open = false;

	/// <summary>
	/// Character limits for normal text and for text starting with the command prefix, used by both
	/// the check window and the send methods.
	/// </summary>
	private int m_text_max = 30;
	private int m_command_text_max = 999;

	private string m_text = string.Empty;
	private bool m_isChatChecking = false;
	private bool m_isChatCheck { get { return GameSystem.inst.mainUISetting.isChatCheck; } }

	/// <summary>
	/// Set on every StartWindow call; when non-null, every message sent through
	/// ChatMessageSend(string) goes out as a whisper to this character, whatever chat_type is.
	/// </summary>
	private int? targetCharaNo { get; set; }

	private ChatType chat_type { get { return GameSystem.inst.chatDatas.remarkType; } }

	public void OpenWindow()
	{
		if (!UIManager.mainMenuActive)
		{
			return;
		}

		StartWindow();
	}

	public Coroutine StartWindow(System.Action dst = null, int? targetCharacterNo = null)
	{
		targetCharaNo = targetCharacterNo;
		return CommonUtilBase.StartCoroutine(StartWindowTask(dst));
	}

	/// <summary>
	/// dst runs only in the keyboard branch, right after the keyboard opens; the other branches
	/// never call it.
	/// </summary>
	IEnumerator StartWindowTask(System.Action dst)
	{
		if (chat_type == ChatType.WHIS)
		{
			UIManager.MainUIVisible = false;
			WisperChatExec wisperChatExec = WisperChatExec.Create(this);

			// A destroyed Unity object converts to false, so this waits until the whisper window
			// destroys itself.
			while (wisperChatExec)
			{
				yield return 0;
			}

			UIManager.MainUIVisible = true;
		}
		else if (chat_type == ChatType.LINE)
		{
			UIManager.MainUIVisible = false;
			yield return CommonUtilBase.StartCoroutine(LineSendMessage());
			UIManager.MainUIVisible = true;
		}
		else if (chat_type == ChatType.TWITTER)
		{
			UIManager.MainUIVisible = false;
			yield return CommonUtilBase.StartCoroutine(TwitterSendMessage());
			UIManager.MainUIVisible = true;
		}
		else
		{
			// m_text is the initial keyboard text; ChatMessageSend() resets it to empty after each
			// send, so the keyboard normally opens blank.
			m_keyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false, false, false, false, StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT));
			m_is_speech_keyboard_open = true;

			if (dst != null)
			{
				dst();
			}

			// KeyboadExec and ChatCheckTask clear these flags, so the coroutine stays alive
			// through both typing and the optional check window.
			while (m_is_speech_keyboard_open || m_isChatChecking)
			{
				yield return 0;
			}
		}
	}

	IEnumerator LineSendMessage()
	{
		bool tapOK = false;
		yield return CommonUtilBase.StartCoroutine(TwitterAttention_CreateWindow((res) =>
		{
			tapOK = res;
		}));

		if (!tapOK)
		{
			yield break;
		}

		yield return CommonUtilBase.StartCoroutine(LineSendMessageInput((in_text) =>
		{
			// The URL is opened only for non-empty input and only when a scheme is configured;
			// otherwise nothing happens.
			if (in_text != string.Empty)
			{
				if (TorrelixSetting.Instance.LineUrlSchemeOnPlatform != null)
				{
					string result = string.Format(Module.gxp<string>(3986974991u),
						TorrelixSetting.Instance.LineUrlSchemeOnPlatform,
						WWW.EscapeURL(string.Format(Module.gxl<string>(3254817196u), in_text, TorrelixSetting.Instance.MarketUrlOnPlatform))
					);

					Application.OpenURL(result);
				}
			}
		}));
	}

	IEnumerator TwitterAttention_CreateWindow(System.Action<bool> res)
	{
		// GetInt returns 0 for a missing key, so the notice shows only the first time; afterwards
		// the callback gets true at once.
		bool isFirst = PlayerPrefs.GetInt(Module.gxm<string>(2155114332u)) == 0;
		if (!isFirst)
		{
			res(true);
			yield break;
		}

		PlayerPrefs.SetInt(Module.gxl<string>(546660989u), 1);
		var go = CommonApiBase.CreateUi(Module.gxm<string>(109596958u), Module.gxm<string>(1904750146u));
		var ok = go.AddComponent<OKWindow>();
		ok.SetText(StringTable.GetStringTable(StringTable.TableData.TWITTER_ATTENTION_TITLE), StringTable.GetStringTable(StringTable.TableData.TWITTER_ATTENTION_TEXT));
		ok.SetModal();
		ok.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));

		// Waits until the window is either destroyed or deactivated; Unity's == null is true for a
		// destroyed object, which is reported as false, while deactivation counts as acceptance.
		while (go != null && go.activeSelf)
		{
			yield return null;
		}

		if (go == null)
		{
			res(false);
			yield break;
		}

		res(true);
		UnityEngine.Object.DestroyImmediate(go);
	}

	IEnumerator LineSendMessageInput(Action<string> _text)
	{
		LineInputMessageExec inputMessageExec = CommonApiBase.CreateUi(Module.gxo<string>(3310789000u), Module.gxm<string>(1670661964u)).GetComponent<LineInputMessageExec>();

		inputMessageExec.m_InputText = _text;

		while (inputMessageExec)
		{
			yield return null;
		}
	}

	IEnumerator TwitterSendMessage()
	{
		string tweetText = string.Empty;
		string tweetUrl = null;

		bool tapAttention = false;
		yield return CommonUtilBase.StartCoroutine(TwitterAttention_CreateWindow((res) =>
		{
			tapAttention = res;
		}));

		if (!tapAttention)
		{
			yield break;
		}

		int playerNo = PlayerController.inst.fieldPlayer.playerNo;
		// The key includes the player number, so each character keeps its own last-tweet time.
		string tweetTimeKey = Module.gxo<string>(4239394173u) + playerNo.ToString();
		bool isTweeted = false;

		if (PlayerPrefs.HasKey(tweetTimeKey))
		{
			string tweetTime = PlayerPrefs.GetString(tweetTimeKey);
			DateTime time;

			if (DateTime.TryParse(tweetTime, out time))
			{
				// TimeSpan.Days truncates, so any gap under 24 hours counts as already tweeted,
				// e.g. stored 10:00 yesterday and now 09:00 gives 23 hours, Days 0.
				isTweeted = (DateTime.Now - time).Days == 0;
			}
		}

		if (isTweeted)
		{
			bool tapOK = false;
			OkWindowExec okWnd = OkWindowExec.Create((bool res) =>
			{
				tapOK = res;
			}, StringTable.GetStringTable(StringTable.TableData.TWEET_TITLE), StringTable.GetStringTable(StringTable.TableData.TWEET_ALREADY_CONFIRM));

			yield return new WaitWhile(() => okWnd);

			if (!tapOK)
			{
				yield break;
			}
		}

		// An empty result, from cancel, back key or blank input, ends the flow at the next check.
		tweetText = string.Empty;
		tweetUrl = null;
		yield return CommonUtilBase.StartCoroutine(TwitterSendMessageInput((res) =>
				{
					tweetText = res;
				}, isTweeted));

		if (string.IsNullOrEmpty(tweetText))
		{
			yield break;
		}

		string hashTag = string.Empty;
		// The hashtag stays empty when the server sends no response or no wording.
		yield return CommonApi.TweetBuffWordingGetStart((TweetBuffWordingResponsePacket res) =>
		{
			if (res != null && !string.IsNullOrEmpty(res.wording))
			{
				hashTag = Module.gxp<string>(3822276589u) + res.wording;
			}
		});

		StringBuilder sb = new StringBuilder();
		// The limit passed to the length check is 140 minus the hashtag length, e.g. a
		// 12-character hashtag leaves a limit of 128 for the typed text.
		sb.Append(CommonApi.StringLengthCheck(tweetText, 140 - hashTag.Length));
		sb.Append(hashTag);
		tweetText = sb.ToString();

		tweetUrl = string.Format(Module.gxo<string>(1454901980u), UnityEngine.WWW.EscapeURL(tweetText));

		if (string.IsNullOrEmpty(tweetUrl))
		{
			yield break;
		}

		bool isTweet = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			WebViewShopWindow webViewShopWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(4278183974u)).GetComponent<WebViewShopWindow>();
			webViewShopWindow.URL = tweetUrl;
			webViewShopWindow.OpenWebView();

			// On Android the post counts as done only if the web view's URL is seen to contain the
			// marker substring before the view closes.
			while (webViewShopWindow.IsOpenWebView)
			{
				if (!isTweet && webViewShopWindow.URL != null && 0 <= webViewShopWindow.URL.IndexOf(Module.gxn<string>(1077828664u)))
				{
					isTweet = true;
				}
				yield return null;
			}

			if (webViewShopWindow != null)
			{
				UnityEngine.Object.Destroy(webViewShopWindow.gameObject);
			}
		}
		else if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL(tweetUrl);
			isTweet = true;
		}

		if (!isTweet)
		{
			yield break;
		}

		string tweetBuffTimeKey = Module.gxn<string>(666120071u) + PlayerController.inst.fieldPlayer.playerNo.ToString();
		string tweetBuffTime = PlayerPrefs.GetString(tweetBuffTimeKey);
		DateTime buffTime;
		bool useTweetBuff = false;

		// A missing key returns an empty string, which fails to parse, so the buff request is sent
		// when no time is stored or the stored one is at least a day old.
		if (DateTime.TryParse(tweetBuffTime, out buffTime) == false ||
			(DateTime.Now - buffTime).Days >= 1)
		{
			useTweetBuff = true;
		}

		if (useTweetBuff)
		{
			yield return NetManager.inst.ExchangePacket((TweetBuffUseResponsePacket obj) =>
			{
				// The time is stored only when the server answers that the buff was already
				// gained.
				if (obj.result == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED)
				{
					PlayerPrefs.SetString(tweetBuffTimeKey, DateTime.Today.ToString());
				}
			}, new TweetBuffUseRequestPacket());
		}
	}

	private static IEnumerator TwitterSendMessageInput(Action<string> text, bool isTweeted)
	{
		string reciveText = string.Empty;
		InputWindowExec ui = InputWindowExec.Create();

		ui.titleLabelText = StringTable.GetStringTable(StringTable.TableData.TWEET_TITLE);
		ui.desc1LabelText = StringTable.GetStringTable(StringTable.TableData.TWEET_DESC1);
		ui.desc2LabelText = StringTable.GetStringTable(StringTable.TableData.TWEET_DESC2);
		ui.desc3LabelText = StringTable.GetStringTable(isTweeted ? StringTable.TableData.TWEET_DESC3_TWEETED : StringTable.TableData.TWEET_DESC3_BUFF);
		ui.leftButtonLabelText = StringTable.GetStringTable(StringTable.TableData.OK);
		ui.rightButtonLabelText = StringTable.GetStringTable(StringTable.TableData.CANCEL);

		// Each handler replaces all three actions with no-ops before destroying the window, so
		// another press in the same frame does nothing; only the OK button stores the input.
		ui.leftButtonAction = (inputText) =>
		{
			ui.leftButtonAction = (arg) => { };
			ui.rightButtonAction = arg => { };
			ui.backKeyAction = arg => { };
			reciveText = inputText;
			UnityEngine.Object.Destroy(ui.gameObject);
		};

		ui.rightButtonAction = (inputText) =>
		{
			ui.leftButtonAction = (arg) => { };
			ui.rightButtonAction = arg => { };
			ui.backKeyAction = arg => { };
			UnityEngine.Object.Destroy(ui.gameObject);
		};

		ui.backKeyAction = (inputText) =>
		{
			ui.leftButtonAction = (arg) => { };
			ui.rightButtonAction = arg => { };
			ui.backKeyAction = arg => { };
			UnityEngine.Object.Destroy(ui.gameObject);
		};

		while (ui)
		{
			yield return null;
		}

		text(reciveText);
	}

	/// <summary>
	/// Hides the main UI during the check and, once the window closes, resets the shared flags that
	/// StartWindowTask and KeyboadExec wait on.
	/// </summary>
	public IEnumerator ChatCheckTask()
	{
		UIManager.MainUIVisible = false;
		yield return CommonUtilBase.StartCoroutine(ChatCheckTask((in_text) =>
		{
			if (in_text != string.Empty)
			{
				ChatMessageSend(in_text);
			}
		}));
		m_isChatChecking = false;
		m_is_speech_keyboard_open = false;
		m_keyboard = null;
		UIManager.MainUIVisible = true;
	}

	public IEnumerator ChatCheckTask(Action<string> text)
	{
		// Reads m_keyboard.text before its first yield, so m_keyboard must be non-null when this
		// starts; StartCoroutine runs it at once, before KeyboadExec later drops the keyboard.
		string tmp_text = m_keyboard.text;
		// Text starting with the command prefix gets the 999 limit instead of 30.
		int nTempTextMax = (tmp_text.StartsWith(Module.gxm<string>(127055033u))) ? m_command_text_max : m_text_max;
		MessageCheckWindow wnd = MessageCheckWindow.Create(text, CommonApi.StringLengthCheck(tmp_text, nTempTextMax), this, nTempTextMax);
		while (wnd)
		{
			yield return null;
		}
	}

	public void ChatMessageSend()
	{
		m_text = m_keyboard.text;
		m_keyboard = null;
		m_is_speech_keyboard_open = false;

		if (!string.IsNullOrEmpty(m_text))
		{
			ChatMessageSend(m_text);
		}

		m_text = string.Empty;
	}

	public void ChatMessageSend(string in_message)
	{
		if (in_message != string.Empty)
		{
			if (targetCharaNo != null)
			{
				// A whisper target overrides chat_type, and the first-send flag below is skipped
				// for whispers.
				ChatMessageSend(targetCharaNo.Value, ChatType.WHIS, in_message); return;
			}

			ChatMessageSend(chat_type, in_message);

			// Records a per-player PlayerPrefs flag after a non-whisper message is sent.
			if (PlayerPrefs.HasKey(NetManager.inst.mainPlayer.playerNo + Module.gxo<string>(3689181686u)) == false)
			{
				PlayerPrefs.SetInt(NetManager.inst.mainPlayer.playerNo + Module.gxm<string>(3165191576u), 1);
			}
		}
	}

	public void ChatMessageSend(int targetCharacterNo, string in_message)
	{
		if (in_message != string.Empty)
		{
			ChatMessageSend(targetCharacterNo, chat_type, in_message);
		}
	}

	private void ChatMessageSend(ChatType type, string in_message)
	{
		int nCommandTextMax = 0;
		if (in_message.StartsWith(Module.gxp<string>(2899730444u)))
		{
			nCommandTextMax = m_command_text_max;
		}
		else
		{
			nCommandTextMax = m_text_max;
		}
		in_message = CommonApi.StringLengthCheck(in_message, nCommandTextMax);
		CommonApi.ChatSay(type, in_message);
	}

	private void ChatMessageSend(int targetCharacterNo, ChatType type, string in_message)
	{
		// A character number of zero or less sends nothing.
		if (targetCharacterNo > 0)
		{
			int nCommandTextMax = 0;
			if (in_message.StartsWith(Module.gxl<string>(3049086634u)))
			{
				nCommandTextMax = m_command_text_max;
			}
			else
			{
				nCommandTextMax = m_text_max;
			}
			in_message = CommonApi.StringLengthCheck(in_message, nCommandTextMax);
			CommonApi.ChatSay(targetCharacterNo, type, in_message);
		}
	}

	public void Update()
	{
		KeyboadExec();
	}

	public void Close()
	{
		// Hides the keyboard without waiting; CloseAndWait is the version that waits until the
		// system keyboard is no longer visible.
		if (m_keyboard != null)
		{
			m_keyboard.active = false;
			m_keyboard = null;
		}
	}

	public IEnumerator CloseAndWait()
	{
		if (m_keyboard == null)
		{
			yield break;
		}

		m_keyboard.active = false;

		while (TouchScreenKeyboard.visible)
		{
			yield return null;
		}

		m_keyboard = null;
	}

	/// <summary>
	/// Runs every frame through Update and is the only place a finished keyboard is turned into a
	/// send or a check.
	/// </summary>
	void KeyboadExec()
	{
		if (m_keyboard == null)
		{
			if (m_is_speech_keyboard_open)
			{
				m_is_speech_keyboard_open = false;
			}
			return;
		}

		// When the open flag was cleared elsewhere, the keyboard reference is dropped on the next
		// frame.
		if (!m_is_speech_keyboard_open)
		{
			m_keyboard = null;
			return;
		}

		if (m_keyboard.done && !m_keyboard.wasCanceled)
		{
			if (!m_isChatCheck)
			{
				// Without the chat-check setting the text is sent straight away, and
				// ChatMessageSend() clears the keyboard and open flag itself.
				ChatMessageSend();
			}
			else if (m_isChatChecking || m_keyboard.text == string.Empty)
			{
				m_is_speech_keyboard_open = false;
				return;
			}
			else
			{
				// m_keyboard is kept here because ChatCheckTask reads its text when it starts.
				CommonUtilBase.StartCoroutine(ChatCheckTask());
				m_isChatChecking = true;
			}
		}
		else if (TouchScreenKeyboard.visible)
		{
			// A keyboard still on screen is closed if the player is no longer logged in.
			if (!NetManager.inst.isLogin)
			{
				m_keyboard.active = false;
				m_keyboard = null;
			}
		}
		else
		{
			// A keyboard that is neither done nor visible is treated as dismissed.
			m_keyboard = null;
		}

		if (m_keyboard != null && m_keyboard.wasCanceled)
		{
			m_keyboard = null;
		}
	}
}
