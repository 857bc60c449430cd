// Stands in for uTools (the uGUI tween library): Tweener, the base of every tween. It steps its
// factor each frame over `duration` after `delay`, in the style asked for, samples the subclass and,
// when a one-shot tween ends, disables itself and invokes onFinished.
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	public abstract class Tweener : MonoBehaviour
	{
		public enum Style { Once, Loop, PingPong }

		public Style style = Style.Once;
		public float delay = 0f;
		public float duration = 1f;
		public bool ignoreTimeScale = true;
		public UnityEvent onFinished = new UnityEvent();

		float m_Factor;
		bool m_Forward = true;
		bool m_Started;
		float m_StartTime;

		/// <summary>Adds the tween to the object, or reuses the one there, and starts it forward from the beginning.</summary>
		public static T Begin<T>(GameObject go, float duration) where T : Tweener
		{
			T tween = go.GetComponent<T>();
			if (tween == null) tween = go.AddComponent<T>();
			tween.style = Style.Once;
			tween.duration = duration;
			tween.m_Forward = true;
			tween.m_Factor = 0f;
			tween.m_Started = false;
			tween.enabled = true;
			return tween;
		}

		protected abstract void OnUpdate(float factor, bool isFinished);

		public void Sample(float factor, bool isFinished)
		{
			OnUpdate(Mathf.Clamp01(factor), isFinished);
		}

		public void Play(bool forward)
		{
			m_Forward = forward;
			enabled = true;
		}

		public void PlayForward() { Play(true); }

		public void PlayReverse() { Play(false); }

		/// <summary>Rewinds to the start of the current direction and samples it, so the next play begins there after the delay.</summary>
		public void ResetToBeginning()
		{
			m_Started = false;
			m_Factor = m_Forward ? 0f : 1f;
			Sample(m_Factor, false);
		}

		protected virtual void Update()
		{
			float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
			if (!m_Started)
			{
				m_Started = true;
				m_StartTime = now + delay;
			}
			if (now < m_StartTime) return;

			float step = duration > 0f ? (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration : 1f;
			m_Factor += m_Forward ? step : -step;

			if (style == Style.Loop)
			{
				if (m_Factor > 1f) m_Factor -= Mathf.Floor(m_Factor);
				else if (m_Factor < 0f) m_Factor -= Mathf.Floor(m_Factor);
			}
			else if (style == Style.PingPong)
			{
				if (m_Factor > 1f) { m_Factor = 2f - m_Factor; m_Forward = !m_Forward; }
				else if (m_Factor < 0f) { m_Factor = -m_Factor; m_Forward = !m_Forward; }
			}
			else if (m_Factor >= 1f || m_Factor <= 0f)
			{
				m_Factor = Mathf.Clamp01(m_Factor);
				Sample(m_Factor, true);
				enabled = false;
				onFinished.Invoke();
				return;
			}
			Sample(m_Factor, false);
		}
	}
}
