using System;

/// <summary>
/// 絞り込みで切り替えるバーのリスト.
/// </summary>
public class ScrollBarPagePanel : UiPanelControl
{
	/// <summary>絞り込みの一つ. 表示する文字と、データを残す条件.</summary>
	public class FilterInfo
	{
		public string labelText;
		public Func<object, bool> condition;

		public FilterInfo()
		{
		}

		public FilterInfo(string labelText, Func<object, bool> condition)
		{
			this.labelText = labelText;
			this.condition = condition;
		}
	}
}
