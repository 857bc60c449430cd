/*
 * One row of a campaign list: assigning data fills the name label and shows the active-now label
 * only for applied campaigns, Select and NonSelect swap the background frame, and a click passes
 * the assigned data to onClick.
 */
using UnityEngine;
using System;

public class UnitCampaignBar : MonoBehaviour
{
	/// <summary>
	/// 名前
	/// </summary>
	private UILabel nameLabel { get { return _nameLabel; } }
	[SerializeField]
	private UILabel _nameLabel = null;
	/// <summary>
	/// 適応中
	/// </summary>
	private UILabel alreadyLabel { get { return _alreadyLabel; } }
	[SerializeField]
	private UILabel _alreadyLabel = null;
	/// <summary>
	/// 背景のスプライト
	/// </summary>
	private UISprite backSprite { get { return _backSprite; } }
	[SerializeField]
	private UISprite _backSprite = null;

	/// <summary>
	/// 表示はもちろん、ここに設定された値がコールバックされる
	/// </summary>
	public UnitCampaignControl.UnitCampaignBarData data { get { return _data; } set { _data = value; if (_data != null) { nameLabel.text = _data.element.name; alreadyLabel.gameObject.SetActive(_data.isApplied); } else { nameLabel.text = StringTable.GetStringTable(StringTable.TableData.None); alreadyLabel.gameObject.SetActive(false); } } }
	/// <summary>
	/// Only the data setter writes this, so the labels always match it; null shows the table's None
	/// text and hides the active-now label.
	/// </summary>
	private UnitCampaignControl.UnitCampaignBarData _data = null;

	/// <summary>
	/// 非選択時の背景スプライト名
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "bbs_flame_frame";

	/// <summary>
	/// 非選択時の背景色
	/// </summary>
	private readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

	/// <summary>
	/// 選択中の背景スプライト名
	/// </summary>
	private readonly string SELECT_SPRITE = "deco_flame_w";

	/// <summary>
	/// 選択中の背景色
	/// </summary>
	private readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	private void Awake()
	{
		// The text is set once here; the data setter only toggles this label's visibility.
		alreadyLabel.text = StringTable.GetStringTable(StringTable.TableData.CampaignActiveNow);
	}

	/// <summary>
	/// 選択された
	/// </summary>
	public void Select()
	{
		// Green at alpha 80 of 255, so the frame shows through the tint.
		backSprite.color = SELECT_COLOR;
		backSprite.spriteName = SELECT_SPRITE;
	}

	/// <summary>
	/// 選択解除された
	/// </summary>
	public void NonSelect()
	{
		backSprite.color = NON_SELECT_COLOR;
		backSprite.spriteName = NON_SELECT_SPRITE;
	}


	/// <summary>
	/// 押下時のコールバック
	/// </summary>
	public virtual Action<UnitCampaignControl.UnitCampaignBarData> onClick { get; set; }
	/// <summary>
	/// 押下
	/// </summary>
	private void OnClick()
	{
		// A bar with no data ignores clicks; otherwise the callback receives the same object
		// assigned to data.
		if (data != null)
		{
			onClick(data);
		}
	}
}
