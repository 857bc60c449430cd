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

	// Named hidden strings of the second job skill list (button names, prefabs and sprites), as
	// constants because its click switch compares with them: placeholders made from their names.
	public const string f2d6ba0973c447f2bf5bc333b0f93484 = "hidden:f2d6ba0973c447f2bf5bc333b0f93484";
	public const string f5fc09f8ab3949b9a0edbff90408f326 = "hidden:f5fc09f8ab3949b9a0edbff90408f326";
	public const string f8862fe4122e411d93f4f76f75076ac4 = "hidden:f8862fe4122e411d93f4f76f75076ac4";
	public const string f17c98d429a045e5a0bec942a101f336 = "hidden:f17c98d429a045e5a0bec942a101f336";
	public const string f03167659cd34c098f8cffd417f11528 = "hidden:f03167659cd34c098f8cffd417f11528";
	public const string f09cb1af3f73421a9bfd4c135d79fb26 = "hidden:f09cb1af3f73421a9bfd4c135d79fb26";
	public const string f76e699bd9b141f799307b335de65663 = "hidden:f76e699bd9b141f799307b335de65663";

	// Named hidden strings of the client's constants (the window prefabs' folder): placeholders
	// made from their names.
	public static class Constants
	{
		public static readonly string WINDOW_RESOURCE_PATH_PREFIX = "hidden:" + nameof(WINDOW_RESOURCE_PATH_PREFIX);
	}

	private static T Placeholder<T>(uint id)
	{
		return (T)(object)("hidden" + id);
	}
}
