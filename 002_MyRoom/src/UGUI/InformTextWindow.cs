/*
 * Shows short stacked notification texts in one shared panel that is created on demand and
 * destroyed after its last text is gone. Static ShowText reuses the live window, or creates one
 * when there is none or the current one is closing. It clones a hidden template text and starts
 * one coroutine per text. Each coroutine registers its entry, grows and fades the text in, waits
 * three unscaled seconds or while the text is marked persistent, fades and shrinks it, and closes
 * the panel when none remain. The item-gain helpers build localized messages and pass them to
 * ShowText.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI {
using uTools;

public class InformTextWindow : UIPanel {
	//============================================================================
	// class
	//============================================================================
	private class Contents {
		public Text text{ get; set; }
		/// <summary>
		/// Holds a deadline in unscaled seconds, not a duration; ContentsTask sets it to
		/// Time.unscaledTime + CONTENTS_LIFE_TIME once the text is fully shown.
		/// </summary>
		public float elapsedTime{ get; set; }

		/// <summary>
		/// While true, the wait loop in ContentsTask keeps going even after the deadline has
		/// passed.
		/// </summary>
		public bool isPersistence{ get; set; }
	}


	//============================================================================
	// const
	//============================================================================
	private static readonly string UI_PATH = "UIPrefab/Board/InformTextWindow";	// UIプレハブパス

	/// <summary>
	/// Measured against Time.unscaledTime, so changing Time.timeScale does not lengthen or shorten
	/// it.
	/// </summary>
	private const float CONTENTS_LIFE_TIME = 3.0f;	// 表示の持続時間
	private const float SIZE_TWEEN_DURATION = 0.2f;	// パネルのサイズ変化にかける時間
	private const float ALPHA_TWEEN_DURATION = 0.4f;	// パネルのアルファ変化にかける時間


	//============================================================================
	// variable(SerializeField)
	//============================================================================
	[SerializeField] private RectTransform	parentTrans = null;		// コンテンツ親
	/// <summary>
	/// Create deactivates this template so it never shows itself; each clone made from it is
	/// activated in GenerateContents.
	/// </summary>
	[SerializeField] private GameObject		originTextObj = null;	// テキストオリジナルオブジェクト


	//============================================================================
	// variable
	//============================================================================
	// shared
	private static InformTextWindow instance = null;	// インスタンス

	// member
	private List<Contents>	contentsList = null;	// コンテンツリスト
	/// <summary>
	/// Set by the first text so the panel's display animation starts only once per window.
	/// </summary>
	private bool			isInit = false;			// 初期表示フラグ
	/// <summary>
	/// Becomes true only after the panel's 0.25 s display finishes; texts added before then skip
	/// their own grow and fade-in animation.
	/// </summary>
	private bool			isDisp = false;			// 表示フラグ
	/// <summary>
	/// Once set, ShowText stops reusing this window and creates a new one, while this one finishes
	/// hiding and destroys itself.
	/// </summary>
	private bool			isQuit = false;			// 削除フラグ


	//============================================================================
	// 関数(static)
	//============================================================================
	//----------------------------------------------------------------------------
	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>インスタンス</returns>
	private static InformTextWindow Create()
	{
		// A new window goes on the OVER_BINBAN canvas layer.
		InformTextWindow window
			= UIUtil.CreateUI<InformTextWindow>( UI_PATH, CanvasManager.Layer.OVER_BINBAN );
		window.originTextObj.SetActive( false );

		return window;
	}


	//============================================================================
	// 関数(イベント)
	//============================================================================
	//----------------------------------------------------------------------------
	/// <summary>
	/// Awake()
	/// </summary>
	private void Awake()
	{
		contentsList	= new List<Contents>();
	}


	//============================================================================
	// 関数(static public)
	//============================================================================
	//----------------------------------------------------------------------------
	/// <summary>
	/// アイテム獲得通知表示
	/// </summary>
	/// <param name="element">表示するアイテム要素</param>
	/// <param name="itemCnt">獲得数</param>
	/// <param name="isGarage">ガレージフラグ</param>
	static public void ShowGainItemWindow( ItemElement element, int itemCnt, bool isGarage )
	{
		// A null element shows nothing and posts nothing to chat.
		if ( element == null ) {
			return;
		}

		string message = element.jpName;

		// A count of 1 or less leaves the bare name; for example, a count of 3 appends "が3" to it.
		if ( itemCnt > 1 ) {
			//　複数個
			message = message + "が" + itemCnt;
		}

		// The garage flag only chooses the format string; the same formatted text goes to both the
		// panel and the chat.
		if ( isGarage ) {
			message = string.Format( StringTable.GetStringTable( StringTable.TableData.S_1169 ), message );
		} else {
			message = string.Format( StringTable.GetStringTable( StringTable.TableData.S_1168 ), message );
		}

		// Rare drops are always shown, in yellow; normal drops are shown only when the saved
		// drop-display setting allows it; the chat message is posted in every case.
		if ( element.IsRareDrop ) {
			//　レアドロの場合
			ShowText( message, false, Color.yellow );
		} else if ( CommonApi.LoadShowDropEnable() ) {
			//　通常ドロップの場合
			ShowText( message, false );
		}

		//　チャットに通知
		Chat.AddSystemMessage( message );
	}

	//============================================================================
	// 関数
	//============================================================================
	//----------------------------------------------------------------------------
	/// <summary>
	/// アイテム獲得通知表示
	/// </summary>
	/// <param name="element">表示するアイテム要素</param>
	/// <param name="itemCnt">獲得数</param>
	static public void ShowGainItemWindow( ItemElement element, int itemCnt )
	{
		// Unlike the overload above, this one also handles a null element by showing a fixed table
		// string, and it posts nothing to chat.
		string message = string.Empty;
		string itemName = string.Empty;
		if ( element != null )
			itemName = element.jpName;

		if ( element == null ) {
			message = StringTable.GetStringTable( StringTable.TableData.S_1164 );
		} else {
			message = itemName;
			if ( itemCnt > 1 ) {
				message = message + "が" + itemCnt;
			}
			message = string.Format( StringTable.GetStringTable( StringTable.TableData.S_1163 ), message );
			// Only a non-null element reports its item number and count to the quest progress
			// tracker.
			SceneManager.questProgressManager.SetTargetItemInfo( element.itemNo, itemCnt );
		}

		ShowText( message, false );
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// テキスト表示
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="isDuplicationCheck">重複チェック</param>
	/// <returns>表示しているテキスト</returns>
	static public Text ShowText( string message, bool isDuplicationCheck )
	{
		return ShowText( message, isDuplicationCheck, Color.white );
	}

	/// <summary>
	/// The message is passed through GetModifiedMessage first, so the duplicate check compares
	/// against the text exactly as it is displayed.
	/// </summary>
	static public Text ShowText( string message, bool isDuplicationCheck, Color textColor ) {
		bool isUsable = false;
		message = UIUtil.GetModifiedMessage( message );

		if( instance != null ) {
			// When a duplicate is found, the existing Text is returned without adding a new entry
			// or resetting its timer.
			if( isDuplicationCheck == true && instance.contentsList.Count > 0 ) {
				for( int i = 0; i < instance.contentsList.Count; ++i ) {
					if( instance.contentsList[i].text.text == message ) {
						return instance.contentsList[i].text;
					}
				}
			}

			if( instance.isQuit == false ) {
				isUsable = true;
			}
		}

		// Unity's overloaded null check treats a destroyed window as null, so a closing or
		// destroyed window is replaced here by a new one.
		if( isUsable == false ) {
			instance = Create();
		}

		// コンテンツ生成
		Contents contents = instance.GenerateContents( message );

		// タスク開始
		instance.StartCoroutine( instance.ContentsTask( contents, textColor ) );

		// Callers keep this Text as the handle for SetTextPersistence and StartFadeOutText.
		return contents.text;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// テキストの表示継続
	/// </summary>
	/// <param name="text">対象テキスト</param>
	static public void SetTextPersistence( Text text )
	{
		// Texts are matched by reference; only the first match is changed, and a text that is not
		// in the list is ignored.
		if( instance == null ) return;

		for( int i = 0; i < instance.contentsList.Count; ++i ) {
			if( instance.contentsList[i].text != text ) continue;

			instance.contentsList[i].isPersistence = true;
			break;
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// テキストのフェードアウト開始
	/// </summary>
	/// <param name="text">対象テキスト</param>
	static public void StartFadeOutText( Text text )
	{
		if( instance == null ) return;

		for( int i = 0; i < instance.contentsList.Count; ++i ) {
			if( instance.contentsList[i].text != text ) continue;

			// Setting the deadline to zero ends the wait loop on its next check, so fade-out
			// starts at once; if this is called while the text is still appearing, ContentsTask
			// later overwrites the deadline with a full lifetime.
			instance.contentsList[i].elapsedTime	= 0.0f;
			instance.contentsList[i].isPersistence	= false;

			break;
		}
	}


	//============================================================================
	// 関数
	//============================================================================
	//----------------------------------------------------------------------------
	/// <summary>
	/// コンテンツ生成
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <returns>コンテンツ</returns>
	private Contents GenerateContents( string message )
	{
		// The template is inactive, so the clone under parentTrans must be activated explicitly.
		GameObject	obj			= UIUtil.CreateUI( originTextObj, parentTrans );
		obj.SetActive( true );

		Contents	contents	= new Contents();
		contents.text = obj.GetComponent<Text>();
		contents.text.text = message;

		return contents;
	}


	//----------------------------------------------------------------------------
	/// <summary>
	/// コンテンツタスク
	/// </summary>
	/// <param name="contents">コンテンツ</param>
	private IEnumerator ContentsTask( Contents contents, Color fontColor )
	{
		// StartCoroutine runs this code up to the first yield before ShowText returns, so the
		// entry is already in the list for duplicate checks and persistence calls.
		contentsList.Add( contents );

		// 初期表示
		if( isInit == false ) {
			isInit = true;

			// The callback marks the panel as shown after 0.25 s; texts that start before then use
			// the quick path.
			StartCoroutine( UIUtil.Display( () => {
				isDisp = true;
			}, gameObject, 0.25f ) );
		}

		// コンテンツ表示
		yield return DisplayContentsTask( contents, fontColor, isDisp == false );

		// 持続時間待機
		contents.elapsedTime = Time.unscaledTime + CONTENTS_LIFE_TIME;
		while( contents.isPersistence || Time.unscaledTime <= contents.elapsedTime ) {
			yield return null;
		}

		// コンテンツ削除
		yield return DestroyContentsTask( contents );

		// オブジェクト情報をリストから削除
		contentsList.Remove( contents );

		// コンテンツが無くなればウィンドウを閉じる
		if( contentsList.Count <= 0 && isQuit == false ) {
			// The flag is set before hiding starts, so any ShowText call made during the hide
			// builds a new window instead of adding to this one.
			isQuit = true;

			StartCoroutine( UIUtil.Hide( () => {
				Destroy( gameObject );
			}, gameObject, 0.25f ) );
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// コンテンツ表示切り替え
	/// </summary>
	/// <param name="contents">コンテンツ</param>
	/// <param name="color">色</param>
	/// <param name="isQuick">切り替え直後表示のフラグ</param>
	/// <returns>コンテンツ</returns>
	private IEnumerator DisplayContentsTask( Contents contents, Color color, bool isQuick = false )
	{
		if( contents == null ) yield break;

		// Waits one frame before the text's preferredHeight is read.
		yield return null;

		if( isQuick == false ) {
			bool isFinished = false;
			// The text starts transparent so it stays invisible while its height grows; only after
			// the height tween ends does the alpha tween run, and its callback releases the wait.
			color.a = 0.0f;
			contents.text.color = color;

			// フェードイン完了まで待機
			TweenMinHeightTask( () =>
			{
				TweenAlphaTask( () => { isFinished = true; }, contents.text, true );
			}, contents.text, true );

			yield return new WaitUntil( () => { return isFinished; } );
		} else {
			// The quick path sets the final minimum height and the full color at once, with no
			// tween.
			LayoutElement element = contents.text.GetOrAddComponent<LayoutElement>();
			element.minHeight = contents.text.preferredHeight;

			contents.text.color = color;
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// コンテンツ削除
	/// </summary>
	/// <param name="contents">コンテンツ</param>
	/// <returns>コンテンツ</returns>
	private IEnumerator DestroyContentsTask( Contents contents )
	{
		if( contents == null ) yield break;

		// This runs the display steps in reverse order: fade out, then shrink the height to zero,
		// then destroy the text object.
		bool isFinished = false;

		// フェードアウト後に縦の長さを縮める
		TweenAlphaTask( () =>
		{
			TweenMinHeightTask( () => { isFinished = true; }, contents.text, false );
		}, contents.text, false );

		// 終了待機
		yield return new WaitUntil( () => { return isFinished; } );

		// オブジェクト削除
		Destroy( contents.text.gameObject );
	}



	//----------------------------------------------------------------------------
	/// <summary>
	/// 縦の長さ補正
	/// </summary>
	/// <param name="callBack">補正終了コールバック</param>
	/// <param name="text">対象テキスト</param>
	/// <param name="isIncrease">増加フラグ</param>
	private void TweenMinHeightTask( UnityAction callBack, Text text, bool isIncrease )
	{
		if( text == null ) return;

		float origin;
		float dist;

		// For example, growing tweens minHeight from 0 to preferredHeight over 0.2 s, and
		// shrinking tweens it from preferredHeight back to 0.
		if( isIncrease == true ) {
			origin = 0.0f;
			dist = text.preferredHeight;
		} else {
			origin = text.preferredHeight;
			dist = 0.0f;
		}
		TweenLayoutElement tween = TweenLayoutElement.Begin( text.gameObject, origin, dist, SIZE_TWEEN_DURATION, 0.0f );
		tween.tweenType = TweenLayoutElement.Element.minHeight;
		// Clears any listeners already on the tween, so only this callback runs when it finishes.
		tween.onFinished.RemoveAllListeners();
		tween.onFinished.AddListener( callBack );
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// アルファの補正
	/// </summary>
	/// <param name="callBack">補正終了コールバック</param>
	/// <param name="text">対象テキスト</param>
	/// <param name="isIncrease">増加フラグ</param>
	private void TweenAlphaTask( UnityAction callBack, Text text, bool isIncrease )
	{
		if( text == null ) return;

		float origin;
		float dist;

		// Alpha goes from 0 to 1 when increasing and from 1 to 0 otherwise, over 0.4 s with no
		// delay.
		if( isIncrease == true ) {
			origin	= 0.0f;
			dist	= 1.0f;
		} else {
			origin	= 1.0f;
			dist	= 0.0f;
		}

		TweenAlpha tween = TweenAlpha.Begin( text.gameObject, origin, dist, ALPHA_TWEEN_DURATION, 0.0f );
		tween.onFinished.RemoveAllListeners();
		tween.onFinished.AddListener( callBack );
	}
}

}	// UGUI
