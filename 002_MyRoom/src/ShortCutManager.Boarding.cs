/*
 * Switches the shortcut bar between its normal contents and a boarding mode whose slots are filled
 * from a list of weapon skill entries. ChangeBoardingMode stores that list, builds a separate
 * Shortcut from it, resets the page index and redraws the buttons. ChangeDeplaning clears the
 * boarding state, restores the menu icon and returns to normal mode at page zero.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

 /// <summary>
 ///　ショートカットに配置されている内容を管理
 /// </summary>
public partial class ShortCutManager : MonoBehaviour {

	public static readonly int GM_JOB_ID = 255;
	public static readonly int POKET_ITEM_COUNT = 6;

	public static readonly float EQLIST_UPDATE_INTERVAL = 30.0f; // 装備リスト更新インターバル

	public class OnUpdateShortCutEvent : UnityEvent<int> {};

	// ショートカット内にあるスキルを変更
	public void ChangeSkill(int target_skill,int new_skill){
		// Every slot returned for target_skill gets the same data object for new_skill, and the
		// buttons are redrawn once after the loop.
		int[] targetIndexs = myCharaShortcut.GetSkillIndexs(target_skill);
		SkillShortcutData shortcut_data = new SkillShortcutData(new_skill);
		foreach(int index in targetIndexs){
			this.ShortcutSave(shortcut_data,ShortcutKind.Skill,index,new_skill.ToString());
		}
		// ショートカット画面更新
		ShortCutButtonUpdate();
	}
	

	/// <summary>
	/// ボーディングモード設定
	/// 外用
	/// </summary>
	public void ChangeBoardingMode(List<WvWWeaponSkillTableElement> skillList) {
		m_mode = ShortcutMode.Boarding;

		this.skillList = skillList;

		DispBoardingShortcutChangeButton();

		// A new Shortcut must exist before CreateWeaponSkillData, which writes into weaponSkill
		// and reads skillList, so both are assigned first.
		weaponSkill = new Shortcut();
		CreateWeaponSkillData();

		ShortCutIndex = 0;

		this.ShortCutButtonUpdate();
	}

	/// <summary>
	/// ボーディング解除表示用ボタンの表示処理
	/// </summary>
	public void DispBoardingShortcutChangeButton() {
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.EmotionShortCutOff);	
	}

	/// <summary>
	/// モード変更処理指定
	/// ボーディングモードを戻す処理
	/// </summary>
	public void ChangeDeplaning() {
	
		// Only boarding mode is undone; in any other mode the call returns without changing the
		// mode or the page.
		if(Mode == ShortcutMode.Boarding){
			// ボーディングモードを標準に戻す
			skillList = null;
			weaponSkill = null;
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
		}
		else{
			return;
		}

		SetNormalMode();
		ShortCutChange(0);
	}
	
	/// <summary>
	/// ショートカット内のスキル情報を更新
	/// </summary>
	void CreateWeaponSkillData() {
		List<SkillInstance> skillIns = new List<SkillInstance>();
		for(int i=0 ; i<this.skillList.Count ; ++i){
			List<int> skillIDList = this.skillList[i].skillIDList;
			for(int j=0 ; j<skillIDList.Count ; ++j){
				SkillItemElement skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillIDList[j]);
				if(skillEle != null){
					// A skill id repeated across entries shares one SkillInstance, but each slot
					// still gets its own SkillShortcutData.
					SkillInstance skillInstance = skillIns.Find((SkillInstance w) => {
						return w.SkillItemNo == skillEle.id;
					});
					if(skillInstance == null){
						skillInstance = new SkillInstance(skillEle);
						skillIns.Add(skillInstance);
					}
					SkillShortcutData skillShortCutData = new SkillShortcutData(skillInstance);
					// Each entry owns a block of POKET_ITEM_COUNT slots, so entry 1, id 2 lands in
					// slot 2+1*6 = 8.
					this.weaponSkill.ShortcutSet(j+i*POKET_ITEM_COUNT,skillShortCutData);
					// スキル情報設定
					SkillInfoCreate(skillIDList[j],ref skillShortCutData);
				}
			}
		}
	}

	/// <summary>
	/// ショートカットの内容を更新
	/// </summary>
	/// <param name="shortCutIdx">Short cut index.</param>
	void UpdateBoardingShortCut(int shortCutIdx) {
		for(int i=0 ; i<this.shortcutControllers.Length ; ++i){
			// The buttons show consecutive slots starting at shortCutIdx, and a slot without skill
			// data resets its button.
			SkillShortcutData skillData = weaponSkill.shortcutData[shortCutIdx+i] as SkillShortcutData;
			if(skillData != null){
				this.shortcutControllers[i].ShortCutSet(skillData.skill,skillData.skill.skillitem);
			}
			else{
				this.shortcutControllers[i].Reset();
			}
		}
	}
	
	/// <summary>
	/// 指定したIDのスキルが自分に登録されてるか
	/// </summary>
	/// <returns>スキル情報</returns>
	/// <param name="skillNo">スキル番号.</param>
	public SkillInstance GetRegistSkillInstance(int skillNo) {
		for(int i=0;i<myCharaShortcut.shortcutData.Length;i++){
			if(myCharaShortcut.shortcutData[i].shortCutClassType == ShortCutDataType.SKILL){
				SkillShortcutData data = myCharaShortcut.shortcutData[i] as SkillShortcutData;
				// The first matching skill slot is returned, and null if there is none.
				if(data.skill.SkillItemNo == skillNo){ return data.skill; }
			}
		}
		return null;
	}
}
