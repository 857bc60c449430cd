/*
 * Shows a furniture creation slot with an hourglass and a category name in place of the base bar's
 * time gauge. Start hides the inherited time sprites, and the MetaData and Update overrides
 * replace the base ones without calling them, so the base fill gauge and its create time are not
 * used here. The MetaData setter shows the hourglass from the finish time. Update counts the name
 * label down only while the hourglass is shown, and switches to the finished layout once that time
 * passes.
 */
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 砂時計のついた家具生成バー.
	/// </summary>
	public class FurnitureCreateHourglassBar : FurnitureCreateBar
	{
		#region Constant Members

		/// <summary>
		/// リソースパス.
		/// </summary>
		public static readonly string kResourcePath = "GuildRoomScene/GuildRoomUI/FurnitureCreateHourglassBar" ;

		#endregion

		#region Private Members
		#region Unity System

		/// <summary>
		/// 砂時計.
		/// </summary>
		[SerializeField]
		private UISprite m_hourglass_sprite ;

		/// <summary>
		/// カテゴリーの名前を表示するラベル.
		/// </summary>
		[SerializeField]
		private UILabel categoryNameLabel ;

		#endregion
		#endregion

		#region Bar Base
		/// <summary>
		/// バーのメタデータを設定・取得.
		/// </summary>
		public override object MetaData
		{
			get{ return meta_data ; }
			set
			{
				meta_data = (BarMetaData)value ;

				if( meta_data.situation.is_open )
				{
					// 制作完了.
					var completion = meta_data.situation.finish_time <= System.DateTime.Now ;

					// 砂時計.
					m_hourglass_sprite.gameObject.SetActive ( !completion ) ;

					// Recipe id 0 means nothing is being made, so the category label is disabled
					// and the name label is moved to the origin. A running job leaves the label
					// text to Update.
					if ( meta_data.situation.recipe_id == 0 )
					{
						name_label_text = StringTable.GetStringTable (StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NAME);

						categoryNameLabel.enabled = false ;

						nameLabelObj.transform.SetLocalPosY ( 0.0f ) ;

						nameLabelObj.transform.SetLocalPosX ( 0.0f ) ;
					}
					else if ( completion )
					{
						name_label_text = StringTable.GetStringTable (StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NONE);

						nameLabelObj.transform.SetLocalPosX ( 0.0f ) ;

						categoryNameLabel.transform.SetLocalPosX ( 0.0f ) ;
					}
				}

				create_bar_active = meta_data.situation.is_open ;
				extension_bar_active = !meta_data.situation.is_open ;

				// The lookup also runs for recipe id 0 or a closed slot. The category label text
				// changes only when both the recipe and its category are found.
				var recipe = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData.Find ( meta_data.situation.recipe_id ) ;

				if ( recipe != null )
				{
					var category = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.Find ( recipe.category ) ;

					if ( category != null )
					{
						categoryNameLabel.text = category.name ;
					}
				}
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Start()
		{
			base.Start () ;

			// 時間表示を非表示に.
			time_back_sprite_active = false ;
			time_sprite_active = false ;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		protected override void Update()
		{
			// データ取得前は処理を行わない.
			if ( meta_data == null )
			{
				return ;
			}

			// 砂時計が非表示なら処理を行わない.
			if ( !m_hourglass_sprite.gameObject.activeSelf )
			{
				return ;
			}

			// ゲーム起動から制作終了までの時間.
			var total_time = meta_data.situation.finish_time - System.DateTime.Now ;

			// 制作完了時刻を過ぎていれば補正.
			if ( total_time.TotalMinutes <= 0.0 )
			{
				// This is the same finished layout the MetaData setter uses. Hiding the hourglass
				// makes every later frame return early.
				name_label_text = StringTable.GetStringTable (StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_NONE);

				nameLabelObj.transform.SetLocalPosX ( 0.0f ) ;

				// 砂時計.
				m_hourglass_sprite.gameObject.SetActive ( false ) ;

				categoryNameLabel.transform.SetLocalPosX ( 0.0f ) ;

				return ;
			}
			
			name_label_text = 
				string.Format (  StringTable.GetStringTable (StringTable.TableData.GUILD_HOUSE_FURNITURE_CREATE_BAR_TIME), (int)total_time.TotalHours, total_time.Minutes, total_time.Seconds);
		}

		#endregion
	}
}
