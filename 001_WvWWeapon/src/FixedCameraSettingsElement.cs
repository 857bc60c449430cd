/// <summary>
/// One row of FixedCameraSettingsData.
/// </summary>
public class FixedCameraSettingsElement
{
	public int id;
}
