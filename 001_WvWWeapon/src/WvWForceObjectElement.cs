using UnityEngine;

/// <summary>
/// 強制配置オブジェクト要素.
/// </summary>
public class WvWForceObjectElement
{
	public int field_no;            // フィールド番号
	/// <summary>
	/// Placement type stored as a raw int.
	/// </summary>
	public int force_type;          // 配置タイプ.
	public string resource_path;    // リソースパス名
	public Vector3 position;        // 配置座標
	public Quaternion rotation;     // 配置オブジェクト回転
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WvWForceObjectElement()
	{
	}
}
