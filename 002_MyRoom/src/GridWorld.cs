/*
 * Keeps a rectangular field with inclusive edges and a keyed set of GridBlock objects, and answers
 * collision and coordinate questions about them. Blocks are registered by a long key.
 * IsOverlapping tests a block against every registered block whose category bits it shares. The
 * two IsOverWall overloads look only at the cells of a block that lie outside the field edges,
 * asking the block through GetWorldGrid whether each cell there counts. The index helpers turn
 * positions, (x, y) grid indices and flat row-major indices into one another, all measured from
 * the left and top edges.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GridWorld
{
    /// <summary>
    /// Inclusive field edges, set only through the write-only properties below. The wall tests and
    /// every index conversion read them, so they must be set before any of those calls.
    /// </summary>
    int m_field_left;
    int m_field_right;
    int m_field_top;
    int m_field_bottom;
    /// <summary>
    /// Registered blocks by key. AddBlock never replaces an entry, so each key holds at most one
    /// block.
    /// </summary>
    CompactDictionary<long, GridBlock> m_blocks = new CompactDictionary<long, GridBlock>();

    public GridWorld()
    {
    }
    public int field_left
    {
        set
        {
            m_field_left = value;
        }
    }
    public int field_right
    {
        set
        {
            m_field_right = value;
        }
    }
    public int field_top
    {
        set
        {
            m_field_top = value;
        }
    }
    public int field_bottom
    {
        set
        {
            m_field_bottom = value;
        }
    }

    /// <summary>
    /// Edges are inclusive, so left = 0 and right = 9 give a width of 10.
    /// </summary>
    public int field_width
    {
        get
        {
            return m_field_right - m_field_left + 1;
        }
    }

    /// <summary>
    /// Returns false and keeps the existing block when the key is already present.
    /// </summary>
    public bool AddBlock( long key , GridBlock block )
    {
        if( m_blocks.ContainsKey( key ) )
        {
            return false;
        }
        m_blocks.Add(key, block );
        return true;
    }

    /// <summary>
    /// Returns null rather than throwing when the key is not registered.
    /// </summary>
    public GridBlock GetBlock( long key )
    {
        if( m_blocks.ContainsKey( key ) )
        {
            return m_blocks[key];
        }
        return null;
    }

    public void RemoveBlock( long key )
    {
        if( m_blocks.ContainsKey( key ) )
        {
            m_blocks.Remove( key );
        }
    }

    public void Clear( )
    {
        m_blocks.Clear( );
    }

    // 移動後の位置で壁判定を行い、位置は元に戻す
    // return bit1:X方向 bit2:Y方向

    public int IsOverWall( GridBlock block , int move_x , int move_y ) 
    {
        // Bit 1 is set when the horizontal move hits a wall and bit 2 when the vertical move does,
        // so a result of 3 means both.
        int result = 0;

        // 1. 限界チェック

        int check_start = 0;
        int check_end = 0;

        // The block is shifted in place and shifted back below; block.right is read only after the
        // shift.
        block.x += move_x;
        // Only the columns outside the field are scanned: [x, left) on the left, or (right,
        // block.right] on the right. With left = 0 and x moved to -2, columns -2 and -1 are
        // checked. A block inside the field leaves the range 0..0, so the loop does not run.
        if ( block.x < m_field_left )
        {
            check_start = block.x;
            check_end = m_field_left;
        }
        else if ( block.right > m_field_right )
        {
            check_start = m_field_right + 1;
            check_end = block.right + 1;
        }

        for ( int i = check_start; i < check_end; i++ )
        {
            for ( int j = block.y; j <= block.bottom; j++ )
            {
                // A null cell is skipped. The first true cell sets the bit and ends both loops.
                Nullable<bool> w = block.GetWorldGrid( i, j );

                if ( w == null )
                {
                    continue;
                }

                if ( w.Value )
                {
                    result |= 1;
                    break;
                }
            }

            if ( ( result & 1 ) > 0 )
            {
                break;
            }
        }

        // X is restored before the vertical test, so that test uses the original column span and
        // not the moved one.
        block.x -= move_x;

        // 2. move_yのぶんの判定

        int row_start = 0;
        int row_end = 0;

        // Y is shifted by the full move_y and then restored at the end, so the block leaves this
        // call with the position it had on entry.
        block.y += move_y; // V5-170430移動数分修正
        if ( block.y < m_field_top )
        {
            row_start = block.y;
            row_end = m_field_top;
        }
        else if ( block.bottom > m_field_bottom )
        {
            row_start = m_field_bottom + 1;
            row_end = block.bottom + 1;
        }

        for ( int i = row_start; i < row_end; i++ )
        {
            for ( int j = block.x; j <= block.right; j++ )
            {
                Nullable<bool> w = block.GetWorldGrid( j, i );

                if ( w == null )
                {
                    continue;
                }

                if ( w.Value )
                {
                    result |= 2;
                    break;
                }
            }

            if ( ( result & 2 ) > 0 )
            {
                break;
            }
        }

        block.y -= move_y;// V5-170430移動数分修正

        return result;
    }
    public bool IsOverWall( GridBlock block , out int over_x , out int over_y )
    {
        // Unlike the overload above, this one tests the block where it stands. It counts how many
        // outside rows and columns contain at least one true cell.
        over_x = 0;
        over_y = 0;

        // 1. Y方向の限界チェック

        int row_start = 0;
        int row_end = 0;

        if ( block.y < m_field_top )
        {
            row_start = block.y;
            row_end = m_field_top;
        }
        else if ( block.bottom > m_field_bottom )
        {
            row_start = m_field_bottom + 1;
            row_end = block.bottom + 1;
        }

        for ( int i = row_start; i < row_end; i++ )
        {
            for ( int j = block.x; j <= block.right; j++ )
            {
                Nullable<bool> w = block.GetWorldGrid( j, i );

                if ( w == null )
                {
                    continue;
                }

                if ( w.Value )
                {
                    over_y = over_y + 1;
                    break;
                }
            }
        }

        // Only overflow on the top side is reported as negative.
        if ( block.y < m_field_top )
        {
            // If rows -2 and -1 above top = 0 both hold a true cell, over_y becomes 2 and then -2.
            // Overflow past the bottom stays positive.
            over_y = over_y * -1;
        }

        // 2. X方向の限界チェック

        int check_start = 0;
        int check_end = 0;

        if ( block.x < m_field_left )
        {
            check_start = block.x;
            check_end = m_field_left;
        }
        else if ( block.right > m_field_right )
        {
            check_start = m_field_right + 1;
            check_end = block.right + 1;
        }

        for ( int i = check_start; i < check_end; i++ )
        {
            for ( int j = block.y; j <= block.bottom; j++ )
            {
                Nullable<bool> w = block.GetWorldGrid( i, j );

                if ( w == null )
                {
                    continue;
                }

                if ( w.Value )
                {
                    over_x = over_x + 1;
                    break;
                }
            }
        }

        // Only overflow on the left side is reported as negative.
        if ( block.x < m_field_left )
        {
            // The same sign rule applies to columns: -2 means two columns past the left edge, and
            // +2 means two past the right edge.
            over_x = over_x * -1;
        }

        // Reports true when either axis has any counted overflow. The signed counts are left in
        // the out parameters.
        if ( over_x != 0 )
        {
            return true;
        }

        return ( over_y != 0 );
    }
    // ブロック対ブロック判定
    public bool IsOverlapping( GridBlock block )
    {
        // A registered block is skipped when it shares no category bit with the tested block, or
        // when it is the tested block itself. The per-block test is left to
        // GridBlock.IsOverlapping.
        foreach ( GridBlock wall in m_blocks.Values )
        {
            if ( (block.category & wall.category) == 0 )
            {
                continue;
            }

            if ( wall == block )
            {
                continue;
            }

            if ( wall.IsOverlapping( block ) == false )
            {
                continue;
            }

            return true;
        }

        return false;
    }
    public void GetGridXYIndex( int x , int y , out int index_x , out int index_y )
    {
        // Equal to x - left: with left = -3, x = 2 gives index 5.
        index_x = -( m_field_left - x );
        index_y = -( m_field_top - y );
    }
    public void GetGridPositionInXYIndex( int index_x , int index_y , out int x , out int y )
    {
        x = m_field_left + index_x;
        y = m_field_top + index_y;
    }

    public void GetPositionInIndex( int index , out int x , out int y )
    {
        int tile_x;
        int tile_y;
        GetGridXYIndexInIndex( index , out tile_x , out tile_y );
        GetGridPositionInXYIndex( tile_x , tile_y , out x , out y );
    }

    public int GetGridIndexInXYIndex( int index_x , int index_y )
    {
        // Row-major order: with width 10, (3, 2) gives 23.
        return index_y * field_width + index_x;
    }

    public int GetGridIndexInPosition( int x , int y )
    {
        int tile_x;
        int tile_y;
        GetGridXYIndex( x , y , out tile_x , out tile_y );
        return GetGridIndexInXYIndex( tile_x , tile_y );
    }

    public void GetGridXYIndexInIndex( int index , out int index_x , out int index_y )
    {
        int tile_width = field_width;

        // The inverse of GetGridIndexInXYIndex: 23 with width 10 gives 23 % 10 = 3 and 23 / 10 =
        // 2.
        index_x = index % tile_width;
        index_y = index / tile_width;
    }
}
