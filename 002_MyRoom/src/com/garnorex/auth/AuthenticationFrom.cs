namespace com.garnorex.auth
{
	public enum AuthenticationFrom
	{
		/// <summary>
		/// Implicit values are Mobile 1, GarnorexAccount 2 and SMS 3, so reordering changes them.
		/// </summary>
		None = 0,
		Mobile,
		GarnorexAccount,
		SMS
	}
}
