/*
 * Shows one name and value pair in a reward score row, with callers passing already formatted
 * strings.
 */
using UnityEngine;

public class DefenseRewardScoreBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private UILabel _valueLabel;

	private UILabel nameLabel => _nameLabel;

	private UILabel valueLabel => _valueLabel;

	public void SetLabel(string name, string value)
	{
		nameLabel.text = name;
		valueLabel.text = value;
	}
}
