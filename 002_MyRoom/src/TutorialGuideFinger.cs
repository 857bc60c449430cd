/*
 * Component on the finger prefab that drives its inspector-assigned tweeners. Each SetTween method
 * writes duration, endpoints and style, then enables that tweener, looping by default. Update
 * counts elapsed time once AutoDelete sets a positive limit and destroys the object when it is
 * reached. OnDestroy then calls the stored end action, also when the object is destroyed by other
 * code.
 */
using System;
using UnityEngine;

public class TutorialGuideFinger : MonoBehaviour
{
	[SerializeField]
	public UISprite uiSprite;

	[SerializeField]
	public TweenAlpha uiAlpha;

	[SerializeField]
	public TweenScale uiScale;

	[SerializeField]
	public TweenRotation uiRotation;

	[SerializeField]
	public TweenPosition uiPosition;

	private float currentTime;

	private float deleteTime;

	private Action m_EndAction;

	public void ReverseSprite(bool horizontal)
	{
		// Negates the sprite's x scale when horizontal is true, so calling it twice with true
		// flips the sprite back.
		uiSprite.transform.localScale = new Vector3((!horizontal) ? uiSprite.transform.localScale.x : (uiSprite.transform.localScale.x * -1f), uiSprite.transform.localScale.y);
	}

	public void SetTweenAlpha(float _duration, float _from, float _to, UITweener.Style _style = UITweener.Style.Loop)
	{
		uiAlpha.duration = _duration;
		uiAlpha.from = _from;
		uiAlpha.to = _to;
		uiAlpha.style = _style;
		uiAlpha.enabled = true;
	}

	public void SetTweenScale(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style = UITweener.Style.Loop)
	{
		uiScale.duration = _duration;
		uiScale.from = _from;
		uiScale.to = _to;
		uiScale.style = _style;
		uiScale.enabled = true;
	}

	public void SetTweenRotation(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style = UITweener.Style.Loop)
	{
		uiRotation.duration = _duration;
		uiRotation.from = _from;
		uiRotation.to = _to;
		uiRotation.style = _style;
		uiRotation.enabled = true;
	}

	public void SetTweenPosition(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style = UITweener.Style.Loop)
	{
		uiPosition.duration = _duration;
		uiPosition.from = _from;
		uiPosition.to = _to;
		uiPosition.style = _style;
		uiPosition.enabled = true;
	}

	public void SetEndAct(Action _act)
	{
		m_EndAction = _act;
	}

	public void AutoDelete(float _time)
	{
		deleteTime = _time;
	}

	private void Update()
	{
		// A deleteTime of zero disables the timer, so time is not counted at all.
		if (deleteTime > 0f)
		{
			currentTime += Time.deltaTime;
			if (currentTime >= deleteTime && base.enabled)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void OnDestroy()
	{
		// Runs on any destruction, timed or not, so callers get notified either way.
		if (m_EndAction != null)
		{
			m_EndAction();
		}
	}
}
