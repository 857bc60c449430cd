/*
 * Shows a scrolling chat log of at most 100 entries, drawing each message in a cell cloned from
 * one of two prefabs and recycling hidden cells through two pools. OnAddLog and OnLogChanged only
 * queue messages. Each frame, Update flushes that queue: it retires the oldest cells to their
 * pools and then appends new cells at the end of the layout. A cell is created from a pool chosen
 * by its sender but returned to the pool named by its own type field, so each prefab's type
 * decides where its cells go back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PortraitChat
{
	public class PortraitChatLog : MonoBehaviour
	{
		private PortraitChatLogCell ownCellPrefab	{ get { return _ownCellPrefab; } }
		private PortraitChatLogCell otherCellPrefab	{ get { return _otherCellPrefab; } }
		private ScrollRect			scrollView		{ get { return _scrollView; } }
		private List<PortraitChatLogCell>	cellList		{ get { return _cellList; } }
		private List<PortraitChatLogCell>	ownCellPoolList	{ get { return _ownCellPoolList; } }
		private List<PortraitChatLogCell>	otherCellPoolList{ get { return _otherCellPoolList; } }
		
		private List<ChatElement> tempDatas{ get { return _tempDatas; } }

		private const int LogCountMax = 100;
		
		[SerializeField]
		private PortraitChatLogCell _ownCellPrefab;
		[SerializeField]
		private PortraitChatLogCell _otherCellPrefab;
		[SerializeField]
		private ScrollRect _scrollView;

		private List<PortraitChatLogCell>	_cellList = new List<PortraitChatLogCell>();
		private List<PortraitChatLogCell>	_ownCellPoolList = new List<PortraitChatLogCell>();
		private List<PortraitChatLogCell>	_otherCellPoolList = new List<PortraitChatLogCell>();

		private List<ChatElement> _tempDatas = new List<ChatElement>();
		
		private void Update()
		{
			UpdateLog();
		}
		
		public void OnAddLog( ChatElement data )
		{
			tempDatas.Add( data );
		}
		
		/// <summary>
		/// Replaces the whole log: the pending data is swapped for the given array and every
		/// current cell is pooled, and the cells are rebuilt on the next Update.
		/// </summary>
		public void OnLogChanged( ChatElement[] data )
		{
			tempDatas.Clear();
			tempDatas.AddRange( data );
			
			for( int i = 0 ; i < cellList.Count; i++ )
			{
				DeleteCell( cellList[i] );
			}
			cellList.Clear();
		}

		private void UpdateLog()
		{
			if( tempDatas.Count <= 0 ){ return; }
			
			// Only the newest 100 pending entries can be shown, so the older ones are dropped
			// first.
			if( tempDatas.Count > LogCountMax )
			{
				tempDatas.RemoveRange( 0, tempDatas.Count - LogCountMax );
			}
			
			// Example: 95 cells and 10 pending entries give newElementCount 105, newCount 100 and
			// removeCount 5, so the five oldest cells at the front are pooled. Because pending
			// entries were capped at 100, removeCount never exceeds the cell count.
			int newElementCount = cellList.Count + tempDatas.Count;
			int newCount = Mathf.Min( LogCountMax, newElementCount );
			int removeCount = newElementCount - newCount;
			
			// delete over log
			if( removeCount > 0 )
			{
				for( int i = 0; i < removeCount; i++ )
				{
					if (cellList[i].type == PortraitChatLogCell.Type.Own)
					{
						ownCellPoolList.Add(cellList[i]);
						cellList[i].gameObject.SetActive(false);
					}
					else
					{
						otherCellPoolList.Add(cellList[i]);
						cellList[i].gameObject.SetActive(false);
					}
				}
				cellList.RemoveRange( 0, removeCount );
			}
			
			for( int i = 0; i < tempDatas.Count; i++ )
			{
				var data = tempDatas[i];
				var cell = CreateCell( data );

				cell.SetData( data );
				// Pooled cells keep their old position, so each reused or new cell is moved to the
				// end to appear as the newest line.
				cell.transform.SetAsLastSibling();

				cellList.Add( cell );
			}
			
			tempDatas.Clear();
		}
		
		private PortraitChatLogCell CreateCell( ChatElement data )
		{
			// The own-message prefab is used when the sender matches the local player's character
			// number.
			if( data.character_id == PlayerController.inst.playerStatus.charaNo )
			{
				return CreateCell( ownCellPoolList, ownCellPrefab );
			}
			return CreateCell( otherCellPoolList, otherCellPrefab );
		}
		
		private PortraitChatLogCell CreateCell( List<PortraitChatLogCell> pool, PortraitChatLogCell prefab )
		{
			PortraitChatLogCell cell = null;
			if( pool.Count > 0 )
			{
				// Takes the cell from the end of the pool so that removing it does not shift the
				// list.
				int index = pool.Count - 1;
				cell = pool[index];
				pool.RemoveAt( index );
			}
			else
			{
				// Clones under the prefab's parent so that the cell joins the same layout
				// container.
				cell = Instantiate( prefab, prefab.transform.parent );
			}
			cell.gameObject.SetActive( true );
			
			return cell;
		}
		
		private void DeleteCell( PortraitChatLogCell cell )
		{
			if( cell.type == PortraitChatLogCell.Type.Own )
			{
				ownCellPoolList.Add( cell );
			}
			else
			{
				otherCellPoolList.Add( cell );
			}
			cell.gameObject.SetActive( false );
		}
	}
}
