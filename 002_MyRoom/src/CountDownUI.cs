/*
 * Runs a timed dialog that shows the remaining whole seconds as one digit sprite per character,
 * along with a shrinking slider. Create instantiates it and calls Init, which clones the template
 * digit sprite for each extra digit. Update counts down, drops surplus sprites when the number
 * gets shorter, and re-centres the grid. The callback gets true on timeout, or false from the
 * decision button or the back key; the object is then destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountDownUI : UiPanelControl
{
	[SerializeField]
	private UILabel m_Title;
	[SerializeField]
	private UILabel m_Msg;
	[SerializeField]
	private UILabel m_BtnLabel;
	[SerializeField]
	private UISprite m_Num;
	[SerializeField]
	private UIGrid m_NumRoot;
	[SerializeField]
	private UISlider m_Bar;

	/// <summary>
	/// Receives true when the timer runs out and false when the user dismisses the dialog; it may
	/// be null.
	/// </summary>
	private Action<bool> m_Func;

	private double m_Timer;
	private int m_SetTime;
	private List<UISprite> m_NumList;

	public static CountDownUI Create(int seconds, string title, string msg, string btnstr, Action<bool> func)
	{
		var countDownUI = CommonApiBase.CreateUi(
			GameConstants.UI_ROOT_PATH,
			"CountDownUI").GetComponent<CountDownUI>();
		countDownUI.Init(seconds, title, msg, btnstr, func);
		return countDownUI;
	}

	protected override void Awake()
	{
		base.Awake();
		// The count-down holds no focus: the back key reaches it by its inputEvent.
		inputEvent += BackEvent;
		m_NumList = new List<UISprite>();
		m_NumList.Add(this.m_Num);
	}

	// 時間
	private void Init(int seconds, string title, string msg, string btnstr, Action<bool> func)
	{
		this.m_Timer = this.m_SetTime = seconds;

		m_Title.text = title;
		m_Msg.text = msg;
		this.m_Func = func;
		m_BtnLabel.text = btnstr;

		int timeNum = (int)m_Timer;
		// For example, 10 seconds gives "10", so one clone is added next to the template sprite,
		// making two digit sprites.
		int chkCnt = timeNum.ToString().Length - 1;

		for (int cnt = 0; cnt < chkCnt; cnt++)
		{
			GameObject obj = GameObject.Instantiate(m_Num.gameObject);

			obj.transform.parent = m_NumRoot.transform;
			obj.transform.localScale = m_Num.transform.localScale;
			m_NumList.Add(obj.GetComponent<UISprite>());
		}

		Vector3 pos = m_NumRoot.transform.localPosition;
		// The grid is shifted left by half a cell per extra digit so that the digits stay centred;
		// with two digits and a cellWidth of 40, x becomes -20.
		pos.x = -(m_NumRoot.cellWidth / 2 * (m_NumList.Count - 1));
		m_NumRoot.transform.localPosition = pos;
		m_NumRoot.Reposition();
	}

	// カウントダウン
	private void Update()
	{
		this.m_Timer -= Time.deltaTime;

		if (this.m_Timer <= 0)
		{
			if (this.m_Func != null)
			{
				m_Func.Invoke(true);
			}
			Destroy(this.gameObject);
			return;
		}

		// The ceiling keeps the full starting number visible: at 9.5 seconds left, 10 is still
		// shown.
		int num = (int)Math.Ceiling(this.m_Timer);
		string str = num.ToString();

		// Leading sprites are removed first; when 9 seconds is reached, removeCnt is 1, and the
		// sprite at index 0 is detached and destroyed, leaving one.
		int removeCnt = this.m_NumList.Count - str.Length;
		if (m_NumList.Count != str.Length)
		{
			for (int cnt = 0; cnt < removeCnt && cnt < this.m_NumList.Count; cnt++)
			{
				this.m_NumList[cnt].transform.parent = null;
				Destroy(this.m_NumList[cnt].gameObject);
			}
			m_NumList.RemoveRange(0, removeCnt);
		}

		char[] array = str.ToCharArray();
		for (int cnt = 0; cnt < array.Length; cnt++)
		{
			this.m_NumList[cnt].spriteName = array[cnt].ToString();
		}

		Vector3 pos = this.m_NumRoot.transform.localPosition;
		pos.x = -(this.m_NumRoot.cellWidth / 2 * (this.m_NumList.Count - 1));
		this.m_NumRoot.transform.localPosition = pos;
		this.m_NumRoot.Reposition();

		// This is the remaining fraction, from 1 at the start down to 0.
		m_Bar.sliderValue = (float)(m_Timer / m_SetTime);
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		// Only the button named "DecisionButton" closes the dialog early; clicks on other children
		// are ignored.
		if (name != null && name.Equals("DecisionButton"))
		{
			if (m_Func != null)
			{
				m_Func.Invoke(false);
			}
			Destroy(this.gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (m_Func != null)
		{
			m_Func.Invoke(false);
		}
		Destroy(gameObject);
	}
}
