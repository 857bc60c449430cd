/*
 * Implicit values are None 0, Android 1 and Ios 2, so reordering members changes them.
 */
namespace com.garnorex.auth
{
	public enum AuthenticationType
	{
		None = 0,
		Android,
		Ios,
	}
}
