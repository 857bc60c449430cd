/*
 * Drives one row of a skill list built on NGUI widgets. Assigning Element runs SetLabel, which
 * shows the skill's name, level and icon. If the skill has a BOOST trigger while the player's
 * boost is active, it also starts a buff effect with a countdown. Update runs that countdown down
 * and destroys the effect when it ends. SetNextSkillInfo then rewrites the learn and level-up
 * texts, adding a gray color tag when requirements are unmet; it reads m_Element without a null
 * check, so Element must be set first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillItemBar : MonoBehaviour
{
	//-------------UIParts-------------
	//スキル名称
	[SerializeField]
	private UILabel m_SkillNameLabel;

	//スキル絵柄
	[SerializeField]
	private UISprite m_SkillTexture;

	//ショートカットキー
	[SerializeField]
	private UILabel m_ShortcutMark;

	//背景
	[SerializeField]
	private UISlicedSprite m_Background;

	//Sp上げる表示フラグ
	[SerializeField]
	private UILabel m_LevelUpTextLabel;

	//次のスキルレベルまでのJEXP経験値表示用ラベル
	[SerializeField]
	private UILabel m_LevelUpNeedJexplabel;

	//使用したときのバフエフェクト
	private GameObject m_BuffEffectObj;

	//バフ持続残り時間
	private float m_BuffRemainingTime = 0;

	//Element
	private SkillItemElement m_Element;
	public SkillItemElement Element
	{
		get { return m_Element; }
		set
		{
			m_Element = value;

			// Refreshing inside the setter keeps the row in step with its data. A null value
			// assigns nothing to the labels, so the previous skill's text stays on screen.
			SetLabel();
		}
	}

	//マスター可能
	private bool m_IsMaster = false;
	public bool IsMaster
	{
		get { return m_IsMaster; }
		set { m_IsMaster = value; }
	}

	//習得可能
	public bool IsTreeLearn
	{
		// Only a false value with an element present changes anything, swapping the icon for its
		// monochrome sprite. SetLabel sets the colored sprite again, so this must be assigned
		// after Element or it is overwritten.
		set
		{
			//習得できなければアイコンをモノクロにする
			if (m_Element != null && !value)
				AtlasResources.inst.SetSkillSpriteAtlasMono(m_SkillTexture, m_Element.icon_texture_name);
		}
	}

	//灰色テキスト
	private readonly string GRAY_TEXT_COLOR = "[909090]";

	void Update()
	{
		if (m_Element != null)
		{
			// The countdown runs only for items whose skill_item_no is above zero. When the time
			// reaches zero or below, the effect is destroyed at once; from then on the reference
			// compares equal to null, so the destroy is not repeated.
			if (Element.skill_item_no > 0)
			{
				if (m_BuffRemainingTime > 0)
				{
					m_BuffRemainingTime -= Time.deltaTime;
				}
				else if (m_BuffEffectObj != null)
				{
					GameObject.DestroyImmediate(m_BuffEffectObj);
				}
			}
		}
	}

	//表示
	public void SetLabel()
	{
		if (m_Element != null)
		{
			//スキル名
			m_SkillNameLabel.text = m_Element.japanese_name;

			// Default skills hide both level-up labels. Skills with unique_flg also hide them and
			// skip the level suffix; otherwise, for level 3, two spaces, "(" and "3" are appended
			// to the name.
			if (m_Element.IsDefaultSKill)
			{
				m_LevelUpNeedJexplabel.enabled = false;
				m_LevelUpTextLabel.enabled = false;
			}
			else
			{
				// 未使用スキルは非表示
				m_LevelUpNeedJexplabel.enabled = !m_Element.unique_flg;
				m_LevelUpTextLabel.enabled = !m_Element.unique_flg;

				//スキルレベル
				if (!m_Element.unique_flg)
					m_SkillNameLabel.text += ("  (" + m_Element.skill_level.ToString());
			}

			//アイコンテクスチャ
			AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_Element.icon_texture_name);

			//スキルブースト中は残り時間を設定し、
			//エフェクトを生成します
			bool isBoost = PlayerController.inst.isSkillBoost;

			//基礎スキルのスキル演出表示判定
			if (m_Element.trigger == (int)SkillItemElement.SkillTrigger.BOOST && isBoost)
			{
				m_BuffRemainingTime = PlayerController.inst.GetBoostLimitTime();
				EffectCreate();
			}
			else if (m_BuffEffectObj != null && m_BuffEffectObj.activeSelf)
			{
				m_BuffEffectObj.SetActive(false);
			}
		}
	}

	//装備中のマーク処理を行うメソッド
	public void SetEquipMark(bool in_enable)
	{
		// A row without a shortcut label is skipped. Disabling only hides the label and leaves its
		// text and colors as they were.
		if (m_ShortcutMark == null) return;
		m_ShortcutMark.enabled = in_enable;
		if (in_enable)
		{
			m_ShortcutMark.text = "SC,CC";
			m_ShortcutMark.color = new Color32(0, 200, 255, 255);
			m_ShortcutMark.effectColor = new Color32(0, 0, 255, 255);
		}
	}

	//スキル使用時のバフエフェクト
	private void EffectCreate()
	{
		int count;

		//生成されていなければ生成する
		if (m_BuffEffectObj == null)
		{
			// The effect is created once and sized from the icon's x scale; later calls reuse it.
			m_BuffEffectObj = EffectManager.GetBurstLightObject(7, m_SkillTexture.transform.localScale.x);
		}

		//表示して子オブジェクトに追加する
		m_BuffEffectObj.SetActive(true);

		// The effect is parented under this row, placed on the icon and moved to the UI effect
		// layer. Only direct children get the layer, not deeper descendants.
		m_BuffEffectObj.transform.parent = this.transform;
		m_BuffEffectObj.transform.localPosition = m_SkillTexture.transform.localPosition;
		m_BuffEffectObj.layer = TorrelixLayerMask.inst.UI_EFFECT;

		for (count = 0; count < m_BuffEffectObj.transform.childCount; count++)
		{
			m_BuffEffectObj.transform.GetChild(count).gameObject.layer = TorrelixLayerMask.inst.UI_EFFECT;
		}
	}

	//スキルSPの数値表示用
	public void SetSpLabelText(string text)
	{
		// Null or empty text hides the label instead of showing a blank.
		if (!string.IsNullOrEmpty(text))
		{
			m_LevelUpTextLabel.enabled = true;
			m_LevelUpTextLabel.text = text;
		}
		else
		{
			m_LevelUpTextLabel.enabled = false;
		}
	}

	//選択状態により背景の色を変える
	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_Background.spriteName = "ABF_sk_b_boad";
			m_Background.color = new Color32(255, 255, 255, 255);
		}
		else
		{
			m_Background.spriteName = "ATKFu_GP_01_award_1";
			m_Background.color = new Color32(84, 255, 0, 80);
		}
	}

	//次のスキルの情報取得
	public void SetNextSkillInfo(List<SkillItemElement> nextSkill, bool isTreeLearn, int possessionJExp, bool IsPreconditionSkill, short playerLv)
	{
		//未使用スキルは飛ばす
		if (m_Element.unique_flg && isTreeLearn)
		{
			m_LevelUpNeedJexplabel.enabled = false;
			m_LevelUpTextLabel.enabled = false;
			return;
		}

		//習得済みならスルー
		if (m_Element.IsDefaultSKill)
		{
			m_LevelUpNeedJexplabel.enabled = false;
			m_LevelUpTextLabel.enabled = false;
			return;
		}

		// 次のスキルがない
		if (nextSkill == null)
		{
			if (isTreeLearn)
			{
				m_LevelUpNeedJexplabel.enabled = false;
				m_LevelUpTextLabel.enabled = true;

				m_LevelUpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_SKILL_NOT_LVUP);
				return;
			}

			m_LevelUpTextLabel.enabled = true;
			m_LevelUpNeedJexplabel.enabled = true;

			//必要なレベルとJEXPを満たしているか
			string learnText = (m_Element.limitLv <= playerLv && possessionJExp >= m_Element.costPoint) ? string.Empty : GRAY_TEXT_COLOR;

			//「Lvを上げる」label
			m_LevelUpTextLabel.text = learnText + StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_SKILL_LVUP) + "[-]";

			//レベルアップまでのjexp
			m_LevelUpNeedJexplabel.text = learnText + String.Format("LvアップまでのJExp : {0:N0}", m_Element.costPoint);

			//スキル名称
			m_SkillNameLabel.text = learnText + m_Element.japanese_name;
		}
		else
		{
			m_LevelUpNeedJexplabel.enabled = true;
			m_LevelUpTextLabel.enabled = true;

			//スキルが習得可能
			if (isTreeLearn)
			{
				//次のスキルの中で最も少ないJEXP
				int nextSkillJexp = int.MaxValue;
				// With >=, ties keep the later entry. Example: costs 500, 300, 300 give 300, so
				// 250 JExp shows gray. An empty list leaves int.MaxValue.
				for (int i = 0; i < nextSkill.Count; i++)
				{
					if (nextSkillJexp >= nextSkill[i].costPoint)
						nextSkillJexp = nextSkill[i].costPoint;
				}

				//JEXPをリーチしているか
				string learnText = nextSkillJexp <= possessionJExp ? string.Empty : GRAY_TEXT_COLOR;

				//レベルアップまでのjexp
				m_LevelUpNeedJexplabel.text = learnText + String.Format(" Lvアップまでの必要JExp : {0:N0}", nextSkillJexp);

				m_LevelUpTextLabel.text = learnText + StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_SKILL_LEARNED) + "[-]";
			}
			//スキル未取得
			else
			{
				//必要なレベル、JEXP、前提スキルを満たしているか
				string skillText = (m_Element.limitLv <= playerLv && possessionJExp >= m_Element.costPoint && IsPreconditionSkill) ? string.Empty : GRAY_TEXT_COLOR;

				m_LevelUpNeedJexplabel.text = skillText + String.Format("習得に必要なJExp : {0:N0}", m_Element.costPoint);

				//「Lvを上げる」label
				m_LevelUpTextLabel.text = skillText + StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_SKILL_LVUP) + "[-]";

				//スキル名称
				m_SkillNameLabel.text = skillText + m_Element.japanese_name;
			}
		}
	}

	/// <summary>
	/// レベル不足時に表示する
	/// </summary>
	public void DesableJexpLabel()
	{
		m_LevelUpNeedJexplabel.enabled = false;
		m_LevelUpTextLabel.enabled = false;
	}

	//Effectを消す
	public void DeleteBoostEffect()
	{
		// Destroy is deferred to the end of the frame. Setting the time to zero makes Update's
		// countdown stop at once.
		if (m_BuffEffectObj)
		{
			m_BuffRemainingTime = 0;
			GameObject.Destroy(m_BuffEffectObj);
		}
	}
}
