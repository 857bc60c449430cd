/// <summary>
/// Start-up values kept for the crash reports.
/// </summary>
public static class SmartBeatParameterSetting
{
	/// <summary>
	/// One named value of the reports.
	/// </summary>
	public class Parameter
	{
		public readonly string name;

		public Parameter(string name)
		{
			this.name = name;
		}

		/// <summary>The last value set; null until then.</summary>
		public string Value { get; set; }
	}

	/// <summary>Web URL the system effects were downloaded from.</summary>
	public static readonly Parameter SystemEffectDownloadWebUrl = new Parameter("SystemEffectDownloadWebUrl");
}
