/*
 * Modal search-progress window: Create builds it from a prefab, the caller runs a search coroutine
 * on it through SeartingStart, and Update animates trailing dots after the base text. Awake sizes
 * its collider to the whole UI root and focuses the break button, and clicking the child with the
 * break button's name sets the interruption flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartySearchingWindow : UiPanelControl
{
	public enum SearchResult : byte
	{
		Faild		= 0,		///< 失敗
		OK,						///< 成功
		Break,					///< 中断
		NotExist,				///< 該当パーティが無い
	}
	
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BreakButtonLabel;
	[SerializeField]
	private UILabel m_TextLabel;
	[SerializeField]
	private UILabel m_SearchingLabel;
	[SerializeField]
	private UISprite m_SearchingSprite;
	[SerializeField]
	private BoxCollider m_Collider;
	
	/// <summary>
	/// The dot count cycles 0..DOT_MAX-1, so at most three dots are shown.
	/// </summary>
	private readonly int DOT_MAX = 4;
	private readonly float DOT_INTERVAL = 0.7f;
	private readonly char DOT_CHAR = '・';
	
	private float m_DotTimer;		///< 検索インジケータの文字表示間隔
	private int m_DotCount;			///< 検索中表示の.カウント
	private bool m_InterruptionFlag;	///< 中断命令（待機時間中断の為）
	
	/// <summary>
	/// Kept apart from the label so each tick rebuilds the dots from the undotted text.
	/// </summary>
	private string m_BaseText = string.Empty;
	
	/// <summary>
	/// A search routine gets the callback for its result, a loop count and two timings, and runs as
	/// a coroutine on this window.
	/// </summary>
	public delegate IEnumerator SearchingHandler<T>(Action<T> dst, int roop_count, float limitTime, float waitTime);
	public Action<SearchResult, PartyAcceptInfo[]> m_Result;
	
	public string TitleText { 
		set { m_TitleLabel.text = value; }
	}
	
	public string BreakButtonText {
		set { m_BreakButtonLabel.text = value; }
	} 
	
	public string MessageText {
		set { m_TextLabel.text = value; }
	} 
	
	public string SearchingText {
		set { 
			m_BaseText = value;
			m_SearchingLabel.text = m_BaseText;
		}
	}
	
	//	生成
	public static PartySearchingWindow Create( Action<SearchResult, PartyAcceptInfo[]> result )
	{
		PartySearchingWindow wind = CommonApiBase.CreateUi("02_Common", "PartySearchingWindows_5x3B@2DCol").GetComponent<PartySearchingWindow>();
		// This overload stores the result callback; the parameterless one below leaves m_Result
		// null.
		wind.m_Result = result;
		return wind;
	}
	
	//	params for Party . クエスト受注から戻った時用
	public static PartySearchingWindow Create()
	{
		PartySearchingWindow wind = CommonApiBase.CreateUi("03_Menu", "15_PartySearchWindow").GetComponent<PartySearchingWindow>();
		return wind;
	}
	
	//	コライダー調整
	void ColliderSet()
	{
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
	}
	
	protected override void Awake()
	{
		base.Awake();
		ColliderSet();
		SetFocus();
	}

	private void Update()
	{
		m_DotTimer += Time.deltaTime;
		// Each time more than 0.7 s has built up, the count advances 0,1,2,3 then back to 0, so
		// the label reads base, base・, base・・, base・・・.
		if( m_DotTimer > DOT_INTERVAL ) {
			m_DotTimer = 0.0f;
			m_DotCount ++;
			if( m_DotCount >= DOT_MAX ) {
				m_DotCount = 0;
			}
			m_SearchingLabel.text = m_BaseText;
			int i;
			for( i=0; i<m_DotCount; ++i ) {
				m_SearchingLabel.text += DOT_CHAR;
			}
		}
	}
	
	//	呼び出し
	public Coroutine SeartingStart<T>(SearchingHandler<T> method, Action<T> dst, int roop_count, float limitTime, float waitTime)
	{
		// Returns the Coroutine so the caller can yield on it or stop it; Unity ends it if this
		// window is destroyed.
		return StartCoroutine(method(dst, roop_count, limitTime, waitTime));
	}

	// over write
	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}
	virtual protected IEnumerator OnClickTask( GameObject component )
	{
		// Only this child name counts as the break button; any other click just finishes after one
		// frame.
		if( component.name == "15_PartyObject2x5@1Button" ) {
			m_InterruptionFlag = true;
		}
		yield return null;
	}
	//==================================================
	//!	@brief
	//!			フォーカス
	//**************************************************
	private void SetFocus()
	{
		//	フォーカスコンポーネント
		UIFocusableComponent.CreateAndSetFocus(
			new GameObject[] {
				m_BreakButtonLabel.transform.parent.gameObject
			},
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject
		);
	}
}
