/*
 * Panel that lists the skills that can be changed. Clicking a bar shows that skill in a detail bar
 * with its description and enables the change button. The actions of the change and back buttons
 * are injected later by a builder through ActionCommandComponent. SetSkills loads a list and
 * clicks its first bar, and keyboard or pad focus is rebuilt from the list bars plus the back,
 * description and change controls. The back key is routed through the same click path as the back
 * button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキル選択画面.
	/// </summary>
	public class SkillSelectWindow : UiPanelControl
	{
		#region MEMBER

		/// <summary>
		/// 左のタイトルラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_left_title_label;

		/// <summary>
		/// スキルリスト.
		/// </summary>
		[SerializeField]
		private BarListManager m_skill_list;

		/// <summary>
		/// 戻るボタン.
		/// </summary>
		[SerializeField]
		private UITextButton m_back_button;

		/// <summary>
		/// 右のタイトルラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_right_title_label;

		/// <summary>
		/// スキルバー.
		/// </summary>
		[SerializeField]
		private SkillBar m_skill_bar;

		/// <summary>
		/// 説明文ラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_description_label;

		/// <summary>
		/// 説明文パネル.
		/// </summary>
		[SerializeField]
		private UIDraggablePanel m_description_panel;

		/// <summary>
		/// 説明文コライダー.
		/// </summary>
		[SerializeField]
		private BoxCollider m_description_collider;

		/// <summary>
		/// 変更ボタン.
		/// </summary>
		[SerializeField]
		private UITextButton m_change_button;

		/// <summary>
		/// フォーカス.
		/// </summary>
		private UIFocusableComponent m_focus;

		/// <summary>
		/// 選択しているスキルアイテムのid.
		/// </summary>
		private int m_select_skill_item_id;

		#endregion // MEMBER

		#region INIT

		/// <summary>
		/// 生成する.
		/// </summary>
		/// <returns>スキル選択画面</returns>
		public static SkillSelectWindow Create()
		{
			// Builds the UI from the prefab path and returns its SkillSelectWindow component;
			// GetComponent yields null if the prefab lacks it.
			return (CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
										   "ReincarnationBonusSkillChange/Prefabs/ReincarnationBonusSkillChange/SkillSelectWindow").
					GetComponent<SkillSelectWindow>());
		}
		
		/// <summary>
		/// 起動.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Every bar click in the list goes to ClickSkillBar, which records the selection and
			// fills the detail area.
			this.m_skill_list.SetBarClickAction(ClickSkillBar);
			
			this.m_back_button.label_text = 
				StringTable.GetStringTable(StringTable.TableData.kBackButton);
			this.m_back_button.SetPanelControl(this);
			// The component is added here with no action. SetBackButtonCommand later fetches it
			// with GetComponent, so Awake must have run before a command is set.
			this.m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			
			this.m_right_title_label.text =
				StringTable.GetStringTable(
					StringTable.TableData.kPlasticSkillListTitle);

			this.m_change_button.label_text =
				StringTable.GetStringTable(
					StringTable.TableData.kSkillChangeText);
			// The button stays disabled until a bar is clicked, so the change action cannot run
			// while the selected id is still 0.
			this.m_change_button.is_enabled = false;
			this.m_change_button.SetPanelControl(this);
			this.m_change_button.gameObject.
				AddComponent<ActionCommandComponent>();
		}

		#endregion // INIT

		#region PROP

		/// <summary>
		/// 変更ボタンのラベルテキストをセットする.
		/// </summary>
		/// <value>ラベルテキスト</value>
		protected string change_button_label_text
		{
			set { this.m_change_button.label_text = value; }
		}

		/// <summary>
		/// 変更ボタンの有効をセットする.
		/// </summary>
		/// <value>有効</value>
		protected bool change_button_enabled
		{
			set { this.m_change_button.is_enabled = value; }
		}

		/// <summary>
		/// スキルリストを得る.
		/// </summary>
		/// <value>スキルリスト</value>
		protected BarListManager skill_list
		{
			get { return this.m_skill_list; }
		}

		/// <summary>
		/// 選択しているスキルアイテムのidを得る.
		/// </summary>
		/// <value>選択しているスキルアイテムのid</value>
		public int select_skill_item_id
		{
			get { return this.m_select_skill_item_id; }
		}

		#endregion // PROP

		#region PUBLIC_FUNC

		/// <summary>
		/// タイトルをセットする.
		/// </summary>
		/// <param name="text">タイトルテキスト文</param>
		public void SetTitleText(string text)
		{
			this.m_left_title_label.text = text;
		}
	
		/// <summary>
		/// スキルをセットする.
		/// </summary>
		/// <param name="meta_datas">メタデータ</param>
		public void SetSkills(SkillBar.BarMetaData[] meta_datas)
		{
			// The id is reset to 0 before the new list is applied, so a value from an earlier list
			// does not survive unless a new bar is clicked.
			this.m_select_skill_item_id = 0;
			this.m_skill_list.meta_datas = meta_datas;
			// Called after the new meta_datas are assigned, so it acts on the new bars rather than
			// the old ones.
			this.m_skill_list.FirstBarClick();
			// The bars have changed, so the focus set is rebuilt to include the new ones.
			this.UpdateFocus();
		}

		/// <summary>
		/// 戻るボタンコマンドをセットする.
		/// </summary>
		/// <param name="command">コマンド</param>
		public void SetBackButtonCommand(Action command)
		{
			this.m_back_button.GetComponent<ActionCommandComponent>().
				action = command;
		}

		/// <summary>
		/// 変更ボタンコマンドをセットする.
		/// </summary>
		/// <param name="command">コマンド</param>
		public void SetChangeButtonCommand(Action command)
		{
			this.m_change_button.GetComponent<ActionCommandComponent>().
				action = command;
		}

		/// <summary>
		/// 開始.
		/// </summary>
		private void Start()
		{
			// Builds the first focus set. SetSkills rebuilds it again whenever a builder's list
			// callback delivers skills.
			this.UpdateFocus();
		}

		/// <summary>
		/// フォーカスを更新する.
		/// </summary>
		private void UpdateFocus()
		{
			// The old focus object is destroyed before a new one is created, so repeated updates
			// do not leave stale focus objects behind.
			if(this.m_focus != null)
			{
				Destroy(this.m_focus.gameObject);
			}
			
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(
				this.GetFocusObjects(),
				UIFocusableComponent.OperationMode.HORIZONTAL,
				this.gameObject);
		}

		/// <summary>
		/// フォーカスにするオブジェクトを得る.
		/// </summary>
		/// <returns>フォーカスにするオブジェクト</returns>
		protected virtual GameObject[] GetFocusObjects()
		{
			// The order is the horizontal navigation order: list bars first, then the back button,
			// the description area and the change button. Subclasses can override this method to
			// change the set.
			var focus_objects = new List<GameObject>(
				this.m_skill_list.GetFocusObjects());
			focus_objects.AddRange(
				new GameObject[] { this.m_back_button.gameObject, 
					this.m_description_collider.gameObject,
					this.m_change_button.gameObject });
			return focus_objects.ToArray();
		}
		
		/// <summary>
		/// 子供がクリックされた時.
		/// </summary>
		/// <param name="component">クリックされたコンポーネント</param>
		public override void OnChildClick(GameObject component)
		{
			var click_command = component.GetComponent<ButtonCommandComponent>();
			var collider = component.GetComponent<Collider>();
			// A command runs only when the clicked object has both a Collider and a
			// ButtonCommandComponent; otherwise nothing happens.
			if(collider != null)
			{
				if(click_command != null)
				{
					click_command.Execute();
				}
			}
		}

		/// <summary>
		/// 戻るキーが押された時.
		/// </summary>
		public override void OnBackKey()
		{
			// Handled exactly like a click on the back button, so the same injected command runs.
			this.OnChildClick(this.m_back_button.gameObject);
		}

		/// <summary>
		/// 表示する.
		/// </summary>
		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// 隠す.
		/// </summary>
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 削除する.
		/// </summary>
		public void Delete()
		{
			Destroy(this.gameObject);
		}

		/// <summary>
		/// スキルバークリック時のコマンド.
		/// </summary>
		/// <param name="bar">バー</param>
		protected virtual void ClickSkillBar(BarBase bar)
		{
			// The cast assumes the list holds SkillBar.BarMetaData, which is the type SetSkills
			// supplies.
			var meta_data = (SkillBar.BarMetaData)bar.MetaData;
			this.m_select_skill_item_id = meta_data.skill_item_id;

			// スキルバーの生成情報を更新する.
			this.m_skill_bar.MetaData = meta_data;
			var skill_item =
				GlobalResources.GLOBAL_RESOURCES.skillItemData.find(
					meta_data.skill_item_id);
			var skill_description = new SkillDescription(skill_item);
			this.m_description_label.text = 
				skill_description.GetDescriptionText();
			// Places the label relative to the collider height. For example, a collider 200 high
			// gives a local y of 200 / 2 - 10 = 90. ResetPosition then moves the draggable panel
			// back to its start, so each new description is shown from its beginning.
			this.m_description_label.transform.SetLocalPosY(
				this.m_description_collider.size.y / 2f -10);
			this.m_description_panel.ResetPosition();

			this.m_change_button.is_enabled = true;
		}

		#endregion // PUBLIC_FUNC

	}
}
