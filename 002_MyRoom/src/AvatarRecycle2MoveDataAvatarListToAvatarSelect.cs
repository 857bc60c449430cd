using System.Collections.Generic;

/// <summary>
/// アバターの選択処理.
/// </summary>
public class AvatarRecycle2MoveDataAvatarListToAvatarSelect : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
	private AvatarRecycle2AvatarSelectWindow m_select_window = null;

	private AvatarRecycle2MaterialAvatarListWindow m_list_window = null;

	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="AvatarRecycle2MoveDataAvatarListToAvatarSelect"/> class.
	/// </summary>
	/// <param name="select_window"> Select window.</param>
	/// <param name="list_window"> List window.</param>
	public AvatarRecycle2MoveDataAvatarListToAvatarSelect(AvatarRecycle2AvatarSelectWindow select_window, AvatarRecycle2MaterialAvatarListWindow list_window)
	{
		this.m_select_window = select_window;
		this.m_list_window = list_window;
	}

	/// <summary>
	/// Calls the back function.
	/// </summary>
	/// <param name="meta_data"> Meta data.</param>
	public void CallBackFunction(AvatarRecycle2AvatarBar.BarMetaData meta_data)
	{
		// The list bar is removed first, so the list is already one short when the candidate is
		// added back.
		this.m_list_window.DestroyItem(meta_data.bar);

		AvatarRecycle2AvatarBar.BarMetaData move_data = new AvatarRecycle2AvatarBar.BarMetaData(meta_data);

		// 移動
		move_data.event_receiver_active = new AvatarRecycle2MoveDataAvatarSelectToAvatarList(this.m_select_window, this.m_list_window);
		// The returned entry gets a fresh forward mover so it can be chosen again.
		this.m_select_window.AddBar(move_data);

		// Removing any item means the list cannot be full, so confirmation is turned off without
		// asking the list window.
		this.m_select_window.select_button_active_flag = false;
	}
}
