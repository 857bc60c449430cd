/// <summary>
/// Turns grid coordinates into world positions. GetPosition asks the GridWorld for the cell's x and
/// y index, then steps from the first cell's position by grid_size per index.
/// GetCenterLocalPosition gives a block's center relative to its own corner. grid_world and
/// first_gird_position must be set before GetPosition, which calls m_grid_world directly.
/// </summary>
public class Grid3DConverter {
    GridWorld m_grid_world;
    UnityEngine.Vector3 m_first_gird_position;
    float m_grid_size;

    public GridWorld grid_world{ set { m_grid_world = value; } }
    public UnityEngine.Vector3 first_gird_position{set{ m_first_gird_position = value; }}
    public float grid_size{ set { m_grid_size = value; }get{ return m_grid_size; } }

    public UnityEngine.Vector3 GetPosition(GridBlock grid_block ) {
        return GetPosition(grid_block.x, grid_block.y);
    }

    public UnityEngine.Vector3 GetPosition(int x, int y) {
        int grid_index_x,grid_index_y;
        m_grid_world.GetGridXYIndex(x, y, out grid_index_x, out grid_index_y);

        UnityEngine.Vector3 pos = m_first_gird_position;
        pos.x += m_grid_size * grid_index_x;
        // Rows run toward -z, so with grid_size 2 and y index 3, z drops by 6.
        pos.z -= m_grid_size * grid_index_y;

        return pos;
    }

    public UnityEngine.Vector3 GetCenterLocalPosition(GridBlock grid_block) {
        float width = grid_block.width;
        float height = grid_block.height;

        return GetCenterLocalPosition(width, height);
    }

    public UnityEngine.Vector3 GetCenterLocalPosition(float width, float height) {
        // A 4 by 2 block gives (2, 0, -1), matching the -z row direction used by GetPosition.
        return new UnityEngine.Vector3(width / 2.0f, 0, -height / 2.0f);
    }
}
