/// <summary>
/// 未入力の時に案内文を出す入力欄.
/// </summary>
public class InputCheck : UIInput
{
	/// <summary>未入力の時に出す案内文.</summary>
	public string m_placeholderText;

	/// <summary>
	/// Runs every frame and copies a non-null placeholder into defaultText whenever they differ.
	/// </summary>
	private void LateUpdate()
	{
		if (m_placeholderText != null && defaultText != m_placeholderText)
		{
			defaultText = m_placeholderText;
		}
	}
}
