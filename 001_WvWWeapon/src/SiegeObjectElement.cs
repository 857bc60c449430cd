using UnityEngine;

/// <summary>
/// The fields are read by SiegeObjectData.ReadElement in this declaration order, so the file layout
/// follows that order.
/// </summary>
[System.Serializable]

/// <summary>
/// 拡張用：議会場オブジェクトデータ
/// </summary>
public class SiegeObjectElement {
	public const string CORE      = "Core";		        // コア番号
	public const string GateDef   = "GateDef";		    // 門番号
	public const string RegenePoint   = "RegenePoint";	// リスポーン番号
	public const string Gardian   = "Gardian";	        // Gardian番号
	public const string GuildGardian= "GuildGardian";	// GuildGardian番号
	
	public int id;                     // 識別ID
	public string var_name;            // var名
	public int fieldNo;                // フィールド
	public Vector3 pos;                // 座標
	public float rot;                  // 向き
	public int portalNo;               // ポータル番号
	public int MobNo;                  // モブ番号
	public string ex_attrA;            // 拡張アトリビュート
	public string ex_attrB;            // 拡張アトリビュート

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SiegeObjectElement()
	{
	}
}
