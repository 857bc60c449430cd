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

	// Named hidden strings of the start (logo, title and character-making scenes, title music and
	// logo sprite): placeholders made from their names.
	public static readonly string _gameLogoScene_PATH = "hidden:" + nameof(_gameLogoScene_PATH);

	public static readonly string _titleScene_PATH = "hidden:" + nameof(_titleScene_PATH);

	public static readonly string _charaMakingScene_PATH = "hidden:" + nameof(_charaMakingScene_PATH);

	public static readonly string _SoundResources_TITLE_ = "hidden:" + nameof(_SoundResources_TITLE_);

	public static readonly string _title_Logo_02_a_png = "hidden:" + nameof(_title_Logo_02_a_png);

	private static T Placeholder<T>(uint id)
	{
		return (T)(object)("hidden" + id);
	}
}
