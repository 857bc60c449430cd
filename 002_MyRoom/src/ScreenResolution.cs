using UnityEngine;

/// <summary>
/// Render resolution chosen in the graphics options, as a share of the device's own screen
/// size (taken the first time it is asked for, before any change).
/// </summary>
public static class ScreenResolution
{
	public enum ScreenSizeType
	{
		FULL_SCREEN_GIVEN_PRIORITY,
		SQUARE_NORMAL,
		SQUARE_SMOOTHLY,
		MID,
	}

	private static int deviceWidth;

	private static int deviceHeight;

	private static void CaptureDeviceSize()
	{
		if (deviceWidth <= 0 || deviceHeight <= 0)
		{
			deviceWidth = Screen.width;
			deviceHeight = Screen.height;
		}
	}

	/// <summary>Device screen width in pixels.</summary>
	public static int DeviceScreenWidth
	{
		get { CaptureDeviceSize(); return deviceWidth; }
	}

	/// <summary>Device screen height in pixels.</summary>
	public static int DeviceScreenHeight
	{
		get { CaptureDeviceSize(); return deviceHeight; }
	}

	/// <summary>Device width held upright: the shorter side.</summary>
	public static int PortraitDeviceScreenWidth
	{
		get { return Mathf.Min(DeviceScreenWidth, DeviceScreenHeight); }
	}

	/// <summary>Device height held upright: the longer side.</summary>
	public static int PortraitDeviceScreenHeight
	{
		get { return Mathf.Max(DeviceScreenWidth, DeviceScreenHeight); }
	}

	public static Rect safeArea
	{
		get { return Screen.safeArea; }
	}

	/// <summary>Only on phones and tablets can the render size be lowered.</summary>
	public static bool IsEnableScreenSizeSetting()
	{
		return Application.isMobilePlatform;
	}

	public static ScreenSizeType GetDefaultScreenSizeType()
	{
		return ScreenSizeType.FULL_SCREEN_GIVEN_PRIORITY;
	}

	/// <summary>Share of the device size each choice renders at.</summary>
	private static float GetScale(ScreenSizeType type)
	{
		switch (type)
		{
			case ScreenSizeType.SQUARE_NORMAL:
				return 0.75f;
			case ScreenSizeType.SQUARE_SMOOTHLY:
				return 0.5f;
			case ScreenSizeType.MID:
				return 0.875f;
			default:
				return 1f;
		}
	}

	public static void SetResolution(ScreenSizeType type)
	{
		float scale = GetScale(type);
		Screen.SetResolution(Mathf.RoundToInt(DeviceScreenWidth * scale), Mathf.RoundToInt(DeviceScreenHeight * scale), true);
	}

	/// <summary>Back to the full device size, held sideways.</summary>
	public static void ResetScreenSizeLandScape()
	{
		Screen.SetResolution(Mathf.Max(DeviceScreenWidth, DeviceScreenHeight), Mathf.Min(DeviceScreenWidth, DeviceScreenHeight), true);
	}

	/// <summary>A web view covers the device screen, whatever the render size.</summary>
	public static int GetScreenWidthForWebView()
	{
		return DeviceScreenWidth;
	}

	public static int GetScreenHeightForWebView()
	{
		return DeviceScreenHeight;
	}
}
