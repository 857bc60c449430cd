using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具生成バー.
	/// </summary>
	public class FurnitureCreateBar : BarBase
	{
		#region Constant Members

		/// <summary>
		/// リソースパス.
		/// </summary>
		public static readonly string kResourcePath = "GuildRoomScene/GuildRoomUI/FurnitureCreateBar";

		#endregion

		#region Public Class

		/// <summary>
		/// バーのメタデータ.
		/// </summary>
		public class BarMetaData
		{
			/// <summary>
			/// 状態.
			/// </summary>
			public ProductionSituation situation;
		}

		#endregion

		#region Private Member

		#region Unity System

		/// <summary>
		/// 名前ラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_name_label;

		/// <summary>
		/// 時間表示の背景.
		/// </summary>
		[SerializeField]
		private UISprite m_time_back_sprite;

		/// <summary>
		/// 時刻表示の背景.
		/// </summary>
		[SerializeField]
		private UIFilledSprite m_time_sprite;

		/// <summary>
		/// 拡張ラベル.
		/// </summary>
		[SerializeField]
		private UILabel m_extension_name_label;

		/// <summary>
		/// 制作バー.
		/// </summary>
		[SerializeField]
		private GameObject m_create_bar;

		/// <summary>
		/// 拡張バー.
		/// </summary>
		[SerializeField]
		private GameObject m_extension_bar;

		#endregion

		/// <summary>
		/// バーのメタデータ.
		/// </summary>
		private BarMetaData m_meta_data;

		/// <summary>
		/// 制作時間.
		/// </summary>
		private float m_create_time;

		#endregion

		#region Private Accessor

		/// <summary>
		/// 名前ラベルのテキストを設定.
		/// </summary>
		/// <value>テキスト.</value>
		protected string name_label_text
		{
			set { m_name_label.text = value; }
		}

		/// <summary>
		/// 時間表示の背景のアクティブ状態を設定.
		/// </summary>
		/// <value>アクティブ状態.</value>
		protected bool time_back_sprite_active
		{
			set { if ( m_time_back_sprite != null ) m_time_back_sprite.gameObject.SetActive ( value ); }
		}

		/// <summary>
		/// 時刻表示の背景のアクティブ状態を設定.
		/// </summary>
		/// <value>アクティブ状態.</value>
		protected bool time_sprite_active
		{
			set { if ( m_time_sprite != null ) m_time_sprite.gameObject.SetActive ( value ); }
		}

		/// <summary>
		/// 拡張ラベルのテキストを設定.
		/// </summary>
		protected string extension_name_label_text
		{
			set { m_extension_name_label.text = value; }
		}

		/// <summary>
		/// 制作時間バーの状態をアクティブに設定するかどうかを設定.
		/// </summary>
		/// <value>アクティブにするかどうか.</value>
		protected bool create_bar_active
		{
			set{ m_create_bar.SetActive ( value ); }
		}

		/// <summary>
		/// 制作拡張バーの状態をアクティブに設定するかどうかを設定.
		/// </summary>
		/// <value>アクティブにするかどうか.</value>
		protected bool extension_bar_active
		{
			set{ m_extension_bar.SetActive ( value ); }
		}

		/// <summary>
		/// 名前ラベルのオブジェクトを取得.
		/// </summary>
		/// <value>名前ラベルのオブジェクト.</value>
		protected GameObject nameLabelObj
		{
			get { return m_name_label.gameObject; }
		}

		protected BarMetaData meta_data
		{
			get { return m_meta_data; }
			set { m_meta_data = value; }
		}

		#endregion

		#region Mono Behaviour

		protected virtual void Start()
		{
			m_extension_name_label.text = StringTable.GetStringTable ( StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_EXTENSION_NAME ) ;
		}

		#endregion

		#region Bar Base

		/// <summary>
		/// バーのメタデータを設定・取得.
		/// </summary>
		public override object MetaData
		{
			get { return m_meta_data; }
			set
			{
				m_meta_data = (BarMetaData)value ;

				if ( m_meta_data.situation.is_open )
				{
					// The countdown shows only while finish_time is still ahead of the local
					// clock; a finished or unset time hides both sprites.
					m_time_back_sprite.gameObject.SetActive ( m_meta_data.situation.finish_time > System.DateTime.Now ) ;
					// The fill sprite follows the back sprite so Update can test either one and
					// reach the same decision.
					m_time_sprite.gameObject.SetActive ( m_time_back_sprite.gameObject.activeSelf ) ;

					// A recipe_id of 0 marks an open slot with nothing queued, so it gets the
					// plain name and no timer.
					if ( m_meta_data.situation.recipe_id == 0 )
					{
						m_name_label.text = StringTable.GetStringTable ( StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NAME ) ;
					}
					// 製作中.
					else if ( m_time_sprite.gameObject.activeSelf )
					{
						// If no recipe is found, m_create_time keeps its previous value, and the
						// fill ratio in Update divides by that value.
						var recipe = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData.Find ( m_meta_data.situation.recipe_id ) ;

						if ( recipe != null )
						{
							// create_time is in minutes, and the stored value is in seconds; a
							// recipe value of 90 gives 5400.
							m_create_time = recipe.create_time * 60f ;
						}
					}
					else
					{
						m_name_label.text = StringTable.GetStringTable ( StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NONE ) ;
					}
				}

				// A closed slot shows the extension bar instead; the two bars are always set
				// opposite to each other.
				m_create_bar.SetActive ( m_meta_data.situation.is_open ) ;
				m_extension_bar.SetActive ( !m_create_bar.activeSelf ) ;
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		protected virtual void Update()
		{
			// データ取得前は処理を行わない.
			if ( m_meta_data == null )
			{
				return ;
			}

			// 時間表示がなければ処理を行わない.
			if ( !m_time_sprite.gameObject.activeSelf )
			{
				return ;
			}

			// ゲーム起動から制作終了までの時間.
			var total_time = m_meta_data.situation.finish_time - System.DateTime.Now ;

			// 制作完了時刻を過ぎていれば補正.
			if ( total_time.TotalMinutes <= 0.0 )
			{
				// Once time runs out, the row switches to the finished label and hides the timer,
				// and Update stops working on it from the next frame.
				m_name_label.text = StringTable.GetStringTable ( StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NONE ) ;

				m_time_back_sprite.gameObject.SetActive ( false ) ;
				m_time_sprite.gameObject.SetActive ( false ) ;

				m_create_time = 0f ;

				return ;
			}

			// TotalHours is truncated so spans over a day keep counting in hours; 1 day 2 h 5 min
			// shows as 26 h 5 min.
			m_name_label.text = string.Format ( StringTable.GetStringTable ( StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_TIME ) , (int)total_time.TotalHours, total_time.Minutes, total_time.Seconds ) ;

			// The fill ratio is remaining seconds over m_create_time; 30 minutes left of 5400
			// gives about 0.33, and a zero m_create_time gives infinity.
			m_time_sprite.fillAmount = (float)total_time.TotalSeconds / m_create_time ;
		}

		#endregion
	}
}
