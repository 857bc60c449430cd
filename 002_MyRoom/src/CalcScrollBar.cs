/*
 * Scrolls a list of equally tall bars with a vertical slider. Init stores the bar height and
 * count, then sizes the thumb and slider or hides the slider when every bar fits. Update does
 * nothing until Init has run. While the thumb is held, each frame moves the target from the slider
 * value. Otherwise it writes the target's position back into the slider. The held state arrives
 * through OnChildPress from the UiComponentControl that Awake attaches to the thumb.
 */
using UnityEngine;

public class CalcScrollBar : UiPanelControl
{
	/// <summary>スライダーオブジェクト</summary>
	[SerializeField]
	GameObject m_SliderObj;

	/// <summary>[inspector] バー表示可能数</summary>
	[SerializeField]
	int m_BarMax;

	/// <summary>[inspector] スクロールするオブジェクト</summary> 
	[SerializeField]
	GameObject m_TargetObj;

	public float m_BarScaleY;
	int m_BarNum; // バーの表示数

	// スライダーコンポート
	UISlider m_SliderCom;

	// スクロールに表示されるバーに対する現在のバー表示数の割合
	float m_ScrollRaito;

	// スライドの背景
	[SerializeField]
	GameObject m_SlideBack;

	// つまみ
	[SerializeField]
	GameObject m_Thumb;

	// つまみを押したか
	bool m_isThumbPush;

	///<summary>スクロールするオブジェクトのスタート位置</summary>
	float m_TargetStartPosY;

	///<summary>初期化されているか</summary>
	bool m_isInit;


	protected override void Awake()
	{
		base.Awake();
		m_SliderCom = m_SliderObj.GetComponent<UISlider>();
		// Registering this panel on the thumb is what routes the thumb's press events to
		// OnChildPress.
		m_Thumb.AddComponent<UiComponentControl>().panelControll = this;
		m_isInit = false;
	}

	void Start()
	{
	}

	void Update()
	{
		// Before Init, m_BarNum and m_BarScaleY are unset, so the scroll range cannot be computed.
		if (m_isInit == false) return;

		UpdateThumbPos();
	}

	/// <summary>必須オーバーライド関数の記述</summary> 　
	/// <param name="component">イベントを処理オブジェクト</param> 　
	/// <param name="isPressed">押しているかどうか</param> 　
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		switch (component.name)
		{
			case "Thumb":
				m_isThumbPush = isPressed;
				break;
		}
	}

	/// <summary>スクロールバーリストを作成したとき呼ばれる</summary>
	public void Init(float in_BarScale, int in_BarNum)
	{
		m_BarScaleY = in_BarScale;
		m_BarNum = in_BarNum;
		// CalcSlider must run before m_isInit is set, so the first Update already sees the sized
		// thumb.
		CalcSlider();
		m_isInit = true;
	}

	/// <summary>スライダーの計算</summary>
	void CalcSlider()
	{
		float _SlideBackScaleY = 0;

		// 表示する枚数が最大表示数よりも多いなら
		if (m_BarNum > m_BarMax)
		{
			CommonUtilBase.SetActiveRecursively(m_SliderObj, true);

			// スクロールに表示されるバーに対する現在のバー表示数の割合
			m_ScrollRaito = ((m_BarScaleY * m_BarMax) / (m_BarScaleY * m_BarNum));

			// つまみのscaleを求める
			_SlideBackScaleY = m_SlideBack.gameObject.transform.localScale.y * m_ScrollRaito;

			// 計算したものに反映する
			m_Thumb.transform.localScale = new Vector3(m_Thumb.gameObject.transform.localScale.x, _SlideBackScaleY);

			Vector3 _SlideBackScale = m_SlideBack.transform.localScale;
			// With a background y scale of 200 and a ratio of 0.5, the thumb becomes 100 and the
			// slider's travel is the remaining 100.
			m_SliderCom.fullSize = new Vector2(m_SliderCom.fullSize.x, _SlideBackScale.y - _SlideBackScaleY);

			// スクロールするオブジェクトをスタート位置に置く
			m_TargetObj.transform.localPosition = new Vector3(m_TargetObj.transform.localPosition.x, m_TargetStartPosY, m_TargetObj.transform.localPosition.z);

			return;
		}

		// つまみのサイズをスライドの背景に合わせる
		_SlideBackScaleY = m_SlideBack.gameObject.transform.localScale.y;
		m_Thumb.transform.localScale = new Vector3(m_Thumb.gameObject.transform.localScale.x, _SlideBackScaleY);
		// A full size of 1 leaves no travel when every bar fits.
		m_SliderCom.fullSize = new Vector2(m_SliderCom.fullSize.x, 1);

		CommonUtilBase.SetActiveRecursively(m_SliderObj, false);
	}

	/// <summary>つまみの位置を更新する</summary> 　
	void UpdateThumbPos()
	{
		float _TargetPos = 0.0f;
		// 押されている時はスライダーの値からスクロール位置を決める
		if (m_isThumbPush == true)
		{
			// スプリングポジションを止める
			if (m_TargetObj.GetComponent<SpringPosition>() != null)
				m_TargetObj.GetComponent<SpringPosition>().enabled = false;

			// スライダーの値からスクロール位置を求める
			_TargetPos = m_SliderCom.sliderValue * ((m_BarNum - m_BarMax) * m_BarScaleY) + m_TargetStartPosY;

			// スクロールオブジェクトに反映する
			m_TargetObj.transform.localPosition = new Vector3(m_TargetObj.transform.localPosition.x, _TargetPos, -2.0f);
			return;
		}

		// バーリストの現在高さを求める
		float _BarMoveY = m_TargetStartPosY - m_TargetObj.transform.localPosition.y;

		float _MoveRange = (m_BarNum - m_BarMax) * m_BarScaleY;
		// When every bar fits, the range is zero or negative, and the slider is left alone rather
		// than dividing by it.
		if (_MoveRange > 0)
			m_SliderCom.sliderValue = -_BarMoveY / _MoveRange;
	}
}
