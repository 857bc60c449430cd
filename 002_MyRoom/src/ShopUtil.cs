/*
 * Computes shop sale totals with a style bonus, and builds a guild-point display under a UI root:
 * a frame sprite, a left-pivoted title label and a right-pivoted number label. Later calls on the
 * same root only refresh the number text.
 */
using UnityEngine;

public static class ShopUtil {
	// スタイルボーナスを加味した販売金額を計算して返す
	public static int CalcUsingStyleSellPrice (float styleBonusRate, int sellPrice, int amount) {
		// The bonus is rounded up per unit before multiplying by amount; e.g. price 10, rate 0.25
		// gives 10 + ceil(2.5) = 13, and amount 2 returns 26.
		int calc = sellPrice + Mathf.CeilToInt(sellPrice * styleBonusRate);
		return calc * amount;
	}

	public static void AddGuildPointUI (GameObject _root, UIAtlas _atlas, Vector3 _frame_pos, Vector3 _frame_scale,
	                                    GameObject _label_prefab, string _lbl_title_msg, Vector3 _lbl_title_pos, Vector3 _lbl_title_scale, string _lbl_num_msg, Vector3 _lbl_num_pos, Vector3 _lbl_num_scale) {
		UIFilledSprite guild_point_frame_instance;
		GameObject     lbl_title_instance;
		Transform guild_point_frame_instance_transform = _root.transform.Find("lbl_num_instance");

		// 2回目のインスタンス生成は吸収する
		if (guild_point_frame_instance_transform != null) {
			// num部分の更新以外は行わない。
			guild_point_frame_instance_transform.GetComponent<UILabel>().text = _lbl_num_msg;
			// On repeat calls the frame, the title and all passed positions and scales are left
			// untouched.
			return;
		}
		{
			guild_point_frame_instance = UGUI.UIUtil.CreateUIFilledSprite(_atlas, "frame", _root, "guild_point_frame_instance");
			guild_point_frame_instance.transform.localPosition = _frame_pos;
			guild_point_frame_instance.transform.localScale    = _frame_scale;
			guild_point_frame_instance.enabled                 = true;
			guild_point_frame_instance.gameObject.layer        = _root.layer;
		}
		{
			lbl_title_instance                  = NGUITools.AddChild(_root, _label_prefab);
			UILabel      lbl_title_instance_lbl = lbl_title_instance.GetComponent<UILabel>();
			lbl_title_instance_lbl.text   = _lbl_title_msg;
			lbl_title_instance_lbl.pivot  = UIWidget.Pivot.Left;
			lbl_title_instance.name       = "lbl_title_instance";
			lbl_title_instance.transform.localPosition = _lbl_title_pos;
			lbl_title_instance.transform.localScale    = _lbl_title_scale;
			lbl_title_instance.SetActive(true);
		}
		{
			// The number label is cloned from the title instance, so it needs the title block to
			// run first.
			GameObject lbl_num_instance = NGUITools.AddChild(_root, lbl_title_instance);
			UILabel    lbl_num_instance_lbl = lbl_num_instance.GetComponent<UILabel>();
			lbl_num_instance_lbl.text  = _lbl_num_msg;
			lbl_num_instance_lbl.pivot = UIWidget.Pivot.Right;
			lbl_num_instance.name      = "lbl_num_instance";
			lbl_num_instance.transform.localPosition = _lbl_num_pos;
			lbl_num_instance.transform.localScale = _lbl_num_scale;
			lbl_num_instance.SetActive(true);
		}
	}
}
