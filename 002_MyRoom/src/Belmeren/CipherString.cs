namespace Belmeren
{
	/// <summary>
	/// Hidden strings looked up by number; they stay hidden: the same placeholder as Module gives.
	/// </summary>
	public static class CipherString
	{
		public static string Get(uint id)
		{
			return Module.Get<string>(id);
		}
	}
}
