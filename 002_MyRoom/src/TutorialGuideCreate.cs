/*
 * Static factory for tutorial hint widgets: a pulsing tap finger, a sliding finger and a text
 * panel. Each method builds its prefab through CommonApiBase.CreateUi, sets up its tweens or text,
 * can arm a timed self-destruct and returns the new GameObject. Unless a caller passes its own
 * parent, widgets go under one shared container that is created on first use beneath
 * UIManager.AnchorCenter. The visible setter shows or hides only that container, so it leaves
 * guides with a custom parent alone and does nothing before the first guide exists.
 */
using System;
using UnityEngine;

public class TutorialGuideCreate : MonoBehaviour
{
	public enum Hand
	{
		LEFT,
		RIGHT
	}

	/// <summary>
	/// Shared by all three factory methods; if the container is destroyed, Unity's null check turns
	/// true and the next call builds a new one.
	/// </summary>
	private static GameObject m_goParentObject = null;

	public static bool visible
	{
		set
		{
			if (m_goParentObject != null)
			{
				m_goParentObject.SetActive(value);
			}
		}
	}

	public static GameObject CreateTapGuide(Vector3 _position, float _scaleFrom, float _scaleTo, float _deleteTime = 0f, Action _endAct = null, GameObject _parent = null)
	{
		if (m_goParentObject == null)
		{
			m_goParentObject = new GameObject(Module.gxm<string>(1058365706u));
			m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
			m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		// A null _parent falls back to the shared container.
		GameObject parent2 = ((!(_parent != null)) ? m_goParentObject : _parent);
		TutorialGuideFinger component = CommonApiBase.CreateUi(parent2, Module.gxl<string>(3341118687u), Module.gxl<string>(3204032226u), true).GetComponent<TutorialGuideFinger>();
		component.transform.localPosition = _position;
		// Scale factors multiply the prefab's own scale, e.g. prefab scale 1 with _scaleFrom 0.8
		// and _scaleTo 1.2 pulses from 0.8 to 1.2 once per second, looping by default.
		Vector3 localScale = component.transform.localScale;
		component.SetTweenScale(1f, localScale * _scaleFrom, localScale * _scaleTo);
		// Fades in from transparent to opaque each one-second loop.
		component.SetTweenAlpha(1f, 0f, 1f);
		component.transform.eulerAngles = new Vector3(0f, 0f, 20f);
		component.SetEndAct(_endAct);
		// A _deleteTime of zero or less keeps the guide until something else destroys it, and
		// _endAct still runs then from OnDestroy.
		if (_deleteTime > 0f)
		{
			component.AutoDelete(_deleteTime);
		}
		return component.gameObject;
	}

	public static GameObject CreateSlideGuide(Hand _hand, Vector3 _posFrom, Vector3 _posTo, float _deleteTime = 0f, Action _endAct = null, GameObject _parent = null)
	{
		if (m_goParentObject == null)
		{
			m_goParentObject = new GameObject(Module.gxm<string>(1058365706u));
			m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
			m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		if (_parent == null)
		{
			_parent = m_goParentObject;
		}
		TutorialGuideFinger component = CommonApiBase.CreateUi(_parent, Module.gxl<string>(3341118687u), Module.gxl<string>(3204032226u), true).GetComponent<TutorialGuideFinger>();
		// LEFT mirrors the finger horizontally and tilts it -20 degrees instead of 20.
		component.ReverseSprite(_hand != Hand.RIGHT);
		// Fades out while it moves, so each loop of the slide starts opaque and ends transparent.
		component.SetTweenAlpha(1f, 1f, 0f);
		component.transform.eulerAngles = new Vector3(0f, 0f, (_hand == Hand.RIGHT) ? 20 : (-20));
		component.SetTweenPosition(1f, _posFrom, _posTo);
		component.SetEndAct(_endAct);
		if (_deleteTime > 0f)
		{
			component.AutoDelete(_deleteTime);
		}
		return component.gameObject;
	}

	public static GameObject CreateGuidePanel(Vector3 _position, float _deleteTime, string _str, GameObject _parent = null)
	{
		if (m_goParentObject == null)
		{
			m_goParentObject = new GameObject(Module.gxm<string>(1058365706u));
			m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
			m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		GameObject parent = ((!(_parent != null)) ? m_goParentObject : _parent);
		TutorialGuidePanel component = CommonApiBase.CreateUi(parent, Module.gxp<string>(1156402853u), Module.gxn<string>(2781353842u), true).GetComponent<TutorialGuidePanel>();
		component.transform.localPosition = _position;
		component.SetText(_str);
		if (_deleteTime > 0f)
		{
			component.AutoDelete(_deleteTime);
		}
		return component.gameObject;
	}
}
