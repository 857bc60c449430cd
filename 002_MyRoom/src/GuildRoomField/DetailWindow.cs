/*
 * Shows a planted flowerbed that is still growing: the seed's name, a growth message chosen from
 * the elapsed share of the harvest time, a live countdown, and a shortening button that switches
 * to another window. Awake attaches a ChangeWindowComponent to the shortening button's parent, and
 * SetWindowFactory and GetFocusObjects use that same parent object, so Awake must run before them.
 * SetFrameSituation stores the finish time and turns Update on. Update then redraws the countdown
 * each frame and, once time runs out, disables the button and itself. Clicks reach OnChildClick,
 * which runs the clicked object's ButtonCommandComponent.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	/// <summary>
	/// 花壇用ウインドウ基底クラス
	/// </summary>
	public class DetailWindow : UiPanelControl
	{
		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_harvest_label;
		[SerializeField]
		UILabel m_time_label;
		[SerializeField]
		UILabel m_message_label;

		/// <summary>
		/// The parent of this label is the button object itself, which is how every method here
		/// reaches the button.
		/// </summary>
		protected UILabel shortening_button_label{
			get{
				return m_shortening_button_label;
			}
		}
		[SerializeField]
		UILabel m_shortening_button_label;

		protected string harvest_text{
			set{
				m_harvest_label.text = value;
			}
		}

		/// <summary>
		/// Set only by SetFrameSituation. It defaults to DateTime.MinValue, so if Update runs
		/// before that call, the span is negative and the button is disabled at once.
		/// </summary>
		DateTime m_finish_time;

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake ()
		{
			// The component targets this window's parent and the shortening_item window type.
			base.Awake();
			(m_shortening_button_label.transform.parent).gameObject.AddComponent<ChangeWindowComponent>().Set(this.transform.parent.gameObject, (int)WindowFactory.WindowType.shortening_item);
		}

		/// <summary>
		/// ウィンドウの切り替え用クラスを設定
		/// </summary>
		/// <param name="factory">最小クラス</param>
		public virtual void SetWindowFactory(IWindowFactory factory){
			// Requires Awake to have added the ChangeWindowComponent to this object.
			m_shortening_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		/// <summary>
		/// 花壇の状況を設定
		/// </summary>
		/// <param name="situation">花壇の状況</param>
		public void SetFrameSituation(FrameSituation situation){
			// If the seed id is not found, nothing here changes, including the stored finish time
			// and whether Update runs.
			GuildRoomSeedItemElement element = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(situation.seed_id);

			if(element != null){
				m_title_label.text = element.name;

				m_finish_time = situation.finish_time;

				TimeSpan span               = element.GetHarvestTime(); 
				double   database_soconds   = span.TotalSeconds;
				double   situation_seconds  = (m_finish_time - DateTime.Now).TotalSeconds;

				// Example: a harvest time of 3600 s with 900 s left gives (3600 - 900) / 3600 *
				// 100 = 75. Only the lower bound is clamped below, so a finish time already passed
				// yields more than 100.
				int percent = (int)( ((database_soconds - situation_seconds) / database_soconds)*100);

				if(percent < 0)
					percent = 0;

				m_message_label.text = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetRandomText(element.grow_text_id, percent);

				// Undoes what Update does on expiry, so one window can be reused for another
				// flowerbed.
				m_shortening_button_label.color = Color.white;
				m_shortening_button_label.transform.parent.GetComponent<UIButton>().isEnabled = true;
				this.enabled = true;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Start(){
			m_shortening_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_harvest_label.text = StringTable.GetStringTable(StringTable.TableData.EXTERIOR_HARVEST_LABEL);
			m_shortening_button_label.text = StringTable.GetStringTable(StringTable.TableData.EXTERIOR_SPEED_ACCELERATE_LABEL);
		}
			
		/// <summary>
		/// 描写更新
		/// </summary>
		void Update(){
			TimeSpan span = m_finish_time - DateTime.Now;

			// Zero or negative remaining time counts as finished. The time label below is still
			// written on that last frame.
			if(span.TotalSeconds <= 0){
				m_shortening_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
				this.enabled = false;

				m_shortening_button_label.color = Color.gray;
			}

			m_time_label.text = CommonApi.GetRestTimeText(span, false);
		}

		/// <summary>
		/// ボタンが押された
		/// </summary>
		/// <param name="component">押されたゲームオブジェクト</param>
		public override void OnChildClick(GameObject component) 
		{
			// Objects without a ButtonCommandComponent are ignored.
			var command_component = component.GetComponent<ButtonCommandComponent>();

			if (command_component != null) 
			{
				command_component.Execute();
			}
		}

		/// <summary>
		/// メニューボタンのフォーカスを取得
		/// </summary>
		/// <returns>フォーカスを持つボタン</returns>
		public virtual GameObject[] GetFocusObjects()
		{
			// Holds only the shortening button.
			GameObject[] array = new GameObject[]{
				m_shortening_button_label.transform.parent.gameObject
			};

			return array;
		}
	}
}
