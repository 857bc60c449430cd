/*
 * Shows the status preview of a furniture item chosen from a list. Execute expects a bar whose
 * metadata is a FurnitureBar.BarMetaData and passes its furniture id to the preview given at
 * construction.
 */
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	///	家具一覧で家具を選択するコマンド.
	/// </summary>
	public class SelectFurnitureSetStatusPreviewBarCommand : IBarCommand
	{
		/// <summary>
		/// ステータスプレビュー.
		/// </summary>
		private StatusPreviewUI m_status_preview;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="status_preview">ステータスプレビュー.</param>
		public SelectFurnitureSetStatusPreviewBarCommand( StatusPreviewUI status_preview )
		{
			m_status_preview = status_preview;
		}

		//------.
		// 開始.
		//------.
		public virtual void Execute( BarBase bar )
		{
			var meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
			// 家具のプレビューを取得.
			var status = new FurnitureStatusPreveiwInfo( meta_data.furniture.id );
			// ステータスをセット.
			m_status_preview.SetInfo( status );
		}

	}
}
