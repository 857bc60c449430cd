/// <summary>
/// Lookups of the client's hidden strings. The strings stay hidden: each call gives back a
/// placeholder made from the number (or the encoded text) it was asked for, never the text.
/// </summary>
public static class Module
{
	public static T gxj<T>(uint id) { return Placeholder<T>(id); }

	public static T gxk<T>(uint id) { return Placeholder<T>(id); }

	public static T gxl<T>(uint id) { return Placeholder<T>(id); }

	public static T gxm<T>(uint id) { return Placeholder<T>(id); }

	public static T gxn<T>(uint id) { return Placeholder<T>(id); }

	public static T gxo<T>(uint id) { return Placeholder<T>(id); }

	public static T gxp<T>(uint id) { return Placeholder<T>(id); }

	public static T Get<T>(uint id) { return Placeholder<T>(id); }

	public static string gon(string encoded) { return "hidden:" + encoded; }

	public static string gop(string encoded) { return "hidden:" + encoded; }

	public static string ostr(string encoded) { return "hidden:" + encoded; }

	private static T Placeholder<T>(uint id)
	{
		return (T)(object)("hidden" + id);
	}
}
