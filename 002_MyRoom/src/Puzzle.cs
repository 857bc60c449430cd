/*
 * Holds a rectangular true/false cell mask placed at integer grid coordinates, and a Unity
 * component that moves and rotates one such block along with its 3D display object. GridBlock
 * keeps the cells as rows indexed [y][x]; its rotation, per-cell lookup and overlap test all read
 * the same m_x, m_y, m_width and m_height. GridMoveController shares one GridBlock with its
 * GridManager and Grid3DConverter. The converter must be assigned before Init, and Init must run
 * before Move or Rotate90, because all three use the converter and the display object.
 */
using UnityEngine;

public class GridBlock
{
	private int m_x;
	private int m_y;
	private int m_width;
	private int m_height;
	private int m_angle;
	private bool[][] m_grids = new bool[0][];


	private byte m_category;	// 大まかな分類を持っておきたいときに使用する




	public GridBlock(){}

	public GridBlock( int width, int height )
	{
		CreateGrid( width, height );
	}

	public GridBlock( int width, int height, int x, int y )
	{
		CreateGrid( width, height );
		m_x = x;
		m_y = y;
	}


	public bool[][] grids {
		get {
			return m_grids;
		}
		set {
			// The rows are copied into new arrays, so later edits to the caller's array do not
			// change this block. Width comes from the first row. A null value sets width and
			// height to zero but keeps the old cells.
			if( value != null ){
				m_height = value.Length;
				if( value.Length > 0 ){
					m_width = value[ 0 ].Length;
					if( value[ 0 ] != null ){
						if( value[ 0 ].Length > 0 ){
							m_grids = new bool[ m_height ][];
							for( int j = 0 ; j < m_height ; j++ ){
								m_grids[ j ] = new bool[ m_width ];
								for( int i = 0 ; i < m_width ; i++ ){
									bool t = value[ j ][ i ];
									m_grids[ j ][ i ] = t;
								}
							}
						}
					}
				}
			}else{
				m_height = 0;
				m_width = 0;
			}
		}
	}



	public int x {
		get {
			return m_x;
		}
		set {
			m_x = value;
		}
	}


	public int y {
		get {
			return m_y;
		}
		set {
			m_y = value;
		}
	}


	public int width {
		get {
			return m_width;
		}
		protected set {
			m_width = value;
		}
	}


	public int height {
		get {
			return m_height;
		}
		protected set {
			m_height = value;
		}
	}


	public int right {
		get {
			// Gives the last occupied column, inclusive: x=2 with width 3 gives 4. A width of 0 is
			// clamped so the result is x.
			int w = width-1;
			return x + ( w < 0 ? 0 : w );
		}
	}


	public int bottom {
		get {
			int h = height-1;
			return y + ( h < 0 ? 0 : h );
		}
	}


	public int angle {
		get {
			return m_angle;
		}
		set {
			// This rotates until the stored angle matches, at most four times. Setting 180 from 0
			// takes two turns. A value other than 0, 90, 180 or 270 never matches, and four turns
			// bring the cells back to where they started.
			for( int i = 0 ; i < 4 && m_angle != value ; i++ ){
				Rotate90();
			}
		}
	}


	public byte category {
		get {
			return m_category;
		}
		set {
			m_category = value;
		}
	}




	/// <summary>
	/// The arguments are world coordinates. Null means the point is outside the block's rectangle,
	/// which is different from a false cell inside it.
	/// </summary>
	public bool? GetWorldGrid( int x, int y )
	{
		if( x < m_x ){
			return null;
		}else if( m_width <= x - this.x ){
			return null;
		}else if( y < this.y ){
			return null;
		}else if( m_height <= y - this.y ){
			return null;
		}else{
			return m_grids[ y - m_y ][ x - m_x ];
		}
	}




	public bool IsOverlapping( GridBlock other )
	{
		int check_x;
		int check_y;
		int check_r;
		int check_b;
		// The bounding rectangles are intersected first, so only the shared region is scanned,
		// with inclusive edges. The method returns on the first cell that is true in both blocks.
		if( GetOverlapRect( other.m_x, other.m_y, other.right, other.bottom, out check_x, out check_y, out check_r, out check_b ) ){
			for( int j = check_y ; j <= check_b ; j++ ) for( int i = check_x ; i <= check_r ; i++ ){
				// ここで重ね合わせをチェックししい
				bool? one = GetWorldGrid( i, j );
				bool? oth = other.GetWorldGrid(  i, j  );
				if(  one != null && one.Value && oth != null && oth.Value  ){
					return true;
				}
			}
			return false;
		}
		return false;
	}




	/// <summary>
	/// Each new cell is new[x][y] = old[h-1-y][x], so old columns become rows. For a 2×3 block,
	/// new[0][0] takes old[1][0] and the result is 3×2. The origin (m_x, m_y) is not moved.
	/// </summary>
	public void Rotate90()
	{
		bool[][] rotated_grids = new bool[m_width][];
		for( int x = 0 ; x < m_width ; x++ ){
			rotated_grids[ x ] = new bool[ m_height ];
			for( int y = 0 ; y < m_height ; y++ ){
				rotated_grids[ x ][ y ] = m_grids[ m_height - ( y + 1 ) ][ x ];
			}
		}
		m_grids = rotated_grids;
		int tmp = m_width;
		m_width = m_height;
		m_height = tmp;
		m_angle = ( m_angle + 90 ) % 360;
	}




	/// <summary>
	/// Clears every cell but keeps the size and position.
	/// </summary>
	public void Reset()
	{
		for( int x = 0 ; x < m_width ; x++ )for( int y = 0 ; y < m_height ; y++ ){
			m_grids[ y ][ x ] = false;
		}
	}




	//以下は protected 関数
		protected void CreateGrid( int width, int height )
		{
			// New blocks start fully occupied.
			m_grids = new bool[ height ][];
			for( int y = 0 ; y < height ; y++ ){
				m_grids[ y ] = new bool[ width ];
				for( int x = 0 ; x < width ; x++ ){
					m_grids[ y ][ x ] = true;
				}
			}

			m_width = width;
			m_height = height;
		}

		protected bool IsOverlappingRect( int other_x, int other_y, int other_right, int other_bottom )
		{
			// Edges are inclusive, so rectangles that share only one row or column still count as
			// overlapping.
			if( other_right < m_x ){
				return false;
			}else if( right < other_x ){
				return false;
			}else if( bottom < other_y ){
				return false;
			}else if( other_bottom < m_y ){
				return false;
			}else{
				return true;
			}
		}

		protected bool GetOverlapRect( int other_x, int other_y, int other_right, int other_bottom, out int world_x, out int world_y, out int world_right, out int world_bottom )
		{
			if( IsOverlappingRect( other_x, other_y, other_right, other_bottom ) ){
				// The start is clamped to the larger origin and the end to the smaller right or
				// bottom edge, giving the inclusive intersection.
				if( other_x < m_x ){
					world_x = m_x;
				}else{
					world_x = other_x;
				}

				if( other_y < m_y ){
					world_y = m_y;
				}else{
					world_y = other_y;
				}

				if( other_right <= right ){
					world_right = other_right;
				}else{
					world_right = right;
				}

				if( other_bottom <= bottom ){
					world_bottom = other_bottom;
				}else{
					world_bottom = bottom;
				}

				return true;
			}
			// When the rectangles do not intersect, the out values are set to zero because the
			// compiler requires them to be assigned.
			world_x = 0;
			world_y = 0;
			world_right = 0;
			world_bottom = 0;
			return false;
		}
}

public class GridMoveController : MonoBehaviour
{
	public static readonly string kGameObjectName = "GridMoveController";
	[ SerializeField ] private GridManager m_grid_manager;
	private GameObject m_display_object;
	private Grid3DConverter m_converter;
	private GridBlock m_grid_block = new GridBlock();




	public static GridMoveController Find()
	{
		// The lookup is by GameObject name. If no object has that name, a new instance is created
		// from the prefab.
		GameObject obj = GameObject.Find( kGameObjectName );
		if( obj != null ){
			return obj.GetComponent<GridMoveController>();
		}
		return Create();
	}




	public static GridMoveController Create()
	{
		GridMoveController result = null;
		Object tmp = Resources.Load( "GridMoveController" );
		// Returns null when the Resources prefab is missing.
		if( tmp != null ){
			result = ( Instantiate( tmp ) as GameObject ).GetComponent<GridMoveController>();
			result.gameObject.name = kGameObjectName;
		}
		return result;
	}




	public GridBlock grid_block {
		get {
			return m_grid_block;
		}
	}


	public int angle {
		get {
			return m_grid_block.angle;
		}
	}


	public GameObject display_object {
		get {
			return m_display_object;
		}
	}


	public bool grid_visible {
		set {
			m_grid_manager.gameObject.SetActive( value );
		}
	}

	public float display_object_y {
		set {
			Vector3 localPosition = m_display_object.transform.localPosition;
			localPosition.y = value;
			m_display_object.transform.localPosition = localPosition;
		}
	}


	public Grid3DConverter converter {
		set {
			m_converter = value;
		}
	}




	public void Init( GameObject display_object, GridBlock grid_block )
	{
		m_grid_block = grid_block;
		m_grid_manager.CreateGrid( m_grid_block.grids, m_converter.grid_size );
		m_display_object = display_object;
		m_display_object.transform.parent = this.transform;
		float work_height = m_grid_block.height;
		float work_width = m_grid_block.width;
		// Centers the display object on the block. Rows run along negative z, so half the height
		// is subtracted. The current local y is kept.
		m_display_object.transform.localPosition = new Vector3( work_width/2f, m_display_object.transform.localPosition.y, -work_height/2 );
		m_display_object.transform.eulerAngles = new Vector3( 0, m_grid_block.angle, 0 );
		// The world position comes from the converter, so m_converter must already be set.
		transform.position = m_converter.GetPosition( m_grid_block );
	}




	public void Move( int x, int y )
	{
		// The arguments are offsets added to the current grid position, not absolute coordinates.
		m_grid_block.x += x;
		m_grid_block.y += y;
		this.transform.position = m_converter.GetPosition( m_grid_block );
	}


	public void Rotate90()
	{
		m_grid_block.Rotate90();
		// The block's width and height swap when it turns, so the display object is re-centered
		// through the converter. Its current height is preserved.
		Vector3 center_local_pos = m_converter.GetCenterLocalPosition( m_grid_block );
		center_local_pos.y = m_display_object.transform.localPosition.y;
		m_display_object.transform.localPosition = center_local_pos;
		m_display_object.transform.eulerAngles = new Vector3( 0, m_grid_block.angle, 0  );
		// The grid visual is rebuilt so it matches the rotated cell mask.
		m_grid_manager.CreateGrid( m_grid_block.grids, m_converter.grid_size );

	}
}
