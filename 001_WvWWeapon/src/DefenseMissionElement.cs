/**
 * 防衛戦ミッションデータ情報
 */
public class DefenseMissionElement {
	///////////////////////////////////////////////////////////
	// 定数.
	///////////////////////////////////////////////////////////
	// 表示タイプ
	public enum DispType : byte {
		/// <summary>
		/// disp_type and mission_type are held as bytes; the is... properties below compare them
		/// against these enum values.
		/// </summary>
		ALWAYS = 0,
		CLEAR,
		DISABLE,
	}
	
	public enum MissionType : byte
	{
		INVALID = 0,
		MUST,                 // 必須(必ずクリアしなければいけない)
		DEFEAT_MOB,           // 通常MOB討伐
		DEFENSE,              // ディフェンスで生き残る(Leave以外)
		MULTI_MISSON,         // 複合ミッション
	}

	///////////////////////////////////////////////////////////
	// 変数.
	///////////////////////////////////////////////////////////
	public int id;
	public int defense_id;
	public string name;
	public byte disp_type;
	public byte mission_type;

	public bool isAlwaysDispType{
		get {
			return disp_type == (int)DispType.ALWAYS;
		}
	}

	public bool isClearDispType{
		get {
			return disp_type == (int)DispType.CLEAR;
		}
	}

	public bool isDisableDispType{
		get {
			return disp_type == (int)DispType.DISABLE;
		}
	}

	/// <summary>
	/// Only MUST counts as required here; DEFEAT_MOB, DEFENSE and MULTI_MISSON all give false.
	/// </summary>
	public bool isMustMissionType{
		get {
			return mission_type == (int)MissionType.MUST;
		}
	}

	/**
	 * [コンストラクタ]
	 */
	public DefenseMissionElement(){
		id = 0;
		defense_id = 0;
		name = string.Empty;
		// A new element is always displayed and has no mission type until Create overwrites these
		// fields.
		disp_type = (int)DispType.ALWAYS;
		mission_type = (int)MissionType.INVALID;
	}

	/**
	 * 文字列表現で返却.
	 */
	public override string ToString(){
		string strWork = string.Empty;
		strWork += string.Format("id:{0} defense_id:{1} name:{2} disp_type:{3} mission_type:{4}\n",
								 id, defense_id, name, (DispType)this.disp_type, (MissionType)this.mission_type);
		return strWork;
	}
}
