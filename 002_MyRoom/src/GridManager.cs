/*
 * Builds a grid of prefab copies under this object, laid out on the local X/Z plane. Both
 * CreateGrid overloads first call ClearGrid and then fill m_grids as a jagged [row][column] array;
 * the bool overload leaves null cells where the flag is false.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
    [SerializeField] private GameObject m_prefab;
    [SerializeField] private float m_clearance = 0.1f;

    /// <summary>
    /// Starts as a single empty row, so ClearGrid can loop over it before any grid exists.
    /// </summary>
    private GameObject[][] m_grids = new GameObject[][] { new GameObject[0] };

    public void CreateGrid(int x_amount, int z_amount, float interval)
    {
        ClearGrid();

        GameObject obj;
        Vector3 temp;
        m_grids = new GameObject[z_amount][];
        // Each copy is scaled to interval minus clearance on every axis; with interval 1 and the
        // default 0.1 clearance, each cell is 0.9, leaving a gap between neighbours.
        Vector3 scale = new Vector3(interval - m_clearance, interval - m_clearance, interval - m_clearance);

        temp = Vector3.zero;
        for (int i = 0; i < z_amount; ++i)
        {
             m_grids[i] = new GameObject[x_amount];
             for (int j = 0; j < x_amount; ++j)
             {
                m_grids[i][j] = obj = GameObject.Instantiate(m_prefab);
                // Column j runs along +X and row i along -Z, each offset by half a unit; with
                // interval 1, row 1 column 2 lands at local (2.5, 0, -1.5).
                temp.x = interval * j + 0.5f;
                temp.z = interval * -(i + 1) + 0.5f;

                obj.transform.parent = this.transform;
                obj.transform.localPosition = temp;
                obj.transform.localScale = scale;
             }
        }
    }

    public void CreateGrid(bool[][] grid_info, float interval)
    {
        ClearGrid();
        
        GameObject obj;
        Vector3 temp;
        m_grids = new GameObject[grid_info.Length][];
        Vector3 scale = new Vector3(interval - m_clearance, interval - m_clearance, interval - m_clearance);

        temp = Vector3.zero;
        for(int i = 0; i < grid_info.Length; ++i)
        {
            // Each row takes its own length from grid_info, so rows of different lengths give a
            // jagged grid.
            m_grids[i] = new GameObject[grid_info[i].Length];
            for (int j = 0; j < grid_info[i].Length; ++j)
            {
                if (grid_info[i][j])
                {
                    m_grids[i][j] = obj = GameObject.Instantiate(m_prefab);
                    temp.x = interval * j + 0.5f;
                    temp.z = interval * -(i + 1) + 0.5f;

                    obj.transform.parent = this.transform;
                    obj.transform.localPosition = temp;
                    obj.transform.localScale = scale;
                }
                else
                {
                    // Empty cells stay null, so indices still match grid_info and ClearGrid skips
                    // them.
                    m_grids[i][j] = null;
                }
            }
        }
    }

    public void ClearGrid()
    {
        var grids = m_grids;
        for (int i = 0; i < grids.Length; i++)
        {
            var prefabs = grids[i];
            for (int j = 0; j < prefabs.Length; j++)
            {
                var obj = prefabs[j];
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
        }
        // Resets to the same single empty row as the field initializer.
        m_grids = new GameObject[][] { new GameObject[0] };
    }
}
