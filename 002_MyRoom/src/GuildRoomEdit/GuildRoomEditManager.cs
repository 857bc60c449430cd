/*
 * Lazily created singleton that holds the edit, warehouse and move managers, the furniture sensor
 * and the grid converter used during room editing. Other code assigns each one through its
 * property, and Clear drops them all and destroys the sensor's GameObject.
 */
using UnityEngine;
using FurnitureControl;

namespace GuildRoomEdit {
public class GuildRoomEditManager
{
    private static GuildRoomEditManager static_instance;

    public static GuildRoomEditManager GetInstance()
    {
        // Created on the first call and reused afterwards, including after Clear, which empties
        // the instance but keeps it.
        if (static_instance == null)
        {
            static_instance = new GuildRoomEditManager();
        }
        return static_instance;
    }

    private IEditManager m_edit_manager;
    private IFurnitureWarehouseManager m_warehouse_manager;
	private IFurnitureMoveManager m_move_manager;
    private FurnitureSensor m_furniture_sensor;
    private Grid3DConverter m_converter;


    public IEditManager edit_manager
    {
        get { return m_edit_manager;}
        set { m_edit_manager = value;}
    }

    public IFurnitureWarehouseManager warehouse_manager
    {
        get { return m_warehouse_manager;}
        set { m_warehouse_manager = value;}
    }

	public IFurnitureMoveManager move_manager
	{
		get {return m_move_manager;}
		set {m_move_manager = value;}
	}

	public FurnitureSensor furniture_sensor
	{
		get { return m_furniture_sensor; }
		set { m_furniture_sensor = value; }
	}

    public Grid3DConverter converter
    {
        get { return m_converter;}
        set { m_converter = value;}
    }

    public void Clear()
    {
        m_edit_manager = null;
        m_warehouse_manager = null;
        m_move_manager = null;

        // The sensor lives in the scene, so its GameObject is destroyed rather than only its
        // reference dropped.
        if (m_furniture_sensor != null)
        {
            GameObject.Destroy(m_furniture_sensor.gameObject);
        }

        m_furniture_sensor = null;
        m_converter = null;
    }
}

}
