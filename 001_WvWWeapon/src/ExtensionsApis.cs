/// <summary>
/// UnityEngine向けユーティリティ
/// </summary>
public static class ExtensionsApis
{
	/// <summary>
	/// Color32のARGB設定
	/// </summary>
	/// <param name="l">this</param>
	/// <param name="val">ARGB</param>
	public static void setArgb(this ref UnityEngine.Color32 l, int val)
	{
		l = new UnityEngine.Color32(
			(byte)( val >> 16 ),
			(byte)( val >> 8 ),
			(byte)( val >> 0 ),
			(byte)( val >> 24 ) );
	}
	/// <summary>
	/// Color32のARGB取得
	/// </summary>
	/// <param name="l">this</param>
	/// <returns>ARGB</returns>
	public static int toArgb(this UnityEngine.Color32 l)
	{
		// Alpha lands in the top byte, so any alpha of 128 or more gives a negative int; opaque
		// black is -16777216.
		return (l.a << 24) | (l.r << 16) | (l.g << 8) | (l.b << 0);
	}
	/// <summary>
	/// Vector2読込
	/// </summary>
	/// <param name="ins">this</param>
	/// <returns>Vector2</returns>
	public static UnityEngine.Vector2 ReadVector2(this BinaryInputStream ins)
	{
		// Reads x then y, the order WriteVector2 writes, so the pair round-trips.
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		return new UnityEngine.Vector2(x, y);
	}
	/// <summary>
	/// Vector3読込
	/// </summary>
	/// <param name="ins">this</param>
	/// <returns>Vector3</returns>
	public static UnityEngine.Vector3 ReadVector3(this BinaryInputStream ins)
	{
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		float z = ins.ReadJavaFloat();
		return new UnityEngine.Vector3(x, y, z);
	}
	/// <summary>
	/// Vector4読込
	/// </summary>
	/// <param name="ins">this</param>
	/// <returns>Vector4</returns>
	public static UnityEngine.Vector4 ReadVector4(this BinaryInputStream ins)
	{
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		float z = ins.ReadJavaFloat();
		float w = ins.ReadJavaFloat();
		return new UnityEngine.Vector4(x, y, z, w);
	}
	/// <summary>
	/// Vector2書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">Vector2</param>
	public static void WriteVector2(this BinaryOutputStream dst, UnityEngine.Vector2 v)
	{
		dst.WriteJavaFloat(v.x);
		dst.WriteJavaFloat(v.y);
	}
	/// <summary>
	/// Vector3書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">Vector3</param>
	public static void WriteVector3(this BinaryOutputStream dst, UnityEngine.Vector3 v)
	{
		dst.WriteJavaFloat(v.x);
		dst.WriteJavaFloat(v.y);
		dst.WriteJavaFloat(v.z);
	}
	/// <summary>
	/// Vector4書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">Vector4</param>
	public static void WriteVector4(this BinaryOutputStream dst, UnityEngine.Vector4 v)
	{
		dst.WriteJavaFloat(v.x);
		dst.WriteJavaFloat(v.y);
		dst.WriteJavaFloat(v.z);
		dst.WriteJavaFloat(v.w);
	}
	/// <summary>
	/// パケットタイプの書込
	/// </summary>
	/// <remarks>
	/// 255以下の時はbyte長で
	/// 255より大きい時はEXバイトとshort長で書き込みます
	/// </remarks>
	/// <param name="dst">this</param>
	/// <param name="v">パケットタイプ</param>
	public static void WritePacketType(this BinaryOutputStream dst, PacketType v)
	{
		// The uint cast sends negative values to the long form. Values up to 255 take one byte;
		// larger ones take a byte 1 and then the value as a short, so 300 becomes 1 followed by
		// 300. The short cast keeps only the low 16 bits.
		if (0xffu >= (uint)(int)v) {
			dst.WriteByte((byte)v);
		} else {
			dst.WriteByte((byte)1);
			dst.WriteShort((short)v);
		}
	}
	/// <summary>
	/// 座席番のワード書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">座席番</param>
	public static void WriteSeatNoWord(this BinaryOutputStream dst, SeatNo v)
	{
		dst.WriteShort((short)v);
	}
	/// <summary>
	/// 座席番の下位書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">座席番</param>
	public static void WriteSeatNoLo(this BinaryOutputStream dst, SeatNo v)
	{
		// Lo keeps the low 8 bits and Hi the next 8, so seat 515 writes 3 and 2.
		dst.WriteByte((byte)v);
	}

	/// <summary>
	/// 座席番の上位書込
	/// </summary>
	/// <param name="dst">this</param>
	/// <param name="v">座席番</param>
	public static void WriteSeatNoHi(this BinaryOutputStream dst, SeatNo v)
	{
		dst.WriteByte((byte)((int)v >> 8));
	}

	/// <summary>
	/// 座席番のワード取得
	/// </summary>
	/// <param name="ins">this</param>
	/// <returns>座席番</returns>
	public static SeatNo ReadSeatNoWord(this BinaryInputStream ins)
	{
		return (SeatNo)ins.ReadShortAsInt();
	}
	/// <summary>
	/// 座席番の下位取得
	/// </summary>
	/// <param name="ins">this</param>
	/// <returns>座席番</returns>
	public static SeatNo ReadSeatNoLo(this BinaryInputStream ins)
	{
		return (SeatNo)ins.ReadByte();
	}
	/// <summary>
	/// 座席番の上位取得
	/// </summary>
	/// <param name="ins">this</param>
	/// <param name="lo">下位</param>
	/// <returns>座席番</returns>
	public static SeatNo ReadSeatNoHi(this BinaryInputStream ins, SeatNo lo)
	{
		// The low byte must be read first and passed in; ReadSeatNoHi on the bytes 3 and 2
		// rebuilds 515.
		return (SeatNo)((ins.ReadByteAsInt() << 8) | (int)lo);
	}

	/// <summary>
	/// 4バイトのRGBAとしてUnityEngine.Color32を読み込む
	/// </summary>
	/// <param name="ins">ストリーム</param>
	/// <returns></returns>
	public static UnityEngine.Color32 ReadColor32(this BinaryInputStream ins)
	{
		// Byte order is R, G, B, A, unlike the A, R, G, B bit layout of toArgb.
		byte r = ins.ReadByte();
		byte g = ins.ReadByte();
		byte b = ins.ReadByte();
		byte a = ins.ReadByte();
		return new UnityEngine.Color32(r, g, b, a);
	}
}
