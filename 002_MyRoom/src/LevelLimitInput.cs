/*
 * Keeps a minimum and maximum level field within bounds and reports the range to a callback. Awake
 * sets the upper bound from ReincarnationUtilBase. Each submit handler reads both fields through
 * UpdateInput, clamps the edited value, writes corrections back, then passes (min, max) to the
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLimitInput : MonoBehaviour
{
	[SerializeField] private UIInput m_min_level_input = null;
	[SerializeField] private UIInput m_max_level_input = null;
	
	/// <summary>
	/// Write-only; if nothing is assigned, the submit handlers still correct the fields but report
	/// nothing.
	/// </summary>
	public System.Action<int, int> input_update_function { set { m_input_update_function = value; } }
	
	private System.Action<int, int> m_input_update_function = null;
	
	private int m_min_level_limit = 1;
	private int m_max_level_limit = 100;

	private void Awake()
	{
		m_max_level_limit = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		m_max_level_input.label.text = m_max_level_limit.ToString();
	}

	public List<GameObject> GetFocusObjectList()
	{
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_min_level_input.gameObject);
		ret.Add(m_max_level_input.gameObject);

		return ret;
	}

	private void OnSubmitMinLevel()
	{
		int min = UpdateInput(m_min_level_input, m_min_level_limit);
		int max = UpdateInput(m_max_level_input, m_max_level_limit);
		// Max is clamped here without rewriting its field, so this handler corrects only the
		// minimum field.
		if (max > m_max_level_limit) max = m_max_level_limit;

		if (min < m_min_level_limit)	// 下限を下回ったら下限に設定する
		{
			min = m_min_level_limit;
			m_min_level_input.text = m_min_level_limit.ToString();
		}
		// Example: fields "50" and "30" give min 30, the minimum field shows "30", and the
		// callback gets (30, 30).
		if (min > max)				// 最大レベルより大きくなったら最大レベルにする
		{
			min = max;
			m_min_level_input.text = min.ToString();
		}

		if (m_input_update_function != null)
		{
			m_input_update_function(min, max);
		}
	}

	private void OnSubmitMaxLevel()
	{
		int min = UpdateInput(m_min_level_input, m_min_level_limit);
		int max = UpdateInput(m_max_level_input, m_max_level_limit);

		if (max > m_max_level_limit)	// 上限を上回ったら上限に設定する
		{
			max = m_max_level_limit;
			m_max_level_input.text = m_max_level_limit.ToString();
		}

		if (max < min)					// 最小レベルより小さくなったら最小レベルにする
		{
			max = min;
			m_max_level_input.text = max.ToString();
		}

		if (m_input_update_function != null)
		{
			m_input_update_function(min, max);
		}
	}

	/// <summary>
	/// Empty or non-integer text is replaced in the field by default_value, which is returned;
	/// "abc" in the minimum field becomes "1".
	/// </summary>
	private int UpdateInput(UIInput input, int default_value)
	{
		int ret = default_value;

		// 空文字ではないかチェック
		if (string.IsNullOrEmpty(input.text))
		{
			input.text = default_value.ToString();
			return default_value;
		}

		// intに変換可能かチェック
		if (int.TryParse(input.text, out ret) == false)
		{
			input.text = default_value.ToString();
			ret = default_value;
		}

		return ret;
	}
}
