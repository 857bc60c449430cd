/*
 * Sets up guild room edit mode. Init fetches the furniture placement data asynchronously.
 * GetLoadResourcePaths then reads pattern resource paths from that data. Execute wires the edit,
 * move, sensor and warehouse managers onto the shared GuildRoomEditManager singleton. It then
 * waits for the warehouse and room layout requests. Finally it starts the grid load, whose
 * callback places the furniture. Callers should let Init's coroutine finish before calling either
 * of the other two methods, because both read the placement data that Init's callback stores.
 */
using System.Collections;
using UnityEngine;

namespace GuildRoomEdit
{
  public class LayoutMapInTask
  {
    /// <summary>
    /// Holds an empty PlacementData until the callback in Init replaces it.
    /// </summary>
    PlacementData m_placement_data = new PlacementData();

    /// <summary>
    /// The same default pattern manager goes to the placement fetch and, later, supplies the
    /// default ceiling, wall and floor ids for the warehouse.
    /// </summary>
    IDefaultPatternManager m_default_pattern_manager = new DefaultPatternManager();

    public LayoutMapInTask()
    {
    }
    
    /// <summary>
    /// Returns the running coroutine so a caller can yield on it; m_placement_data is replaced only
    /// when the callback fires.
    /// </summary>
    public Coroutine Init()
    {
        var placement = new PlacementFurnitureManager(m_default_pattern_manager);
        return placement.GetPlacementFurniture((PlacementData result) => {
          m_placement_data = result;
        });
    }

    public string[] GetLoadResourcePaths()
    {
      return m_placement_data.GetPatternResourcePaths();
    }

    public IEnumerator Execute()
    {
        var manager = GuildRoomEditManager.GetInstance();
        // The edit manager must exist before the move manager is given a reference to it.
        manager.edit_manager = EditManager.Create();
        IEditManager edit_manager = manager.edit_manager;

        manager.move_manager = new FurnitureMoveManager();
        manager.move_manager.edit_manager = edit_manager;
        manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new FurnitureControlUIClientBuilder(manager));

        manager.warehouse_manager = new FurnitureWarehouseManager();
        IFurnitureWarehouseManager warehouse_manager = manager.warehouse_manager;

        // ダックタイピングなら削れた
        manager.converter = manager.move_manager.converter;
        edit_manager.converter = manager.converter;

        UIManager ui_manager = UIManager.inst;
        ui_manager.mainUI.RegistEventIcon(UGUI.EventIconGridType.Room, UGUI.RoomEditIcon.Create(MenuIconDatas.IconKind.GuildRoomEdit).gameObject);

        SceneManager.inst.isRoomEdit = true;

        LayoutMapExitButtonManager.Create();


        // Both requests ignore their results in the callbacks; yielding only makes grid loading
        // wait until they finish.
        yield return warehouse_manager.UpdateFurnitures((GuildRoom.Furniture[] result) => {});

        // 部屋構造取得
        yield return CommonApi.GuildRoomHouseLayoutStart((ServerApiResult result) => {}, true);

      var grid_loader = new GridLoader();
      // Execute does not wait for this callback: it reaches yield break right after starting the
      // grid load.
      grid_loader.LoadGridStart(() => {
        PlacementFurniture placement = new PlacementFurniture();

        placement.PlacementStart(m_placement_data, edit_manager);

        // For each surface whose placed pattern uid is non-zero, an item with the default pattern
        // id and uid 0 is added to the warehouse. Ceiling, wall and floor repeat the same check.
        if(edit_manager.ceiling_pattern.uid != 0)
        {
          var furniture = new GuildRoom.Furniture();
          furniture.id = m_default_pattern_manager.ceiling;
          furniture.uid = 0;

          warehouse_manager.Add(furniture);
        }

        if(edit_manager.wall_pattern.uid != 0)
        {
          var furniture = new GuildRoom.Furniture();
          furniture.id = m_default_pattern_manager.wall;
          furniture.uid = 0;

          warehouse_manager.Add(furniture);
        }

        if(edit_manager.floor_pattern.uid != 0)
        {
          var furniture = new GuildRoom.Furniture();
          furniture.id = m_default_pattern_manager.floor;
          furniture.uid = 0;

          warehouse_manager.Add(furniture);
        }

        IFurnitureMoveManager move_manager = manager.move_manager;
        var floors = edit_manager.floor_furnitures;
        
        // Each floor furniture from the edit manager is registered with the move manager in array
        // order.
        for(int i = 0; i < floors.Length; i++)
        {
          var floor = floors[i];
          move_manager.AddFloorPlaceInfo(floor);
        }
      });

      yield break;

    }
  }
}
