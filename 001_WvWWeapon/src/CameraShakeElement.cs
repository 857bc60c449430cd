/// <summary>
/// One row of CameraShakeData.
/// </summary>
public class CameraShakeElement
{
	/// <summary>
	/// CameraShakeData.find matches on this field, and the loader fills these fields in the order
	/// they are declared.
	/// </summary>
	public int linkedCameraShakeID;
	public int value;
	public float startTime;
	public float existTime;
	public float verticalAmp;
	public float verticalInterval;
	public float horizontalAmp;
	public float horizontalInterval;
	public float distance;
	public int linkedCameraZoomID;
}
