/// <summary>
/// アバターの選択処理.
/// </summary>
public class AvatarRecycle2MoveDataAvatarSelectToAvatarList : GenericCallBack<AvatarRecycle2AvatarBar.BarMetaData>
{
	private AvatarRecycle2AvatarSelectWindow m_select_window = null;

	private AvatarRecycle2MaterialAvatarListWindow m_list_window = null;

	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="AvatarRecycle2MoveDataAvatarSelectToAvatarList"/> class.
	/// </summary>
	/// <param name="select_window"> Select window.</param>
	/// <param name="list_window"> List window.</param>
	public AvatarRecycle2MoveDataAvatarSelectToAvatarList(AvatarRecycle2AvatarSelectWindow select_window, AvatarRecycle2MaterialAvatarListWindow list_window)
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
		// A copy is added to the list; the original entry stays valid until its bar is destroyed.
		AvatarRecycle2AvatarBar.BarMetaData move_data = new AvatarRecycle2AvatarBar.BarMetaData(meta_data);

		// 移動
		if (this.m_list_window.AddItem(move_data) == false)
			return;

		// 終了
		this.m_select_window.DestroyBar(meta_data);

		// 移動
		move_data.event_receiver_active = new AvatarRecycle2MoveDataAvatarListToAvatarSelect(this.m_select_window, this.m_list_window);

		this.m_select_window.select_button_active_flag = this.m_list_window.IsFullyInList();
	}
}
