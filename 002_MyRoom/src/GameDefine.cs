/// <summary>
/// ゲーム内で決まっている名前.
/// </summary>
public static class GameDefine
{
	/// <summary>プレイヤーのモデルの中のオブジェクト名.</summary>
	public static class Gobj
	{
		/// <summary>合成したメッシュを持つ子.</summary>
		public const string PLAYER_ROOT = "default_mtrl_mesh_merge_info";
		/// <summary>その下の体のメッシュ.</summary>
		public const string PLAYER_BODY = "f_body_all_M_md05";
	}
}
