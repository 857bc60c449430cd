/*
 * Backs one channel selection button by storing its label, channel number and traffic value, and
 * by swapping its background between a selected and an unselected look. Awake must run first
 * because it finds the "Name" and "BackColor" children that the label and background calls rely
 * on.
 */
using UnityEngine;

// チャンネル選択ボタンのレイアウト設定用クラス
public class ChannelSelectBar : MonoBehaviour {

	private UILabel m_Label;
	public string Label {get {return m_Label.text;} set {m_Label.text = value;}}
	private int m_ChannelNo;
	public int ChannelNo {get {return m_ChannelNo;} set {m_ChannelNo = value;}}
	private int m_Traffic;
	public int Traffic {get {return m_Traffic;} set {m_Traffic = value;}}

	private UISprite m_BackSprite;
	private readonly string OriginalSpriteName = "Mainbutton1";
	private readonly Color OriginalColor = new Color32(255, 255, 255, 255);
	private readonly string SelectSpriteName = "Satcircle";
	/// <summary>
	/// Selected tint is green with alpha 80 of 255, so the selected background is partly
	/// transparent.
	/// </summary>
	private readonly Color SelectColor = new Color32(84, 255, 0, 80);

	public void SetBlueColor(){
		this.m_Label.color = new Color32(76, 204, 255, 255);
	}

	public void SetWhiteColor(){
		this.m_Label.color = new Color32(255, 255, 255, 255);
	}
	
	void Awake() {
		this.m_Label = this.transform.Find("Name").GetComponent<UILabel>();
		this.m_Label.text = string.Empty;
		this.m_ChannelNo = 0;
		this.m_Traffic = 0;
		this.m_BackSprite = this.transform.Find("BackColor").GetComponent<UISlicedSprite>();
	}

	/// <summary>
	/// True applies the selected sprite and tint, and false restores the original opaque white
	/// look.
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		if (isSelect) {
			this.m_BackSprite.spriteName = SelectSpriteName;
			this.m_BackSprite.color = SelectColor;
		} else {
			this.m_BackSprite.spriteName = OriginalSpriteName;
			this.m_BackSprite.color = OriginalColor;
		}
	}
}
