/*
 * Sets up and runs the guild room editing screen. Awake takes the warehouse, edit and move
 * managers and the furniture sensor from the GuildRoomEditManager singleton, switches the sensor
 * off, and builds the other managers on top of them; a single DefaultPatternManager is shared by
 * the placement, reset and clear managers. Start is a coroutine: it waits for the grid data to
 * finish loading behind a connect dialog, refreshes the housing status, then hands this client to
 * the WindowFactory and opens window 0. OnDestroy switches the sensor back on, and the managers
 * are exposed through properties for other code to use.
 */
using UnityEngine;
using GuildRoom;
using System.Collections;


namespace GuildRoomEdit
{
	/// <summary>
	/// UIクライアントクラス
	/// </summary>
	public class UIClient : MonoBehaviour
	{
	    public static readonly string kResourcePath = Module.gxl<string>(1115407709u);
	    
	
		/// <summary>
		/// 倉庫マネージャー
		/// </summary>
		private IFurnitureWarehouseManager m_furniture_warehouse_manager = null;

		/// <summary>
		/// 編集マネージャー
		/// </summary>
		private IEditManager m_edit_manager = null;

		/// <summary>
		/// 天井配置選択マネージャー
		/// </summary>
		private ISelectPlacementManager m_select_ceiling_placement = null;

		/// <summary>
		/// 壁配置選択マネージャー
		/// </summary>
		private ISelectPlacementManager m_select_wall_placement = null;

		/// <summary>
		/// 家具移動マネージャー
		/// </summary>
		private IFurnitureMoveManager m_furniture_move_manager = null;

		/// <summary>
		/// リセットマネージャー
		/// </summary>
		private IResetManager m_reset_manager = null;

		/// <summary>
		/// クリアマネージャー
		/// </summary>
		private IClearManager m_clear_manager = null;

		/// <summary>
		/// リリースマネージャー
		/// </summary>
		private IPublishManager m_publish_manager;
		
		/// <summary>
		/// ギルドルームへのマネージャー
		/// </summary>
		private IGoGuildRoomManager m_go_guild_room_manager = null;
		
		/// <summary>
		/// 家具削除マネージャー
		/// </summary>
		private IRemovalManager m_removal_manager;

		/// <summary>
		/// 家具配置マネージャー
		/// </summary>
		private IPlacementFurnitureManager m_placement_manager = null;
		
		/// <summary>
		/// 家具管理
		/// </summary>
		private GuildRoom.IAllFurnitureManager m_all_furniture_manager = null; 

		/// <summary>
		/// 家具操作受付
		/// </summary>
		private FurnitureControl.FurnitureSensor m_furniture_sensor = null;

		/// <summary>
		/// ステータス管理
		/// </summary>
		private GuildRoom.IHousingStatusManager m_status_manager = null;

		/// <summary>
		/// 家具操作受付プロパティ
		/// </summary>
		protected FurnitureControl.FurnitureSensor furniture_sensor { get { return m_furniture_sensor; } set { m_furniture_sensor = value; } }

		/// <summary>
		/// 倉庫のマネージャープロパティ
		/// </summary>
		public IFurnitureWarehouseManager furniture_warehouse_manager { get { return m_furniture_warehouse_manager; } 
			// Each manager property has a public getter and a protected setter, so only this class
			// or a subclass can replace a manager, for example after calling base.Awake.
			protected set{ m_furniture_warehouse_manager = value; } }
		
		/// <summary>
		/// 編集マネージャープロパティ
		/// </summary>
		public IEditManager edit_manager { get { return m_edit_manager; } 
			protected set{ m_edit_manager = value; } }
		
		/// <summary>
		/// 天井配置するかの選択
		/// </summary>
		public ISelectPlacementManager select_ceiling_placement { get { return m_select_ceiling_placement; } 
			protected set{ m_select_ceiling_placement = value; } }
		
		/// <summary>
		/// 壁配置するかの選択
		/// </summary>
		public ISelectPlacementManager select_wall_placement { get { return m_select_wall_placement; } 
			protected set{ m_select_wall_placement = value; } }
		
		/// <summary>
		/// 家具移動マネージャープロパティ
		/// </summary>
		public IFurnitureMoveManager furniture_move_manager { get { return m_furniture_move_manager; } 
			protected set{ m_furniture_move_manager = value; } }

		/// <summary>
		/// リセットマネージャープロパティ
		/// </summary>
		public IResetManager reset_manager { get { return m_reset_manager; } 
			protected set{ m_reset_manager = value; } }

		/// <summary>
		/// クリアマネージャープロパティ
		/// </summary>
		public IClearManager clear_manager { get { return m_clear_manager; } 
			protected set{ m_clear_manager = value; } }

		/// <summary>
		/// 公開マネージャープロパティ
		/// </summary>
		public IPublishManager publish_manager { get { return m_publish_manager; } 
			protected set{ m_publish_manager = value; } }
		
		/// <summary>
		/// ギルドルーム遷移用マネージャープロパティ
		/// </summary>
		public IGoGuildRoomManager go_guild_room_manager { get { return m_go_guild_room_manager; } 
			protected set{ m_go_guild_room_manager = value; } }
		
		/// <summary>
		/// 家具削除プロパティ
		/// </summary>
		public IRemovalManager removal_manager { get { return m_removal_manager; } 
			protected set{ m_removal_manager = value; } }
		
		/// <summary>
		/// 家具全管理
		/// </summary>
		public GuildRoom.IAllFurnitureManager all_furniture_manager { get { return m_all_furniture_manager; } 
			protected set{ m_all_furniture_manager = value; } }

		/// <summary>
		/// ハウジングステータス管理プロパティ
		/// </summary>
		public GuildRoom.IHousingStatusManager status_manager { get { return m_status_manager; } 
			protected set{ m_status_manager = value; } }

		/// <summary>
		/// 起動処理
		/// </summary>
		protected virtual void Awake()
		{
			// The ConnectCounter is reset here and again in OnDestroy, so the edit screen both
			// starts and ends with a zeroed count.
			ConnectCounter.GetInstance().ResetCount();

			// The warehouse, edit and move managers and the sensor come from this shared instance
			// and are not created here. Every manager built below is new for each UIClient and is
			// wired to these shared objects.
			var edit_manager = GuildRoomEditManager.GetInstance();

			// 家具を持つ倉庫の生成
			m_furniture_warehouse_manager = edit_manager.warehouse_manager;


			// 編集Managerの生成
			m_edit_manager = edit_manager.edit_manager;

			// 家具移動Managerの生成
			m_furniture_move_manager = edit_manager.move_manager;

			// This must be non-null, because the next line dereferences it directly.
			this.furniture_sensor = edit_manager.furniture_sensor;
			
			// The sensor stays disabled for the whole life of this client; only OnDestroy enables
			// it again.
			furniture_sensor.enabled = false;

			// パターン管理Managerの生成
			IDefaultPatternManager pattern_manager = new DefaultPatternManager();

			// 家具配置管理クラスの生成
			m_placement_manager = new PlacementFurnitureManager(pattern_manager);

			// 配置選択Managerの生成
			m_select_ceiling_placement = new SelectPlacementManager();
			// The ceiling and wall selections are two separate instances, so they never share one
			// object.
			m_select_wall_placement = new SelectPlacementManager();

			// リセットManagerの生成
			m_reset_manager = new ResetManager(m_placement_manager, m_edit_manager, 
				m_furniture_warehouse_manager, pattern_manager, m_furniture_move_manager);

			// Clear処理Managerの生成
			m_clear_manager = new ClearManager(m_furniture_warehouse_manager, m_edit_manager, pattern_manager, m_furniture_move_manager);

			// 公開処理Managerの生成
			m_publish_manager = new PublishManager(this, m_edit_manager, m_furniture_move_manager.grid_world);
			
			// ギルドルーム遷移用のマネージャー取得
			m_go_guild_room_manager = new GoGuildRoomManager();

			// 家具削除Managerの生成
			m_removal_manager = new RemovalManager(m_edit_manager, m_furniture_move_manager, m_furniture_warehouse_manager);
			
			// 家具管理クラスの生成
			m_all_furniture_manager = new AllFurnitureManager(m_edit_manager, m_furniture_warehouse_manager);
			
			// ステータス管理クラスの生成
			m_status_manager = new GuildRoom.HousingStatusManager();

			// 削除対象のUIオブジェクトとして登録
			CommonApiBase.AddDeleteUIObject(gameObject);
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		IEnumerator Start()
		{
			// The furniture data is read once, and the loop below polls its grid-load flag on
			// every frame.
			var furniture_data = GlobalResources.GLOBAL_RESOURCES.furnitureData;

			// ロード画面の表示
			if( !furniture_data.is_grid_load_finished )
				CommonUtilBase.CreateConnectDialog();
			
			// Yielding null resumes on the next frame. If the grid is already loaded, no dialog is
			// created and the loop is skipped, but DeleteConnectDialog is still called below.
			while( !furniture_data.is_grid_load_finished )
				yield return null ; 

			// ロード画面の非表示
			CommonUtilBase.DeleteConnectDialog();
			
			// ステータス更新
			yield return m_status_manager.UpdateHousingStatus(()=>{});
			
			// カメラを戻す
			transform.localPosition = Vector3.zero;

			// ページを生成する
			WindowFactory window_factory = gameObject.GetComponent<WindowFactory>();
			// The client is assigned before CreateWindow(0), so the factory already holds it when
			// it builds the first window.
			window_factory.client = this;
			
			// coverページ表示
			window_factory.CreateWindow(0);
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		private void OnDestroy()
		{
			// The null check covers a sensor that was never assigned; otherwise this undoes the
			// disable from Awake.
			if(furniture_sensor != null)
				furniture_sensor.enabled = true;

			// This pairs with the reset in Awake.
			ConnectCounter.GetInstance().ResetCount();
		}
	}
}
