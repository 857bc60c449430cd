using UnityEngine;

public class CampaignApplyBar : MonoBehaviour
{
	[SerializeField] private UILabel _nameLabel;
	private UILabel nameLabel { get { return _nameLabel; } }
	[SerializeField] private UILabel _alreadyLabel;
	private UILabel alreadyLabel { get { return _alreadyLabel; } }
	[SerializeField] private UISprite _backSprite;
	private UISprite backSprite { get { return _backSprite; } }

	private CampaignApplyControl.CampaignApplyBarData _data;
	public CampaignApplyControl.CampaignApplyBarData data
	{
		get { return _data; }
		// Assigning refreshes both labels at once; null clears the bar to the empty-string text
		// and hides the applied marker, so a reused bar shows no stale entry.
		set
		{
			_data = value;

			if (_data != null)
			{
				nameLabel.text = _data.element.name;
				alreadyLabel.gameObject.SetActive(_data.isApplied);
			}
			else
			{
				nameLabel.text = StringTable.GetStringTable(StringTable.TableData.EMPTY);
				alreadyLabel.gameObject.SetActive(false);
			}
		}
	}

	private void Awake()
	{
		// The applied marker's text is set once here; the data setter only toggles its visibility.
		alreadyLabel.text = StringTable.GetStringTable(StringTable.TableData.REQUEST_COMPLETE);
	}

	// 背景色の定義
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";// スプライト名
	private readonly Color NON_SELECT_COLOR = new Color32(255, 255, 255, 255);											// 色
	private readonly string SELECT_SPRITE = "windowFrameSelect";	// スプライト名
	/// <summary>
	/// Translucent green (alpha 80 of 255) tints the selection frame, while NON_SELECT_COLOR is
	/// opaque white and leaves the frame sprite untinted.
	/// </summary>
	private readonly Color SELECT_COLOR = new Color32(84, 255, 000, 80);												// 色

	// 選択色設定
	public void Select()
	{
		backSprite.color = SELECT_COLOR;
		backSprite.spriteName = SELECT_SPRITE;
	}
	// 非選択色設定
	public void NonSelect()
	{
		backSprite.color = NON_SELECT_COLOR;
		backSprite.spriteName = NON_SELECT_SPRITE;
	}

	/// <summary>
	/// Created inline so listeners can subscribe before any data is assigned.
	/// </summary>
	private CampaignApplyWindow.BarClickEvent _onClick = new CampaignApplyWindow.BarClickEvent();
	public CampaignApplyWindow.BarClickEvent onClick { get { return _onClick; } }
	private void OnClick()
	{
		// Clicks on an empty bar are ignored, so listeners only ever receive non-null data.
		if (data != null)
			onClick.Invoke(data);
	}
}
