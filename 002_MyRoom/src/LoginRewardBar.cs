/*
 * Shows one row of the login reward list and plays a stamp animation on its icon. SetInfo fills
 * the labels and greys out rows that are not cleared. StartLoginBonusAnimation sets the icon to
 * five times its base scale and tweens it back over 0.25 seconds. When the tween finishes,
 * OnTweenScaleFinish shows the stamp effect, plays a sound and starts a 0.75-second countdown.
 * Update runs that countdown down, then calls the stored end callback.
 */
using UnityEngine;

public class LoginRewardBar : MonoBehaviour
{
	const float EFFECT_TIME = 0.75f;

	[SerializeField]
	UILabel daysLabel;
	[SerializeField]
	UILabel rewardLabel;
	[SerializeField]
	UISprite icon;
	[SerializeField]
	TweenScale iconTweenScale;

	Vector3 m_baseIconScale;
	GameObject m_effectObject;
	System.Action m_animationEndProc;
	float m_effectTime ;

	public UISprite Icon
	{
		get
		{
			return icon;
		}
	}

	void Awake()
	{
		// The scale is captured once, so repeated animations shrink back to the same size instead
		// of compounding.
		m_baseIconScale = (icon == null) ? Vector3.one : icon.transform.localScale;
		m_effectTime = 0.0f;
	}

	void Update()
	{
		if(0.0f < m_effectTime)
		{
			m_effectTime -= Time.deltaTime;
			// Clamping to zero stops the countdown, so the callback fires once per animation.
			if(m_effectTime <= 0.0f)
			{
				m_effectTime = 0.0f;
				if(m_animationEndProc != null)
				{
					m_animationEndProc();
				}
			}
		}
	}

	public void SetInfo(int day , string reward , int rewardNum , bool clear)
	{
		// The string key is offset by two from day; for example, day 1 reads "ch3".
		daysLabel.text = StringTable.StringTableGetValue("ch" + (day + 2));
		rewardLabel.text = reward + "×" + rewardNum;
		if(clear == false)
		{
			daysLabel.color = rewardLabel.color = Color.gray;
			// Rows that are not cleared hide the stamp icon.
			icon.enabled = clear;
		}
		else
		{
			icon.enabled = clear;
		}
	}

	public void StartLoginBonusAnimation( System.Action animationEndProc)
	{
		// Without the icon or its tween, the callback runs immediately and nothing animates.
		if(icon == null || iconTweenScale == null)
		{
			if(animationEndProc != null)
			{
				animationEndProc();
			}
		}
		else
		{
			m_effectObject = EffectManager.GetLoginBonusStampEffectObject();	//スタンプエフェクト
			if(m_effectObject != null)
			{
				m_effectObject.SetActive(false);
				m_effectObject.transform.parent = this.transform;
				m_effectObject.transform.localScale = Vector3.one;
				m_effectObject.transform.localPosition = icon.transform.localPosition;
				m_effectObject.layer = TorrelixLayerMask.inst.UI;
				for(int i = 0; i < m_effectObject.transform.childCount ; ++ i)
				{
					m_effectObject.transform.GetChild(i).gameObject.layer = TorrelixLayerMask.inst.UI;
				}
			}

			//アイコン
			icon.gameObject.SetActive(true);

			//スタンプアイコン拡大
			Vector3 start_scale = m_baseIconScale * 5.0f;
			Vector3 new_scale = m_baseIconScale;
			// The curve is read before TweenScale.Begin and assigned back afterwards, so the tween
			// keeps it.
			AnimationCurve curve = iconTweenScale.animationCurve;
			icon.transform.localScale = start_scale;
			TweenScale.Begin(iconTweenScale.gameObject ,0.25f , new_scale);
			iconTweenScale.eventReceiver = this.gameObject;
			// The finish handler is found by method name, so renaming OnTweenScaleFinish breaks
			// the chain.
			iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
			iconTweenScale.animationCurve = curve;
			m_animationEndProc = animationEndProc;
		}
	}

	void OnTweenScaleFinish()
	{
		if(m_effectObject != null)
		{
			m_effectObject.SetActive(true);
		}
		//サウンド
		UISoundManager.PlaySound( UISoundManager.SoundType.LoginBonus);
		//エフェクト切り上げ
		m_effectTime = EFFECT_TIME;
	}
}
