using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
	/// <summary>
	/// 家具選択ウィンドウ
	/// </summary>
	public class SelectFurnitureWindow : UiPanelControl
	{
	    /// <summary>
	    /// Path string is resolved at type load through Module.gxl; nothing in this class reads it.
	    /// </summary>
	    public static readonly string kResourcePath = Module.gxl<string>(4013977092u);
	    
	
		/// <summary>
		/// タイトル用ラベル
		/// </summary>
		[SerializeField]
		private UILabel m_title_label;
		
		/// <summary>
		/// 戻るボタンラベル
		/// </summary>
		[SerializeField]
		private UILabel m_back_button_label;

		/// <summary>
		/// 配置ボタンラベル
		/// </summary>
		[SerializeField]
		private UILabel m_placement_button_label;

		/// <summary>
		/// スクロールパネル
		/// </summary>
		[SerializeField]
		private BarListManager m_scroll_panel;
		
		/// <summary>
		/// ページコントロール
		/// </summary>
		[SerializeField]
		private BarPageControl m_bar_page_control;
		
		/// <summary>
		/// ステータスプレビュー
		/// </summary>
		[SerializeField]
		private StatusPreviewUI m_status_preview;

		/// <summary>
		/// フォーカス管理クラス
		/// </summary>
		private UIFocusableComponent m_focus;
		
		/// <summary>
		/// 子供がクリックされた時のコールバック
		/// </summary>
		System.Action<bool> m_call_back = null;
		

		/// <summary>
		/// 家具選択用バーコマンド
		/// </summary>
		public class BarCommand : SelectFurnitureSetStatusPreviewBarCommand
		{	
			/// <summary>
			/// 選択された家具
			/// </summary>
			private GuildRoom.Furniture m_select_furniture = null;
			
			/// <summary>
			/// 選択された家具
			/// </summary>
			public GuildRoom.Furniture select_furniture { get{ return m_select_furniture; } }

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public BarCommand(StatusPreviewUI status_preview) : base(status_preview)
			{
				
			}

			/// <summary>
			/// コマンドの実行
			/// </summary>
			public override void Execute(BarBase bar)
			{
				// The base call runs first so the status preview updates before the selected
				// furniture is recorded here.
				base.Execute(bar);
				// The cast assumes every bar in this list carries FurnitureBar.BarMetaData;
				// SetFurnitures only ever supplies that type.
				FurnitureBar.BarMetaData meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
				m_select_furniture = meta_data.furniture;
			}
		}

		/// <summary>
		/// Created in Awake, so select_furniture must not be read before Awake has run or it throws
		/// on null.
		/// </summary>
		BarCommand m_pattern_bar_command = null;

		/// <summary>
		/// 子がクリックされた時のコールバックの設定
		/// </summary>
		public System.Action<bool> call_back { set { m_call_back = value; } }

		/// <summary>
		/// 選択された家具
		/// </summary>
		public virtual GuildRoom.Furniture select_furniture { get { return m_pattern_bar_command.select_furniture; } }

		/// <summary>
		/// タイトルの文字列
		/// </summary>
		public string title_label_text { set { m_title_label.text = value; } }

		/// <summary>
		/// ステータスプレビュー
		/// </summary>
		protected StatusPreviewUI status_preview { get { return m_status_preview; } }

		/// <summary>
		/// バー制御クラスの設定
		/// </summary>
		protected void SetBarCommand(IBarCommand command)
		{
			// Replaces the command set in Awake; afterwards select_furniture still reads the
			// original BarCommand, which no longer receives clicks.
			m_scroll_panel.bar_command = command;
		}

		/// <summary>
		/// 起動処理
		/// </summary>
		protected override void Awake()
		{
			// Base Awake runs before the command is created, so anything the base sets up is in
			// place first.
			base.Awake();
			// バー制御クラスを設定
			m_scroll_panel.bar_command = m_pattern_bar_command = new BarCommand(m_status_preview);
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		private void Start()
		{
			// 戻るボタンにコンポーネントをアタッチ
			m_back_button_label.transform.parent.gameObject.
				AddComponent<UiComponentControl>().panelControll = this;

			// 配置ボタンにコンポーネントをアタッチ
			m_placement_button_label.transform.parent.gameObject.
				AddComponent<UiComponentControl>().panelControll = this;

			// 戻るボタンの文字列を設定
			m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.ID_STR_CANCEL);
			// 配置ボタンの文字列を設定
			m_placement_button_label.text = StringTable.GetStringTable(StringTable.TableData.ID_STR_PLACE);

			// 選択された家具がnullなら
			if (select_furniture == null)
			{
				// Until a bar is clicked nothing is selected, so placing is blocked by greying the
				// label and disabling the parent button.
				m_placement_button_label.color = Color.gray;
				m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
			}

			// リスト変更時の処理を設定
			m_scroll_panel.list_chagne_event = UpdateFocusObjects;

			// 焦点のあるオブジェクトを更新
			UpdateFocusObjects();
		}

		/// <summary>
		/// 家具リストの設定
		/// </summary>
		public void SetFurnitures(GuildRoom.Furniture[] furnitures)
		{
			// バー用データを作成
			GuildRoom.FurnitureBar.BarMetaData[] meta_datas = new GuildRoom.FurnitureBar.BarMetaData[furnitures.Length];

			// 家具情報を割り振る
			for(int i = furnitures.Length - 1 ; i >= 0 ; --i)
				meta_datas[i] = new GuildRoom.FurnitureBar.BarMetaData { furniture = furnitures[i] };

			// バー用データを設定
			m_scroll_panel.meta_datas = meta_datas;

			// 選択された家具がnullなら
			if (select_furniture == null)
			{
				// Same guard as Start: disabled while nothing is picked; the first bar picked below
				// enables it.
				m_placement_button_label.color = Color.gray;
				m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
			}
			
			// フォーカスの設定
			UpdateFocusObjects();

			// 先頭を選択
			m_scroll_panel.FirstBarClick();

			// A piece picked: placing is open again (Start or the guard above disabled it).
			if (select_furniture != null)
			{
				m_placement_button_label.color = Color.white;
				m_placement_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = true;
			}
		}

		/// <summary>
		/// 子がクリックされた際に実行される関数
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			// Both buttons are matched by the label's parent object, because Start attaches
			// UiComponentControl to that parent.
			if(component == m_back_button_label.transform.parent.gameObject)
			{
				// コールバック呼び出し(キャンセル)
				if(m_call_back != null)
					m_call_back(false);

				// 削除
				DestroyImmediate(gameObject);
			}
			else if(component == m_placement_button_label.transform.parent.gameObject)
			{
				// コールバック呼び出し(決定)
				if(m_call_back != null)
					m_call_back(true);

				// 削除
				DestroyImmediate(gameObject);
			}
		}

		/// <summary>
		/// "戻る"キー押下時
		/// </summary>
		public override void OnBackKey()
		{
			// 戻るボタンが押された時と同一の処理を呼び出す
			OnChildClick(m_back_button_label.transform.parent.gameObject);
		}

		/// <summary>
		/// 焦点の付いているオブジェクト一覧を取得する
		/// </summary>
		private void UpdateFocusObjects()
		{
			// 焦点用リスト
			System.Collections.Generic.List<GameObject> focus_objects = new System.Collections.Generic.List<GameObject>(m_scroll_panel.GetFocusObjects());

			// バーのページコントロールのボタンを追加
			focus_objects.AddRange(m_bar_page_control.GetFocusObjList().ToArray());

			// プレビューのオブジェクトを追加
			focus_objects.AddRange(m_status_preview.GetFocusObjects());

			// 配置ボタンと戻るボタンを追加
			focus_objects.Add(m_placement_button_label.transform.parent.gameObject);
			// The focus order is list bars, page buttons, preview, place, back; Loop mode wraps
			// from back to the first bar.
			focus_objects.Add(m_back_button_label.transform.parent.gameObject);
			
			// 現在設定されている焦点があれば無効化する
			if(m_focus != null) DestroyImmediate(m_focus.gameObject);
			
			// フィルターを使うオブジェクトの生成と焦点の移動
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);;
		}
	}
}
