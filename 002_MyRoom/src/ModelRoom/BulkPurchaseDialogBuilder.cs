/*
 * A builder that looks up the shop product id for a field when constructed, then creates the bulk
 * purchase dialog and fills it in step by step. CreateWindow must run first, because every other
 * step uses the stored window.
 */
using System;
using MyRoomEnter;
using UnityEngine;

namespace ModelRoom
{
	public class BulkPurchaseDialogBuilder : IBulkPurchaseDialogBuilder
	{
		public BulkPurchaseDialogBuilder(Action finished, int field_no)
		{
			this.m_finished = finished;
			this.m_product_id = GlobalResources.GLOBAL_RESOURCES.myRoomModelRoomData.GetACShopProductID(field_no);
		}

		public void CreateWindow()
		{
			this.m_window = BulkPurchaseDialog.Create();
		}

		public void SetRoomEnterManager()
		{
			IRoomEnterManager room_enter_manager = new RoomEnterManager();
			// The room entry uses the current field player's number as its character id.
			room_enter_manager.character_id = PlayerController.inst.fieldPlayer.playerNo;
			this.m_window.SetRoomEnterManager(room_enter_manager);
		}

		public void SetProductID()
		{
			this.m_window.SetProductID(this.m_product_id);
		}

		public void SetCloseButtonCommand()
		{
			// Closing deletes the window if it still exists, then always reports completion
			// through the finished callback.
			this.m_window.SetCloseButtonCommand(delegate()
			{
				if (this.m_window != null)
				{
					this.m_window.Delete();
				}
				this.m_finished();
			});
		}

		public void SetHelpBookElement()
		{
			this.m_window.SetHelpBookElement();
		}

		public BulkPurchaseDialog GetWindow()
		{
			return this.m_window;
		}

		private Action m_finished;

		private int m_product_id;

		private BulkPurchaseDialog m_window;
	}
}
