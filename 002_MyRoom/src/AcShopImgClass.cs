using UnityEngine;

/// <summary>
/// AcShop画像管理クラス
/// </summary>
public class AcShopImgClass
{
	public UIAtlas atlas;			// アトラス
	public string path;				// 画像のパス
	public string atlas_name;		// AtlasのPrefab名
	public ImgType img_type;		// 画像タイプ
	public int value;				// 画像タイプごとの値
	public bool is_loading;			// 読み込み中かどうか
	public int rev;					// 画像のリビジョン番号
	public int chache_rev;			// キャッシュのリビジョン番号

	/// <summary>
	/// This constructor leaves atlas, path and atlas_name null and registers no event.
	/// </summary>
	public AcShopImgClass(){}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="in_at">アトラス</param>
	/// <param name="in_path">パス</param>
	/// <param name="in_at_name">AtlasのPrefab名</param>
	/// <param name="in_type">画像タイプ</param>
	/// <param name="in_val">値</param>
	/// <param name="in_loading">読み込み中かどうか</param>
	/// <param name="in_rev">画像のリビジョン番号</param>
	/// <param name="in_chache_rev">キャッシュのリビジョン番号</param>
	/// <param name="action_eve">画像処理の終了時に実行するイベント</param>
	public AcShopImgClass(UIAtlas in_at,
						  string in_path,
						  string in_at_name,
						  ImgType in_type,
						  int in_val,
						  bool in_loading,
						  int in_rev,
						  int in_chache_rev,
						  ActionEventHandler action_eve)
	{
		atlas = in_at;
		path  = in_path;
		atlas_name = in_at_name;
		img_type = in_type;
		value = in_val;
		is_loading = in_loading;
		rev = in_rev;
		chache_rev = in_chache_rev;
		// A null action_eve leaves the event unchanged, so EventRun then does nothing.
		action_event += action_eve;	// イベントの登録
	}

	/// <summary>
	/// 画像処理の終了時に実行するイベントの参照列
	/// </summary>
	public event ActionEventHandler action_event = null;

	/// <summary>
	/// 登録されたイベントを実行
	/// </summary>
	public void EventRun()
	{
		// The null check is needed because the event stays null until a handler is added, and
		// invoking a null event throws. Handlers run in the order they were added.
		if (action_event != null)
		{
			action_event(this);
		}
	}

	/// <summary>
	/// 画像タイプ
	/// </summary>
	public enum ImgType
	{
		Category,
		Banner,
		Icon,
	}

	/// <summary>
	/// リスナー共通で利用するイベントの参照型
	/// </summary>
	/// <param name="img">画像管理クラス</param>
	public delegate void ActionEventHandler(AcShopImgClass img);
}
