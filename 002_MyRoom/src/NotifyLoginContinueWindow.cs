/*
 * Shows the daily login bonus streak window. Create builds the UI and stores the server response,
 * Awake fills the fixed labels, and the Start coroutine builds up to seven reward bars, marking
 * days already gained. After one frame Start raises a flag that Update uses to focus the current
 * day's bar, wait 0.5 seconds, play that bar's animation and then open a notify window for today's
 * and the next reward. m_backEventSkip blocks the back key and OK button until that window's
 * callback clears it, while Skip closes both windows at any time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// デイリーボーナスの連続達成通知
/// </summary>
public class NotifyLoginContinueWindow : UiPanelControl
{
	// シーン上固有のパラメーター

	// タイトルのLabel
	[SerializeField] private UILabel m_titleLabel;
	// OKButtonのLabel
	[SerializeField] private UILabel m_okButtonLabel;
	// skipButtonのLabel
	[SerializeField] private UILabel m_skipButtonLabel;

	// リスト用パネル
	[SerializeField] private ScrollBarPanel_lambda m_scrollBarPanel;

	// スキップボタン
	[SerializeField] private GameObject m_skipButton;
	// アイテム説明
	[SerializeField] private ItemDescPanel m_MassegePanel;

	// デイリーログインボーナス取得の際のレスポンス
	LoginBonusGetResponsePacket m_responsePacket = null;

	// お知らせのバー
	GameObject[] m_rewardBars;
	// 現在お知らせバー
	GameObject m_selectBar;
	/// <summary>
	/// Start sets m_scrollUpdate and calls SetFocus in the same frame, so this is assigned before
	/// Update first reads it.
	/// </summary>
	UIFocusableComponent m_focusCom;
	// スクロールバー更新
	bool m_scrollUpdate = false;
	// アニメーション再生するか
	bool m_animationStart = false;
	// アニメーション開始待ち時間
	float m_animationStartDelay = 0.0f;
	// スキップかOKで画面を消し始めるか
	bool m_windowDispStart = false;
	// 消し始める待ち時間
	float m_windowDispStartDelay = 0.0f;
	/// <summary>
	/// Loaded in Awake; every reward row built in Start is instanced from this prefab.
	/// </summary>
	GameObject m_barPrefab;
	// OKWindow
	OkWindowLoginBonusNotify m_notifyWindow = null;
	// ウィンドウで無く戻るキー操作と判別するためのフラグ
	bool m_backEventSkip = true;

	/// <summary>
	/// ウィンドウ表示
	/// </summary>
	public static NotifyLoginContinueWindow Create( LoginBonusGetResponsePacket response )
	{
		NotifyLoginContinueWindow ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI_NotifyLoginContinue_Window").GetComponent<NotifyLoginContinueWindow>();
		// Awake has already run inside CreateUi and must not read the response; Start runs later,
		// after this assignment.
		ret.m_responsePacket = response;
		return ret;
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_barPrefab = (GameObject)Resources.Load("Window/UI_ScrollBar");

		m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.TXT_DAILY );
		m_okButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_OK );
		m_skipButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TXT_SKIP );

		m_MassegePanel.SetTextNonScroll(
			StringTable.GetStringTable( StringTable.TableData.TXT_YASD )
			+ StringTable.GetStringTable( StringTable.TableData.TXT_DADTTL ) );
	}

	// 初期化関数
	IEnumerator Start()
	{
		// gainCount is the streak day reached, e.g. 3 marks days 1 to 3 as gained and picks the
		// day 3 bar as m_selectBar.
		int gainCount = LoginBonusUtil.GetGainCount( m_responsePacket.dailyLoginBonusInfo.chainGainCount );
		m_rewardBars = new GameObject[ 7 ];
		m_selectBar = null;

		for ( int i = 0; i < m_rewardBars.Length; i++ ) 
		{
			bool gained = ( gainCount >= i + 1 );
			int gains = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus( i + 1 );
			// A day whose bonus item number is zero or less gets no bar, and its slot in
			// m_rewardBars stays null.
			if ( gains <= 0 )
			{
				continue;
			}
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( gains );

			GameObject obj = CommonApiBase.CreatePreUI( m_barPrefab, m_scrollBarPanel.BarRoot.transform );
			if ( obj == null )
			{
				continue;
			}

			LoginRewardBar rewardBar = obj.GetComponent<LoginRewardBar>();
			rewardBar.SetInfo( i + 1, item.jpName, 1, gained );

			m_rewardBars[ i ] = obj;
			m_scrollBarPanel.AddBar( obj );

			// Only the bar for exactly gainCount becomes m_selectBar, and its icon is hidden
			// before Update plays its animation.
			if ( gainCount == i + 1 )
			{
				m_selectBar = m_rewardBars[ i ];
				rewardBar.Icon.gameObject.SetActive( false );
			}
		}

		m_scrollBarPanel.ScrollReset();

		yield return null;

		// Update consumes this flag once, selecting m_selectBar and arming the 0.5-second
		// animation delay.
		m_scrollUpdate = true;
		m_MassegePanel.ScrollReset();
		SetFocus();
	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Raised either by the bar animation's completion callback or directly when there is no
		// selected bar.
		if ( m_windowDispStart )
		{
			m_windowDispStartDelay -= Time.deltaTime;

			if ( m_animationStartDelay <= 0.0f )
			{
				m_windowDispStart = false;

				LoginBonussElement rewardItem = new LoginBonussElement();
				// Today's reward comes from gainCount and the next from chainGainCount + 1, so a
				// chainGainCount of 3 looks up the bonus for GetGainCount(4).
				rewardItem.item_no = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(
					LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount) );
				rewardItem.item_num = 1;

				LoginBonussElement nextRewardItem = new LoginBonussElement();
				nextRewardItem.item_no = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(
					LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount+1) );
				nextRewardItem.item_num = 1;

				// The back key and OK stay blocked while the notify window is open; its callback
				// clears the flag and moves the skip button back by 610 on z.
				m_backEventSkip = true;

				OkWindowLoginBonusNotify window = LoginBonusUtil.CreateOkWindowLoginBonusNotify(
					( ret ) => { m_backEventSkip = false; m_skipButton.transform.localPosition = m_skipButton.transform.localPosition + new Vector3( 0, 0, 610 ); },
					StringTable.GetStringTable( StringTable.TableData.TXT_DAILY ),
					m_responsePacket.dailyLoginBonusInfo.isSendMailBonus,
					rewardItem,
					nextRewardItem,
					false,
					m_responsePacket.dailyLoginBonusInfo.chainGainCount,
					false,
					false );

				window.transform.localPosition = window.transform.localPosition - new Vector3( 0, 30, 0 );
				m_notifyWindow = window;

				// Pushes the skip button 610 back on z while the notify window shows; the window's
				// callback adds the same amount back.
				m_skipButton.transform.localPosition = m_skipButton.transform.localPosition - new Vector3( 0, 0, 610 );
			}
		}

		// アニメーションを再生するか
		if ( m_animationStart )
		{
			m_animationStartDelay -= Time.deltaTime;
			// アニメーション開始する時間経過していこう

			if ( m_animationStartDelay <= 0.0f )
			{
				m_animationStart = false;

				// アニメーション開始
				if ( ( m_selectBar != null ) )
				{
					LoginRewardBar currentBar = m_selectBar.GetComponent<LoginRewardBar>();
					// The notify window phase starts only from this completion callback.
					if(currentBar != null) currentBar.StartLoginBonusAnimation(()=>{ m_windowDispStart = true; m_windowDispStartDelay = 0.0f; } );
				}
				else
				{
					// With no selected bar the notify window opens on the next frame without any
					// animation.
					m_windowDispStart = true;
					m_windowDispStartDelay = 0.0f;
				}
			}
		}

		if ( m_scrollUpdate )
		{
			m_scrollUpdate = false;
			m_focusCom.SelectObject( m_selectBar, true );
			m_animationStart = true;
			m_animationStartDelay = 0.5f;
		}
	}

	/// <summary>
	/// ウインドウコンポーネントの入力が決定になった時のイベント
	/// </summary>
	/// <param name="component">入力を発生させた GameObject</param>
	public override void OnChildClick(GameObject component)
	{
		string componentName;
		componentName = component.name;

		if (componentName != null)
		{
			if (componentName == "OKButton")
			{
				// OK reuses OnBackKey, so it is ignored while m_backEventSkip is set.
				this.OnBackKey();
			}
			else if (componentName == "SkipButton")
			{
				// Skip ignores m_backEventSkip and destroys this window plus any open notify
				// window.
				UnityEngine.Object.Destroy(this.gameObject);
				if (this.m_notifyWindow != null)
				{
					UnityEngine.Object.Destroy(this.m_notifyWindow.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// 戻るキーでウインドウを閉じる
	/// </summary>
	public override void OnBackKey()
	{
		if (this.m_backEventSkip)
		{
			return;
		}

		UnityEngine.Object.Destroy(this.gameObject);
		if (this.m_notifyWindow != null)
		{
			UnityEngine.Object.Destroy(this.m_notifyWindow.gameObject);
		}
	}

	/// <summary>
	/// UIフォーカス、ボタンイベントセット
	/// </summary>
	private void SetFocus()
	{
		m_focusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
		// The cancel key only moves focus to the OK button, the parent of its label, instead of
		// closing.
		m_focusCom.onCancelKeyAction = () => { m_focusCom.SelectObject( m_okButtonLabel.transform.parent.gameObject, false ); };
	}

	/// <summary>
	/// UIフォーカスリストセット
	/// </summary>
	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		GameObject wkObj;
		GameObject[] rewardObj = m_rewardBars;
		int idx = 0;

		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();

		// Focus order is the reward bars by day, then the skip button, then the OK button.
		for(;idx < rewardObj.Length;idx++ )
		{
			wkObj = rewardObj[idx];
			list.Add(wkObj);
		}
		list.Add(m_skipButton);
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		return list;
	}
}
