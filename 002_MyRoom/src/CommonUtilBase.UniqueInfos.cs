/// <summary>
/// 装備の個別情報(表示用にまとめたもの).
/// </summary>
public partial class CommonUtilBase
{
	/// <summary>武器の個別情報.</summary>
	public struct WeaponUniqueInfos
	{
		/// <summary>
		/// As a struct, each assignment or read from a list copies it, so setting a field on a copy
		/// leaves the stored value unchanged; ClothUniqueInfos below is a class and is shared by
		/// reference.
		/// </summary>
		public string name;
		public string nameWithType;
		public string orgName;
		public ElementType elementType;
		public string param;
		public long uid;
		public string unlimitLvCharaName;
		public ItemInfoWeaponResponsePacket wepPacket;
		public string ElementIconPath;
		public InventoryListResponsePacket.Bag BagItem;
	}

	/// <summary>防具の個別情報.</summary>
	public class ClothUniqueInfos
	{
		public string name;
		public string nameWithType;
		public string orgName;
		public ElementType elementType;
		public string param;
		public long uid;
		public string unlimitLvCharaName;
		public ItemInfoClothingResponsePacket clothPacket;
		public string ElementIconPath;
		public InventoryListResponsePacket.Bag BagItem;
	}
}
