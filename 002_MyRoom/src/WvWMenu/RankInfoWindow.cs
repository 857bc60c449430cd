/*
 * Reuses the rank get window as a read-only rank list. The description window is hidden and the
 * get window is shown. SetRanks starts an update, and when it completes it fills the list, selects
 * the first enabled bar and rebuilds focus.
 */
using UnityEngine;

namespace WvWMenu {
public class RankInfoWindow : WvWRank.RankGetWindow {
	public RankInfoWindow ()
	{}

	public static RankInfoWindow Create ()
	{
		return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, PrefabPath.PREFAB_WINDOW_RANK_INFO_UI).GetComponent<RankInfoWindow> ();
	}

	protected override void Awake ()
	{
		base.Awake ();

		select_title_label_text = StringTable.GetStringTable (StringTable.TableData.Rank_Info_Select_Label);
		description_window_active = false;
		get_window_active = true;
	}

	public override void SetRanks (WvWRank.IRankListAcquisition rank_list_acquisition)
	{
		// The object is captured so the callback can tell whether the window was destroyed before
		// the update finished; a destroyed Unity object compares equal to null.
		GameObject	game_object = gameObject;

		this.rank_list_acquisition = rank_list_acquisition;
		this.rank_list_acquisition.UpdateStart (() => {
			if (game_object == null) {
				return;
			}
			rank_list_meta_datas = this.rank_list_acquisition.ranks;
			FirstEnabledBarClick ();
			UpdateFocus ();
		});
	}
}
} // WvWMenu
