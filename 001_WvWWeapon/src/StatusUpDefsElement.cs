/// <summary>
/// One row of StatusUpDefsData.
/// </summary>
public class StatusUpDefsElement
{
	/// <summary>
	/// The status a status-up raises.
	/// </summary>
	public enum StatusUpType
	{
		Hp = 0,
		Sp,
		Str,
		Vit,
		Int,
		Men,
		Dex,
	}

	public int id;
	public string shortname;
	/// <summary>How much this row raises each status.</summary>
	public int Hp;
	public int Sp;
	public int Str;
	public int Vit;
	public int Int;
	public int Men;
	public int Dex;

	/// <summary>
	/// Adds another row's raises to this one's; a null row adds nothing.
	/// </summary>
	public void Add(StatusUpDefsElement element)
	{
		if (element == null)
		{
			return;
		}
		Hp += element.Hp;
		Sp += element.Sp;
		Str += element.Str;
		Vit += element.Vit;
		Int += element.Int;
		Men += element.Men;
		Dex += element.Dex;
	}

	public int GetValue(StatusUpType upType)
	{
		switch (upType)
		{
			case StatusUpType.Hp:
				return Hp;
			case StatusUpType.Sp:
				return Sp;
			case StatusUpType.Str:
				return Str;
			case StatusUpType.Vit:
				return Vit;
			case StatusUpType.Int:
				return Int;
			case StatusUpType.Men:
				return Men;
			case StatusUpType.Dex:
				return Dex;
		}
		return 0;
	}

	/// <summary>
	/// The status name from the string table, the same names the item description lists.
	/// </summary>
	public static string GetStateName(StatusUpType upType)
	{
		switch (upType)
		{
			case StatusUpType.Hp:
				return StringTable.GetStringTable((StringTable.TableData)1307);
			case StatusUpType.Sp:
				return StringTable.GetStringTable((StringTable.TableData)1308);
			case StatusUpType.Str:
				return StringTable.GetStringTable((StringTable.TableData)1282);
			case StatusUpType.Vit:
				return StringTable.GetStringTable((StringTable.TableData)1284);
			case StatusUpType.Int:
				return StringTable.GetStringTable((StringTable.TableData)1283);
			case StatusUpType.Men:
				return StringTable.GetStringTable((StringTable.TableData)1285);
			case StatusUpType.Dex:
				return StringTable.GetStringTable((StringTable.TableData)1286);
		}
		return string.Empty;
	}
}
