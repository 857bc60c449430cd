/*
 * Shows a window where the player picks one fixed chat phrase and sends it either as WVWFIXED or
 * as WVWFIXED_AREA chat. Awake sets up the labels and builds two phrase dictionaries by probing
 * string-table keys with numeric suffixes. The Start coroutine shows a first-time guide, creates
 * ten bars and fills them through Update_Bar. Update_Bar lays out one page of the dictionary for
 * the current kind and highlights that page's first bar. Clicks are handled one at a time by
 * OnClickTask, and the OK path waits for a separate confirmation window before sending by
 * WordIndex.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// 固定チャット選択ウィンドウ
/// </summary>
public class WvWFixedChatSelectWindow : UiPanelControl
{

	//---------------------------------------------
	// public enum宣言

	/// <summary>
	/// 固定文選択種別
	/// </summary>
	public enum SELECT_KIND
	{
		/// <summary>
		/// MAP sends as WVWFIXED_AREA and uses the map dictionary, while WORLD sends as WVWFIXED
		/// and uses the world dictionary.
		/// </summary>
		MAP = 0,
		WORLD = 1, 
	}




	//---------------------------------------------
	// シリアライズ項目

	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField]		private UILabel m_TitleLabel;
	/// <summary>
	/// OKボタンラベル
	/// </summary>
	[SerializeField]		private UILabel m_OKButtonLabel;
	/// <summary>
	/// ボタン閉じるラベル
	/// </summary>
	[SerializeField]		private UILabel m_CloseButtonLabel;
	/// <summary>
	/// 固定押し分けラベル
	/// </summary>
	[SerializeField]		private UILabel m_SelectButtonLabel;

	/// <summary>
	/// リストパネル
	/// </summary>
	[SerializeField]	private ScrollBarPanel_lambda		m_BarScrollPanel	= null;
	/// <summary>
	/// ページコントローラ
	/// </summary>
	[SerializeField]	private BarPageControl		m_BarPageCtrl		= null;



	//---------------------------------------------
	// 内部変数

	/// <summary>
	/// リストバー
	/// </summary>
	private System.Collections.Generic.List<WvWFixedChatSelectBar>	m_BarList;
	/// <summary>
	/// This is the highlighted bar whose WordIndex OK would send. Update_Bar resets it to the first
	/// visible bar, or to null on an empty page, and OK does nothing while it is null.
	/// </summary>
	private WvWFixedChatSelectBar									m_SelectBar;
	/// <summary>
	/// This is never assigned before the first toggle, so it starts as MAP, the enum's zero value;
	/// Kettei_button flips it between the two kinds.
	/// </summary>
	private SELECT_KIND												m_SelectKind;

	/// <summary>
	/// Keys are the numeric suffixes of the string-table entries, so they can skip numbers where an
	/// entry's text was empty.
	/// </summary>
	private CompactDictionary<int, string>		m_WordDicWorld;
	private CompactDictionary<int, string>		m_WordDicMap;

	/// <summary>
	/// This stays true for the whole of OnClickTask, including while the confirmation window is
	/// open, so OnChildClick and OnBackKey ignore input during that time.
	/// </summary>
	private bool	m_IsClickDisable;




	//---------------------------------------------
	// Dynamic

	/// <summary> ウィンドウ生成 </summary>
	public static WvWFixedChatSelectWindow Create()
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "RvR_Hikidasi_UI").GetComponent<WvWFixedChatSelectWindow>();
		return window;
	}





	//---------------------------------------------
	// Unity系

	/// <summary>
	/// 生成と同時に起動する
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// WvW fixed chat: the window holds no focus; the back key reaches it by its inputEvent.
		inputEvent += BackEvent;

		UIManager.MainUIVisible = false;

		// Pages are 1-based: Update_Bar computes the first entry as (NowPage - 1) times the bar
		// count.
		m_BarPageCtrl.NowPage = 1;
		m_BarList = new System.Collections.Generic.List<WvWFixedChatSelectBar>();
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			Update_Bar();
		};

		m_TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.ColosseumFixedWindow_Title);
		m_OKButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.ColosseumFixedWindow_Ok);
		m_CloseButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.COMMON_close);
		// The button shows the current kind, which starts as MAP.
		m_SelectButtonLabel.text	= GetStringSelectKind();

		// For example, this reads wvw_fixed_world_1, wvw_fixed_world_2 and so on, until a suffix
		// has no matching enum member.
		m_WordDicWorld	= GetWordDictionary("wvw_fixed_world_");
		m_WordDicMap	= GetWordDictionary("wvw_fixed_map_");
	}

	/// <summary>
	/// ここを通ってdestroyされます
	/// </summary>
	private void Delete()
	{
		UIManager.MainUIVisible			= true;
		// Both flags are restored before the object is destroyed, so after the Destroy call runs,
		// nothing further should touch this window.
		SceneManager.invalidGamePlay	= false;

		m_BarScrollPanel.AllBarDestroy();
		m_BarList = null;

		GameObject.Destroy( this.gameObject );
	}

	/// <summary>
	/// 開始時に呼出
	/// </summary>
	private IEnumerator Start()
	{
		// 準備中は画面外へ移動
		var startPos	= this.gameObject.transform.localPosition;
		var takePos		= startPos;
		// The window stays 5000 units off to the side while the guide and bars are prepared, and
		// returns to startPos once the first page is filled.
		takePos.x += 5000f;
		this.gameObject.transform.localPosition = takePos;

		// 初回のみ案内を表示
		var prefsKey		= "RvR_chatconfig_selectbar_idx";
		// GetInt returns 0 when the key is absent, so the guide appears only until the value 1 is
		// stored below.
		var initLoadSelect	= PlayerPrefs.GetInt( prefsKey );
		if( initLoadSelect == 0 )
		{
			yield return CommonApiBase.MessageBoxStart(
				() => 
				{
				},
				StringTable.GetStringTable( StringTable.TableData.ColosseumFixedWindow_Title ),
				StringTable.GetStringTable( StringTable.TableData.MsgBox_wvw_comment_plz_choose ),
				true
			);

			initLoadSelect = 1;
			PlayerPrefs.SetInt( prefsKey, initLoadSelect );
		}

		// バー生成
		if( m_BarList.Count == 0 )
		{
			// This creates ten bars and takes the created list through the callback, replacing the
			// empty list made in Awake.
			m_BarScrollPanel.CreateAndSetBar<WvWFixedChatSelectBar>(
				(bar, idx) =>
				{
					bar.name		= "WvWFixedChatSelectBar";
				},
				(list) => 
				{
					m_BarList	= list;
				},
				10,
				WvWFixedChatSelectBar.ResPath,
				this );
		}

		Update_Bar();

		this.gameObject.transform.localPosition = startPos;
	}


	/// <summary>
	/// 子オブジェクトのクリック
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		if ( !m_IsClickDisable ) {
			StartCoroutine( OnClickTask( component ) );
		}
	}
	private IEnumerator OnClickTask( GameObject component )
	{
		// 処理中はクリック無効
		m_IsClickDisable = true;

		// Buttons and bars are told apart only by their GameObject names.
		if ( component.name == "OK_button" ) {

			if ( m_SelectBar != null ) {
				var isYesSelectBar	= false;

				// 確認中は画面外へ移動
				var startPos	= gameObject.transform.localPosition;
				var takePos		= startPos;
				takePos.x += 5000f;
				gameObject.transform.localPosition = takePos;

				//---------------------------------
				// 確認

				string confirmMessage	= StringTable.GetStringTable( StringTable.TableData.MsgBox_ColosseumFixed_CheckSelected2 );
				// WORLD joins CheckSelected2 and CheckSelected3 with a newline, while MAP replaces
				// the message with CheckSelected1.
				if ( m_SelectKind == SELECT_KIND.WORLD ) {
					confirmMessage = confirmMessage + "\n" + StringTable.GetStringTable( StringTable.TableData.MsgBox_ColosseumFixed_CheckSelected3 );
				}
				else {
					confirmMessage = StringTable.GetStringTable( StringTable.TableData.MsgBox_ColosseumFixed_CheckSelected1 );
				}

				WvWFixedChatConfirmWindow confirm	= WvWFixedChatConfirmWindow.Create( ( res )=> { isYesSelectBar = res; }, 
																						StringTable.GetStringTable( StringTable.TableData.MsgBox_ColosseumFixed_ConditionCheck ),
																						m_SelectBar.NameLabel.text,
																						confirmMessage,
																						StringTable.GetStringTable( StringTable.TableData.ColosseumFixedWindow_Ok ),
																						StringTable.GetStringTable( StringTable.TableData.COMMON_cancel ) );
				// This polls until the confirm window object is destroyed (Unity's == treats
				// destroyed objects as null), by which time the callback has set isYesSelectBar.
				while ( confirm != null ) {
					yield return null;
				}

				// チャット送信
				if( isYesSelectBar )
				{
					if ( m_SelectKind == SELECT_KIND.WORLD )
					{
						// Only the phrase key is sent, not the label text.
						CommonApi.ChatSay( ChatType.WVWFIXED, m_SelectBar.WordIndex );
					}
					else if ( m_SelectKind == SELECT_KIND.MAP )
					{
						CommonApi.ChatSay( ChatType.WVWFIXED_AREA, m_SelectBar.WordIndex );
					}
				}

				gameObject.transform.localPosition = startPos;
			}

		} else if ( component.name == "Close_button" ) {

			Delete();
			// This leaves before m_IsClickDisable is reset, because Delete has already destroyed
			// the window.
			yield break;

		} else if ( component.name == "Kettei_button" ) {

			if ( m_SelectKind == SELECT_KIND.WORLD ) {
				m_SelectKind = SELECT_KIND.MAP;
			}
			else {
				m_SelectKind = SELECT_KIND.WORLD;
			}

			// This goes back to page 1 because the other dictionary may have fewer pages than the
			// current page number.
			m_BarPageCtrl.NowPage = 1;
			Update_Bar();

			m_SelectButtonLabel.text	= GetStringSelectKind();

		} else if ( component.name == "WvWFixedChatSelectBar" ) {

			var bar = component.GetComponent<WvWFixedChatSelectBar>();
			if ( bar != null ) {
				SelectBar_Set( bar );
			}
		}

		m_IsClickDisable = false;
	}

	/// <summary>
	/// バックボタン動作
	/// </summary>
	public override void OnBackKey()
	{
		// The back key is ignored while a click is being handled, for example while the
		// confirmation is open.
		if( m_IsClickDisable )
		{
			return;
		}

		Delete();
	}





	//---------------------------------------------
	// private function

	/// <summary>
	/// バー共通処理
	/// </summary>
	private void Update_Bar()
	{
		// 表示する辞書
		CompactDictionary<int, string> dic 	= null;
		if( m_SelectKind == SELECT_KIND.WORLD )
		{
			dic			= m_WordDicWorld;
		}
		else
		{
			dic			= m_WordDicMap;
		}

		// ページ先頭のインデックス
		int idx = (m_BarPageCtrl.NowPage - 1) * m_BarList.Count;

		for( int i = 0; i < m_BarList.Count; ++i )
		{
			 m_BarList[i].gameObject.SetActive( false );
		}

		// The highlight is cleared before refilling, so a page with no entries leaves nothing
		// selected.
		SelectBar_Set( null );

		bool isNewBar = false;
		int count = 0;
		int barIdx = 0;
		foreach( var w in GenericDictionaryExtention.GetEnumerable( dic ) )
		{
			// count is the 1-based position of w in the enumeration, which is compared against the
			// number of entries to skip.
			count++;
			if( count <= idx )
			{
				continue;
			}

			if( barIdx >= m_BarList.Count )
			{
				break;
			}

			if( !isNewBar )
			{
				SelectBar_Set( m_BarList[barIdx] );
				isNewBar = true;
			}

			m_BarList[barIdx].gameObject.SetActive( true );
			// The shown number is the entry's position in the list, while w.Key is the
			// string-table suffix, and the two differ once an empty entry was skipped.
			m_BarList[barIdx].SetParameter( idx + barIdx + 1, w.Key, w.Value );
			barIdx++;
		}

		// The maximum page is recomputed from the current dictionary's entry count and the ten
		// bars per page.
		m_BarPageCtrl.CalcMaxPage( dic.Count, m_BarList.Count );
		m_BarScrollPanel.ScrollReset( false );
	}

	/// <summary>
	/// 単語辞書取得
	/// </summary>
	private CompactDictionary<int, string> GetWordDictionary(string name)
	{
		var dictionary = new CompactDictionary<int, string>();
		var idx		= 1;

		while(true)
		{
			var key = name + idx.ToString();

			// Probing stops at the first missing suffix, so entries past a gap in the numbering
			// are never read, whereas an empty text is only skipped.
			if( !System.Enum.IsDefined( typeof( StringTable.TableData ), key ) )
			{
				break;
			}

			var dataTable	= (StringTable.TableData)System.Enum.Parse( typeof( StringTable.TableData ), key );
			var wordStr		= StringTable.GetStringTable( dataTable );

			// 空文字は飛ばす
			if( wordStr == string.Empty )
			{
				idx++;
				continue;
			}

			GenericDictionaryExtention.Add( dictionary, idx, wordStr );

			idx++;
		}


		return dictionary;
	}


	/// <summary>
	/// 固定押し分けラベル取得
	/// </summary>
	private string GetStringSelectKind()
	{
		SELECT_KIND kind = m_SelectKind;
		switch ( kind ) {
		case SELECT_KIND.MAP:
			return StringTable.GetStringTable( StringTable.TableData.ColosseumFixedWindow_ButtonMap );

		case SELECT_KIND.WORLD:
			return StringTable.GetStringTable( StringTable.TableData.ColosseumFixedWindow_ButtonWorld );
		}


		// This is reached only for a value that is neither MAP nor WORLD.
		return string.Empty;
	}

	/// <summary>
	/// 選択Bar処理
	/// </summary>
	private void SelectBar_Set(WvWFixedChatSelectBar bar)
	{
		// 存在しているならselectからはずす
		if( m_SelectBar != null )
		{
			// The previous bar is returned to its normal color before the new one is highlighted;
			// passing null only clears the highlight.
			m_SelectBar.ChangeNormalColor();
		}

		// 選択したものを登録する
		m_SelectBar			= bar;
		if( m_SelectBar != null )
		{
			m_SelectBar.ChangeSelectColor();
		}
	}
}
