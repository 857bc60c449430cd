/*
 * Shows one party member's name and scales HP and SP bar sprites from that member's rates. SetInfo
 * stores the member and sets the label, BarUpdate swaps in new info and redraws at once, and
 * Update redraws every frame while the label is non-empty.
 */
using UnityEngine;

public class MemberStatusBar : MonoBehaviour
{
	public void SetInfo(PartyMemberInfo in_info)
	{
		myInfo = in_info;
		m_PlayerName.text = myInfo.name;
	}

	public void BarUpdate(PartyMemberInfo in_info)
	{
		myInfo = in_info;
		BarCalc();
	}
	
	void Update()
	{
		// Bars are recalculated only after a non-empty name has been shown.
		if(m_PlayerName.text != string.Empty){
			BarCalc();
		}
	}
	
	private void BarCalc()
	{
		float _rateHp = myInfo.hpRate;
		float _rateSp = myInfo.mpRate;
		// A rate below 1 scales the current width, so 0.5 × 160 gives 80. A rate of 1 or more uses
		// the base width, so bars never grow past it.
		if(_rateHp < 1f){
			Vector3 _scaleHp = m_HpBarBody.transform.localScale;
			_scaleHp.x = hpBarWidth * _rateHp;
			m_HpBarBody.transform.localScale = _scaleHp;
		}else{
			Vector3 _scaleHp = m_HpBarBody.transform.localScale;
			_scaleHp.x = baseHpBarWidth;
			m_HpBarBody.transform.localScale = _scaleHp;
		}
		Vector3 _scaleSp = m_SpBarBody.transform.localScale;
		if(_rateSp >= 1f){
			_scaleSp.x = baseSpBarWidth;
		}else{
			_scaleSp.x = spBarWidth * _rateSp;
		}
		m_SpBarBody.transform.localScale = _scaleSp;
	}
	
	[SerializeField]UILabel m_PlayerName = null;
	[SerializeField]UISprite m_HpBarBody = null;
	[SerializeField]UISprite m_SpBarBody = null;
	
	//hp、mpの基本幅
	private float baseHpBarWidth = 160f;
	private float baseSpBarWidth = 160f;
	//hp、mpの現在幅
	private float hpBarWidth = 160f;
	private float spBarWidth = 160f;
	
	private PartyMemberInfo myInfo;
	
	/// <summary>
	/// Setting this also turns the whole object hierarchy on or off.
	/// </summary>
	public bool Visible
	{
		get{ return visible; }
		set{
			visible = value;
			CommonUtilBase.SetActiveRecursively(gameObject, visible);
		}
	}
	private bool visible = false;
}
