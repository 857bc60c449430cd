/// <summary>
/// ギルドルーム・マイルームの画面を番号で作るもの. 各画面のボタンは次の画面の番号を持ち、CreateWindow で切り替える.
/// </summary>
public interface IWindowFactory
{
	/// <summary>ギルドルームの画面.</summary>
	enum WindowType
	{
		/// <summary>
		/// Members take implicit values from 0 in order, so FACILITY is 0 and LAYOUT_MAP_ERROR is
		/// 40. Inserting or reordering a member renumbers every member after it.
		/// </summary>
		FACILITY,
		FACILITY_GO_CONFIRMATION,
		FACILITY_DETAIL_CONFIRMATION,
		FACILITY_DETAIL,
		FACILITY_EXTENSION,
		FACILITY_EXTENSION_RENTAL,
		FACILITY_EXTENSION_COMPLITE,
		FACILITY_EXTENSION_ERROR,
		FACILITY_RENTAL,
		FACILITY_RENTAL_SELECT,
		FACILITY_RENTAL_CONFIRMATION,
		FACILITY_NEW_RENTAL,
		FACILITY_RENTAL_COMPLITE,
		FACILITY_RENTAL_ERROR,
		FACILITY_FRAME_EXTENSION_CONFIRMATION,
		FACILITY_FRAME_EXTENSION_COMPLITE,
		FACILITY_FRAME_EXTENSION_ERROR,
		HOUSING,
		FURNITURE_STOCK,
		FURNITURE_CREATE,
		FURNITURE_CREATE_LIST,
		FURNITURE_CREATE_MATERIAL_SELECT,
		FURNITURE_CREATE_CONFIRMATION,
		FURNITURE_CREATE_ERROR,
		/// <summary>家具制作開始 (作成の確認が自ら開く: 工場に case なし).</summary>
		FURNITURE_CREATE_START,
		/// <summary>家具制作完了 (家具の受け取りが自ら開く: 工場に case なし).</summary>
		FURNITURE_CREATE_COMPLITE,
		/// <summary>
		/// SHORTENING_ITEM is 26, counted after FURNITURE_CREATE_START (24) and
		/// FURNITURE_CREATE_COMPLITE (25), which keep their numbers in the sequence.
		/// </summary>
		SHORTENING_ITEM,
		SHORTENING_ITEM_PURCHASE,
		SHORTENING,
		SHORTENING_ITEM_LACK,
		SHORTENING_ERROR,
		FURNITURE_GET,
		FURNITURE_CREATE_FRAME_EXTENSION_CONFIRMATION,
		FURNITURE_CREATE_FRAME_EXTENSION_COMPLITE,
		FURNITURE_CREATE_FRAME_EXTENSION_ERROR,
		FURNITURE_SALE,
		FURNITURE_SALE_CONFIRMATION,
		FURNITURE_SALE_COMPLITE,
		FURNITURE_SALE_ERROR,
		LAYOUT_MAP_CONFIRMATION,
		LAYOUT_MAP_ERROR,
	}

	/// <summary>レイアウト編集の画面.</summary>
	enum Create
	{
		/// <summary>
		/// Values are fixed and leave gaps at 4, 6, 8, 9, 14, 15 and 21, so a new member needs a
		/// free number. CreateWindow takes a plain int, so a number such as 0 matches both FACILITY
		/// and DeployMenu.
		/// </summary>
		DeployMenu = 0,
		ResetClearMenu = 1,
		PublishMenu = 2,
		ResetWindow = 3,
		ClearWindow = 5,
		PublishWindow = 7,
		FurnitureListWindow = 10,
		CeilingPlacementWindow = 11,
		WallPlacementWindow = 12,
		FloorPlacementWindow = 13,
		FloorPatternSelectWindow = 16,
		CeilingFurnitureAddWindow = 17,
		WallFurnitureAddWindow = 18,
		FloorFurnitureAddWindow = 19,
		RemovalWindow = 20,
		/// <summary>マイルームのみ: 住宅状態エラーの通知.</summary>
		HousingStatusErrorWindow = 22,
	}

	/// <summary>window_type の画面を作る.</summary>
	void CreateWindow(int window_type);
}
