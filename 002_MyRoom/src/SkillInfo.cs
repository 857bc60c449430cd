using UnityEngine;

/// <summary>
/// スキル情報格納用構造体
/// </summary>
public class SkillInfo
{
	//----------変数----------

	//スキル名
	public string skillName;

	//レベル
	public int skillLevel;

	//消費SP
	public int skillUseSp;

	//消費J-EXP
	public int skillUsejexp;

	//テクスチャ名
	public string textureName;

	//SkillMasterTable参照用ID
	public int skillNo;

	// スキルID
	public int skillItemNo;

	//----------関数----------
	/// <summary>
	/// 引数付きコンストラクタ
	/// </summary>
	/// <param name="in_skillName">スキル名</param>
	/// <param name="in_skillLevel">レベル</param>
	/// <param name="in_skillUseSp">消費SP</param>
	/// <param name="in_skillUseJexp">消費J-EXP</param>
	/// <param name="in_textureName">テクスチャ名</param>
	public SkillInfo(string in_skillName, int in_skillLevel, int in_skillUseSp, int in_skillUseJexp, string in_textureName)
	{
		//ローカル変数へ格納
		skillName = in_skillName;
		// Only these five fields are set here; skillNo and skillItemNo keep their default of 0
		// until assigned elsewhere.
		skillLevel = in_skillLevel;
		skillUseSp = in_skillUseSp;
		skillUsejexp = in_skillUseJexp;
		textureName = in_textureName;
	}
}
