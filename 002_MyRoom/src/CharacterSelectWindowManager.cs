/*
 * Builds the character selection screen and owns its text table. Awake fills m_TextDict from
 * StringTable before Start runs, so the table is ready by the time the window receives this
 * manager. Start is a coroutine that shows the loading window and waits for the settings task. It
 * then loads the background map, adjusts the main camera and creates the CharacterSelectWindow UI,
 * handing it this manager, before closing the loading window. CloseAll needs CreateWindow to have
 * run, because it uses the window fields that CreateWindow sets.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//-----------------------------------
// キャラクター選択画面のウィンドウ管理
// (背景共通Mapで呼ばれて切替)
//-----------------------------------
public class CharacterSelectWindowManager : MonoBehaviour
{
	// キャラ選択画面at座標系に置くMap
	public const string map_prefab_name = "CharaSelectMap/CharaSelectMap";
	/// <summary>
	/// Path of the camera inside the instantiated map; Unity names an Instantiate copy after its
	/// prefab with "(Clone)" appended.
	/// </summary>
	public const string map_camera_name = "CharaSelectMap(Clone)/CS0001_Main_Camera";

	//テキストキー
	public enum TEXT_KEY
	{
		/// <summary>
		/// Each member's int value is its key in m_TextDict. TextLoad creates one entry per member,
		/// so a new member reads as an empty string until it gets its own assignment there.
		/// </summary>
		FIRST_LOGIN_TITLE,      //初回ログインの時に表示するタイトル
		FIRST_LOGIN_MSG,        //初回ログインの時に表示する説明メッセージ
		NEW_CREATE_BAR_NAME,    //名前の後につける単語
		CHR_SELECT_TITLE,       //キャラクター選択
		DELETE_BUTTON,          //削除する
		DELETE_TITLE,           //削除確認
		DELETE_CANCEL_BUTTON,   //削除をやめる
		DELETE_CONP,            //登録されている{0}を削除しますか？
		DELETE_CONFIRM_A,       //一度削除したキャラクターは復元できません。
		DELETE_CONFIRM_B,       //本当に削除する場合は、
		DELETE_CONFIRM_C,       //作成したキャラクターの[FF0000]名前を半角で入力[ffffff]
		DELETE_CONFIRM_D,       //してください。
		DELETE_CONFIRM_E,       //・名前
		TITLE_BUTTON,           //タイトルへ戻る
		TITLE_TITLE,            //タイトルへ戻る
		TITLE_SHIFT,            //タイトル画面に戻りますか？
		LOGIN_BUTTON,           //キャラクターでログイン
		YES,                    //はい
		NO,                     //いいえ
		OK,                     //OK
	};

	/// <summary>
	/// Stays null until CreateWindow runs near the end of Start.
	/// </summary>
	UnityEngine.GameObject m_CharacterSelectWindowObj;
	CharacterSelectWindow m_CharaSelWindowCom;
	
	// 文字列データキー以外の文字列テーブル
	public CompactDictionary<int, string> m_TextDict;

	// テキストロードの開始
	private void TextLoad()
	{
		// テーブルの容量が多分足りないので動的生成
		m_TextDict = new CompactDictionary<int, string>();
		// Seeds keys 0 to member count minus one (0 to 19 for the 20 members) with empty strings,
		// so every key exists before the indexer assignments below.
		for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
		{
			m_TextDict.Add(i, string.Empty);
		}
		m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_TITLE]		= StringTable.GetStringTable(StringTable.TableData.CHR_FIRST_SELECT_TITLE);
		m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_MSG]			= StringTable.GetStringTable(StringTable.TableData.CHR_FIRST_SELECT_MSG);
		m_TextDict[(int)TEXT_KEY.NEW_CREATE_BAR_NAME]		= StringTable.GetStringTable(StringTable.TableData.CHR_FIRST_SELECT_NAME);
		m_TextDict[(int)TEXT_KEY.CHR_SELECT_TITLE]			= StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_TITLE);
		m_TextDict[(int)TEXT_KEY.DELETE_BUTTON]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_BUTTON);
		m_TextDict[(int)TEXT_KEY.DELETE_TITLE]				= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_TITLE);
		m_TextDict[(int)TEXT_KEY.DELETE_CANCEL_BUTTON]		= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CANCEL_BUTTON);
		m_TextDict[(int)TEXT_KEY.DELETE_CONP]				= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CON_P);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_A]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CONFIRM_A);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_B]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CONFIRM_B);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_C]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CONFIRM_C);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_D]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CONFIRM_D);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_E]			= StringTable.GetStringTable(StringTable.TableData.CHR_DELETE_CONFIRM_E);
		m_TextDict[(int)TEXT_KEY.TITLE_BUTTON]				= StringTable.GetStringTable(StringTable.TableData.CHR_TITLE_RETURN_BUTTON);
		m_TextDict[(int)TEXT_KEY.TITLE_TITLE]				= StringTable.GetStringTable(StringTable.TableData.CHR_TITLE_RETURN);
		m_TextDict[(int)TEXT_KEY.TITLE_SHIFT]				= StringTable.GetStringTable(StringTable.TableData.CHR_TITLE_RETURN_MSG);
		m_TextDict[(int)TEXT_KEY.LOGIN_BUTTON]				= StringTable.GetStringTable(StringTable.TableData.CHR_LOGIN_BUTTON);

		// These three entries come from the shared SYS_ strings rather than the CHR_ ones.
		m_TextDict[(int)TEXT_KEY.YES]						= StringTable.GetStringTable(StringTable.TableData.SYS_YES);
		m_TextDict[(int)TEXT_KEY.NO]						= StringTable.GetStringTable(StringTable.TableData.SYS_NO);
		m_TextDict[(int)TEXT_KEY.OK]						= StringTable.GetStringTable(StringTable.TableData.SYS_OK);
	}

	// 初期化処理
	private void Awake()
	{
		// テクスト読み込み
		TextLoad();
	}

	//------------------------------------
	// ロード処理
	private IEnumerator Start()
	{
		// サーバー接続中の待機
		NetManager.inst.CreateLoadingWindow(false);
		// Resets the progress shown while the settings task is awaited.
		NetManager.inst.progress_current = 0;

		// 設定一覧の取得完了を待つ
		yield return CommonUtil.CheckTorrelixSettingTask();

		// 疑似進捗　マックスにしてから取得開始
		NetManager.inst.progress_max = 0;
		// A max of 0 keeps the pseudo progress from looking finished while the map loads.
		NetManager.inst.progress_current = 0;

		// 背景画面への切替(特殊ロード画面中の切替)
		yield return LoadBackMap();

		// UIの生成
		CreateWindow();

		// 疑似進捗　完了状態へ
		NetManager.inst.progress_max = 1;
		// Setting current equal to max (1 of 1) marks the load as complete just before the loading
		// window closes.
		NetManager.inst.progress_current = NetManager.inst.progress_max;

		// ロード画面の終了
		NetManager.inst.DestroyLoadingWindow();
	}
	private void CreateWindow()
	{
		//---------------------
		// キャラクター選択画面
		m_CharacterSelectWindowObj = CommonApi.CreateUi("InGame/Prefab/CharacterSelectWindow","CharacterSelectWindow");
		// The prefab must carry a CharacterSelectWindow component, or the calls below throw
		// NullReferenceException.
		m_CharaSelWindowCom = m_CharacterSelectWindowObj.GetComponent<CharacterSelectWindow>();
		// Keeps the x and y from the prefab and forces z to 0.
		m_CharacterSelectWindowObj.transform.localPosition = new Vector3( m_CharacterSelectWindowObj.transform.localPosition.x, m_CharacterSelectWindowObj.transform.localPosition.y, 0.0f);
		// Gives the window a back-reference, through which it can reach m_TextDict and CloseAll.
		m_CharaSelWindowCom.SetMane(this);
	}
	//------------------------------------
	// 画面の削除
	public void CloseAll()
	{
		// The window's character objects are removed through its component first, while that
		// component still exists.
		m_CharaSelWindowCom.DeleteCharacterObj();

		DestroyImmediate(m_CharacterSelectWindowObj);
		// Destroying its own GameObject also ends this manager, so nothing may run on it after
		// this call.
		DestroyImmediate(gameObject);
	}

	///----------------
	/// 背景部分のロード
	private IEnumerator LoadBackMap()
	{
		// 明示的な背景用のマップ読み込み
		var ase = Resources.Load(map_prefab_name);
		// The clone is not stored, so nothing in this class keeps a reference to the map.
		Instantiate(ase);
		
		// カメラのレイヤー切替
		var camera = Camera.main;
		// Clears five UI layer bits from the main camera's culling mask so it stops rendering
		// those layers. For example, if UI were layer 5, bit 32 would be cleared and the other
		// bits kept.
		camera.cullingMask &= ~((1 << TorrelixLayerMask.inst.UGUI) | (1 << TorrelixLayerMask.inst.UI) | (1 << TorrelixLayerMask.inst.WORK) | (1 << TorrelixLayerMask.inst.FULLSCREEN_UI) | (1 << TorrelixLayerMask.inst.OVERLAY_UI));
		
		// 初回ログイン用のカメラに音がつかないのでログインフラグ切って外す
		camera.GetComponent<AudioListener>().enabled = false;

		// ライト入れ直し
		PlayerController.inst.SetLightDirection();

		// Ends at once. Start still awaits it with yield return, so the map setup finishes before
		// CreateWindow.
		yield break;
	}
}
