/*
 * Shows a popup with one bar for each pending mail notification kind, placed at the mail menu
 * icon's screen position. Other code records which kinds are pending in the static NotifyFlags
 * array through SetNotifyFlag. Create opens at most one window, and only when a flag is set and
 * the icon position can be resolved. Awake builds the bars from the flags and sets up focus.
 * Clicking a bar opens the matching mail window, clears that flag, removes the mail icon once no
 * flag remains, and closes the popup, while the background button or cancel key fades it out
 * first.
 */
using System;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MailNotifyWindow : UGUI.UIPanel
{
	/// <summary>
	/// 通知の種類
	/// </summary>
	public enum NotifyType
	{
		Friend,
		GM,
		Guild,

		/// <summary>
		/// Count is not a notification kind; it sizes NotifyFlags and the bar list, so any new kind
		/// must be added before it.
		/// </summary>
		Count,		// 種類の数
	}
	[SerializeField] private RectTransform _gridRoot;
	private RectTransform gridRoot { get { return _gridRoot; } }
	[SerializeField] private MailNotifyBar _barPrefab;
	private MailNotifyBar barPrefab { get { return _barPrefab; } }
	[SerializeField] private Button _backgroundButton;
	private Button backgroundButton { get { return _backgroundButton; } }

	private readonly float BAR_SIZE = 60.0f;
	private readonly string SELECT_METHOD_NAME = Module.gxl<string>(2557189508u);
	/// <summary>
	/// Indexed by NotifyType value in InfoUpdate, so the entries must stay in the enum's order:
	/// Friend, GM, Guild.
	/// </summary>
	private string[] NotifyTextArray = new[] {
		StringTable.GetStringTable(StringTable.TableData.MAIL_MAIL_TEXT),
		StringTable.GetStringTable(StringTable.TableData.MAIL_GM_TEXT),
		StringTable.GetStringTable(StringTable.TableData.MAIL_GUILD_TEXT),
	};
	private List<MailNotifyBar> barList;
	private bool isDeleting;
	public static MailNotifyWindow inst;
	/// <summary> フォーカス管理 </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 通知の写し
	/// </summary>
	private static bool[] NotifyFlags = new bool[(int)NotifyType.Count];

	public static void SetNotifyFlag(NotifyType type, bool flag)
	{
		int index = (int)type;
		// Out-of-range values such as Count are ignored instead of throwing.
		if (index < NotifyFlags.Length && index >= 0)
		{
			NotifyFlags[index] = flag;
		}
	}
	public static void InitNotifyFlag()
	{
		for (int i = 0; i < (int)NotifyType.Count; i++)
		{
			NotifyFlags[i] = false;
		}
	}
	/// <summary>
	/// 通知を持っている数を取得する
	/// </summary>
	public static int GetNotifyTrueCount()
	{
		int ret = 0;
		for (int i = 0; i < NotifyFlags.Length; i++)
		{
			if (NotifyFlags[i])
			{
				ret++;
			}
		}
		return ret;
	}

	public static GameObject Create()
	{
		if (inst)
		{
			return null;
		}

		// Returns null when no kind is pending, so an empty popup is not created.
		if (!Array.Exists(NotifyFlags, flg => flg)) { return null; }

		var icon = UIManager.inst.mainUI.GetMenuIconScreenPosition(MenuIconDatas.IconKind.Mail);
		if (icon.HasValue == false) { return null; }

		var window = UIUtil.CreatePanelUI<MailNotifyWindow>("Gui/MailNotifyWindow", CanvasManager.Layer.Window_3);
		Vector2 pos = Vector2.zero;
		var ok = RectTransformUtility.ScreenPointToLocalPointInRectangle(window.RectTransform(), icon.Value, CanvasManager.instance.uiCamera, out pos);
		// If the icon's screen point cannot be mapped into the window's rectangle, the new window
		// is destroyed and null is returned.
		if (ok == false) { Destroy(window.gameObject); return null; }
		window.gridRoot.anchoredPosition = pos;

		var tween = window.gridRoot.GetComponent<uTools.TweenPosition>();
		if (tween)
		{
			tween.to = pos;
			tween.from = pos;
			// The slide starts one grid width to the left of the icon point and ends on it; for
			// example, a 300-wide grid at x=500 slides in from x=200.
			tween.from.x -= window.gridRoot.sizeDelta.x;
		}
		var tweens = window.gridRoot.GetComponents<uTools.Tweener>();
		Array.ForEach(tweens, tw => { tw.PlayForward(); });

		return window.gameObject;
	}

	private void Awake()
	{
		// Set here so that Create refuses a second window until OnDestroy clears it.
		inst = this;
		barList = new List<MailNotifyBar>((int)NotifyType.Count);
		// 背景ボタンが押されたときの処理
		backgroundButton.onClick.AddListener(Delete);
		InfoUpdate();
		// Must run after InfoUpdate, because the focus list is built from barList.
		SetFocus();
	}

	private void InfoUpdate()
	{
		// 通知の情報を更新する
		for (int i = 0; i < NotifyFlags.Length; i++)
		{
			if (!NotifyFlags[i])
			{
				continue;
			}
			var obj = Instantiate(barPrefab, gridRoot);
			obj.gameObject.SetActive(true);

			// UIに通知のあるものだけだします
			obj.SetInfo((NotifyType)i, NotifyTextArray[i]);
			obj.onClick.AddListener(OnClickBar);
			barList.Add(obj);
		}
	}

	private void OnDestroy()
	{
		inst = null;
	}

	private void OnClickBar(MailNotifyBar bar)
	{
		SelectExec(bar.notifyType);
	}

	private void SelectExec(NotifyType type)
	{
		if (type == NotifyType.Friend)
		{
			// メールウィンドウを開く
			System.Action<GameConstants.WindowResult> SelectEnd = (res) => { };
			MailMenuWindow.Create(SelectEnd);
		}
		else if (type == NotifyType.GM)
		{
			// GM通知を開く
			System.Action<GameConstants.WindowResult> SelectEGMMailWindow = (res) => { };
			NoticeMailMenuWindow.Create(SelectEGMMailWindow);
		}
		else if (type == NotifyType.Guild)
		{
			// ギルドメールウィンドウを開く
			System.Action<GameConstants.WindowResult> SelectEGuildMailWindow = (res) => { };
			MailMenuWindow.Create(SelectEGuildMailWindow, MailMenuWindow.MailType.Guild);
		}

		// The flag is cleared after the chosen window is opened, and the popup is then destroyed
		// at once without the reverse tween that Delete plays.
		SetNotifyFlag(type, false);
		if (GetNotifyTrueCount() <= 0)
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);
		}
		Destroy(gameObject);
	}

	public void Delete()
	{
		var cg = this.CanvasGroup();

		// オブジェクト破棄処理
		void DestroyObject()
		{
			Destroy(gameObject);
		};

		// フェードアウト開始
		if (cg.blocksRaycasts)
		{
			var tweens = gridRoot.GetComponents<uTools.Tweener>();

			// blocksRaycasts also acts as a guard, so once it is cleared, later Delete calls from
			// the background or the cancel key do nothing.
			cg.blocksRaycasts = false;
			backgroundButton.onClick.RemoveAllListeners();
			backgroundButton.enabled = false;

			if (tweens.Length > 0)
			{
				Array.ForEach(tweens, tw => { tw.PlayReverse(); });
				// Destruction waits only for the first tweener to finish; with no tweeners the
				// window is destroyed immediately.
				tweens[0].onFinished.AddListener(DestroyObject);
			}
			else { Destroy(gameObject); }
		}
	}



	#region フォーカス管理
	/// <summary>
	/// フォーカス設定
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject
		);
		m_FocusCom.onCancelKeyAction = () =>
		{
			Delete();
		};
	}
	/// <summary>
	/// フォーカス対象のGameObjectリスト取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		return barList.ConvertAll(bar => bar.gameObject);
	}
	#endregion
}
