/*
 * Displays one pet row on the synthesis screen: icon, name, rank stars, lock mark, level and an
 * experience bar. Assigning PetData looks up the pet's master entry, fills the visuals through
 * Element and computes the bar from the level table. CalculateSynthesisLv then previews the level
 * and percentage after adding synthesis experience, and exposes the remaining experience and
 * whether max level is reached. Awake must run before Element is set, because it builds the star
 * list from the rank grid's children.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シンセサイズ画面時のペット用バー
/// </summary>
public class SynthesisPetBar : MonoBehaviour
{

	public static readonly string BAR_RES_PATH = "Prefabs/UI/elements/synthesis_pet_bar";


	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_LvLabel;

	[SerializeField]
	private UILabel m_AfterLvLabel;

	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISlider m_ExpBar;

	[SerializeField]
	private UISprite m_IconWaku;

	[SerializeField]
	private UISprite m_KeySprite;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	UIGrid m_RankRoot;

	/// <summary>
	/// This is filled in Awake from m_RankRoot's children in order, and all of them start inactive.
	/// </summary>
	List<UISprite> m_StarIconList;

	PetsElement m_Element;

	public PetsElement Element
	{
		get { return m_Element; }
		set {
			m_Element = value;
			if (m_Element != null) {
				//=========================
				// 表示リソース設定
				//=========================
				// ランク
				int iconIndex = ItemData.CalcRankIconIndex(m_Element.rank);
				// This is the number of stars to light within the current icon tier; ranks beyond
				// LankDispMax move to the next icon in LankIconName.
				int disp = m_Element.rank - ItemData.LankDispMax * iconIndex;

				SetSpriteName(m_IconSprite, m_Element.icon_path);
				for (int i = 0; i < m_StarIconList.Count; ++i) {
					if (i >= disp) {
						SetActive(GetGameObject(m_StarIconList[i]), false);
						SetEnabled(m_StarIconList[i], false);
					}
					else {
						SetActive(GetGameObject(m_StarIconList[i]), true);
						SetEnabled(m_StarIconList[i], true);
						SetSpriteName(m_StarIconList[i], ItemData.LankIconName[iconIndex]);
					}
				}

				SetText(m_NameLabel, m_Element.pet_name);
			}
		}
	}

	public PetData PetData
	{
		set {
			m_PetData = value;

			// A pet_no of zero or less leaves the display untouched.
			if (m_PetData.pet_no > 0) {
				PetsElement element = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
				Element = element;
				SetEnabled(m_KeySprite, m_PetData.lock_flg);

				// レベル表示
				PetLevelsElement expOld = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)m_PetData.st_lv);
				PetLevelsElement expNext = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)(m_PetData.st_lv + 1));

				int allNext = expNext.total_exp - expOld.total_exp;

				// st_exp is experience within the current level, so this is a truncated percentage
				// toward the next level; for example, 40 of 100 gives 40.
				int disp = (int)(((float)m_PetData.st_exp / (float)allNext) * 100);
				SetSliderValue(m_ExpBar, disp / 100f);
				SetText(m_LvLabel, string.Format(StringTable.GetStringTable(StringTable.TableData.ST_3_0_1), m_PetData.st_lv, disp));
			}
		}
		get { return m_PetData; }
	}
	PetData m_PetData;

	/// <summary>
	/// This is the experience still needed for the next level, and only CalculateSynthesisLv sets
	/// it.
	/// </summary>
	private int _restNextExp;

	public int restNextExp { get { return _restNextExp; } }

	private bool _isLvMax;

	public bool isLvMax { get { return _isLvMax; } }

	private void Awake()
	{
		m_StarIconList = new List<UISprite>();

		for (int i = 0; i < m_RankRoot.transform.childCount; ++i) {
			GameObject gObj = m_RankRoot.transform.GetChild(i).gameObject;
			UISprite sprite = gObj.GetComponent<UISprite>();
			m_StarIconList.Add(sprite);
			SetActive(gObj, false);
		}
	}

	/// <summary>
	/// シンセサイズ画面でシンセサイズによる経験値を得た場合のレベル表示を行います
	/// </summary>
	/// <param name="addExp">加算する経験値</param>
	public void CalculateSynthesisLv(int addExp)
	{
		PetsElement element = null;
		if (m_Element != null) {
			element = m_Element;
		}
		else {
			element = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
		}

		int disp = 0;

		// 経験値の加算が無い場合は現在のレベルを表示する
		if (addExp <= 0) {
			// With nothing added, the after-level label is hidden and the bar shows the current
			// level's percentage.
			SetEnabled(m_AfterLvLabel, false);
			_isLvMax = false;

			PetLevelsElement expOld = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)m_PetData.st_lv);
			PetLevelsElement expNext = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)(m_PetData.st_lv + 1));

			_restNextExp = expNext.total_exp - expOld.total_exp - m_PetData.st_exp;
			int allNext = expNext.total_exp - expOld.total_exp;
			disp = (int)(((float)m_PetData.st_exp / (float)allNext) * 100);
			SetSliderValue(m_ExpBar, disp / 100f);
			return;
		}

		SetEnabled(m_AfterLvLabel, true);
		if (element == null) {
			return;
		}

		int addLv = m_PetData.st_lv;	// 後のレベルステータス

		PetLevelsElement petLvTblOld = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)addLv);
		++addLv;
		PetLevelsElement petLvTblNext = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)addLv);

		// 経験値の合計値
		int sumExp = 0;

		// 前のレベルの経験値
		int maxTotalExp = 0;

		// 現レベルに必要な経験値
		int diffSum = 0;

		// This is the absolute total after synthesis, on the same scale as total_exp in the level
		// table.
		sumExp = petLvTblOld.total_exp + m_PetData.st_exp + addExp;

		if (petLvTblOld != null && petLvTblNext != null) {
			maxTotalExp = petLvTblNext.total_exp;
			diffSum = maxTotalExp - petLvTblOld.total_exp;
		}

		// Each pass that reaches petLvTblNext's threshold raises addLv and loads that level's row,
		// so addLv stays one above the level actually reached. The loop stops at max_lv or when
		// the total falls short.
		while (addLv < element.max_lv) {
			if (petLvTblNext == null) {
				return;
			}

			if (sumExp >= petLvTblNext.total_exp) {
				// 次のレベルまで溜まっていたら +1
				++addLv;
				maxTotalExp = petLvTblNext.total_exp;
				// 次のレベルへ
				petLvTblNext = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(element.exp_table_no, (short)addLv);
				if (petLvTblNext != null) {
					diffSum = petLvTblNext.total_exp - maxTotalExp;
				}
			}
			else {
				break;
			}
		}

		// 現レベルで溜まっている経験値
		int restExp = diffSum - (petLvTblNext.total_exp - sumExp);

		// restExp is the experience past the last threshold reached. For example, with level 3 at
		// 100 total, level 4 at 200 and level 5 at 350, st_exp 40 and addExp 100: sumExp 240
		// passes 200, so the next row is level 5, diffSum is 150 and restExp is 40. That gives
		// disp 26 and 110 remaining, and addLv drops from 5 to 4 below.
		disp = (int)((float)restExp / (float)diffSum * 100);
		_restNextExp = Mathf.Max(diffSum - restExp, 0);

		// A full bar arises only when the loop stopped at max_lv with that threshold met; addLv is
		// then kept as the shown level and the bar is drawn empty.
		if (disp >= 100) {
			disp = 0;
		}
		else {
			--addLv;
		}

		// レベル表記更新
		SetSliderValue(m_ExpBar, disp / 100f);
		SetText(m_AfterLvLabel, string.Format(StringTable.GetStringTable(StringTable.TableData.ST_3_0_1), addLv, disp));

		_isLvMax = addLv >= element.max_lv;
	}

	private static void SetText(UILabel label, string text)
	{
		label.text = text;
	}

	private static void SetSpriteName(UISprite sprite, string spriteName)
	{
		sprite.spriteName = spriteName;
	}

	private static GameObject GetGameObject(Component component)
	{
		return component.gameObject;
	}

	private static void SetActive(GameObject gObj, bool active)
	{
		gObj.SetActive(active);
	}

	private static void SetEnabled(Behaviour behaviour, bool enabled)
	{
		behaviour.enabled = enabled;
	}

	private static void SetSliderValue(UISlider slider, float value)
	{
		slider.sliderValue = value;
	}
}
