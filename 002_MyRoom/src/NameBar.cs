/*
 * A UI name bar component. Create instantiates the namebar prefab under the UI root and returns
 * its NameBar, whose properties expose the label text and three values (an index and two strings)
 * that the bar only stores for callers. ChangeSelectColor and ChangeNormalColor swap the
 * background sprite and tint between a highlighted state and a plain state, and do nothing when no
 * background sprite is assigned.
 */
using UnityEngine;

public class NameBar:MonoBehaviour
{

	// 参照するプレハブ
	public static readonly string ResPath = "Prefabs/UI/Menu/Menu/Prefab/namebar";
	// ラベル
	[SerializeField]
	private UILabel	m_NameLabel;
	
	[SerializeField]
	private UISprite m_BackSprite;

	
	/// <summary>
	/// Stored only; nothing in this class reads it.
	/// </summary>
	private int		m_BarIdx;
	private string	m_ExAttr1;
	private string	m_ExAttr2;
	
	
	public UILabel NameLabel
	{
		get { return m_NameLabel; }
	}
	public string NameText
	{
		get { return m_NameLabel.text; }
		set { m_NameLabel.text = value; }
	}
	public int BarIdx
	{
		get{ return m_BarIdx; }
		set{ m_BarIdx = value; }
	}
	public string ExAttr1
	{
		get{ return m_ExAttr1; }
		set{ m_ExAttr1 = value; }
	}
	public string ExAttr2
	{
		get{ return m_ExAttr2; }
		set{ m_ExAttr2 = value; }
	}
	
	
	public static NameBar	Create()
	{
		GameObject		obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, ResPath );
		NameBar			namebar = obj.GetComponent< NameBar >();
		return namebar;
	}

	// Nameバー自体の背景の色を変更する
	public void ChangeSelectColor()
	{
		if(m_BackSprite == null)
		{
			return;
		}

		m_BackSprite.spriteName = "Parts_PlayerFrame_PartyOn";
		//背景を緑色で塗りつぶす//
		m_BackSprite.color = new Color32(0x54, 0xFF, 0x00, 80);

	}

	// Nameバー自体の背景の色を元に戻す
	public void ChangeNormalColor()
	{
		if (m_BackSprite == null)
		{
			return;
		}

		m_BackSprite.spriteName = "Parts_PlayerFrame_Normal";
		m_BackSprite.color = new Color32(255, 255, 255, 255);
	}
}
