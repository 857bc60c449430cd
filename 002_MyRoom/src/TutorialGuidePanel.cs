/*
 * Text hint panel that shows a string and, once AutoDelete sets a positive time, destroys itself
 * after that many seconds of frame time.
 */
using System;
using UnityEngine;

public class TutorialGuidePanel : MonoBehaviour
{
	private const float CHANGE_TIME = 0.5f;

	[SerializeField]
	private UISlicedSprite m_ArrowSprite;

	[SerializeField]
	private UILabel m_Text;

	private float currentTime;

	private float deleteTime;

	public void SetText(string _str)
	{
		m_Text.text = _str;
	}

	public void AutoDelete(float _time)
	{
		deleteTime = _time;
	}

	private void Update()
	{
		// Short-circuiting means time only accumulates while deleteTime is positive.
		if (deleteTime > 0f && (currentTime += Time.deltaTime) >= deleteTime && base.enabled)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
