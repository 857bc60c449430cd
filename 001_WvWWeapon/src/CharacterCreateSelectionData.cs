using System.Collections.Generic;

/// <summary>
/// The choices offered when a character is made: shape ids, and the hair and face types of each
/// sex and the hair and skin colours, each list holding ids in the order they are offered.
/// </summary>
public class CharacterCreateSelectionData
{
	public List<int> playerManHairTypeList = new List<int>();
	public List<int> playerManFaceTypeList = new List<int>();
	public List<int> playerWomanHairTypeList = new List<int>();
	public List<int> playerWomanFaceTypeList = new List<int>();
	public List<int> playerHairColorList = new List<int>();
	public List<int> playerBodyColorList = new List<int>();

	public int[] headID = new int[0];
	public int[] tailID = new int[0];
	public int[] horiID = new int[0];
	public int[] vertID = new int[0];

	public static CharacterCreateSelectionData Instance()
	{
		return GlobalResources.GLOBAL_RESOURCES.charCreateSelDat;
	}

	public void SetDatas(int[] headID, int[] tailID, int[] horiID, int[] vertID)
	{
		this.headID = headID;
		this.tailID = tailID;
		this.horiID = horiID;
		this.vertID = vertID;
	}

	/// <summary>
	/// The hair and face types of each sex are the ids of its parts list, in list order.
	/// </summary>
	public void SetParts(List<CharactorPartsInfo> male, List<CharactorPartsInfo> female)
	{
		playerManHairTypeList = male.ConvertAll(info => info.id);
		playerManFaceTypeList = male.ConvertAll(info => info.id);
		playerWomanHairTypeList = female.ConvertAll(info => info.id);
		playerWomanFaceTypeList = female.ConvertAll(info => info.id);
	}

	/// <summary>
	/// One palette serves both hair and skin, as in GlobalResources.SetColorList.
	/// </summary>
	public void SetColors(List<CharactorColorInfo> colors)
	{
		playerHairColorList = colors.ConvertAll(info => info.id);
		playerBodyColorList = colors.ConvertAll(info => info.id);
	}

	/// <summary>
	/// The hair id at position index among the hair types of sex (0 male, 1 female).
	/// </summary>
	public int GetHairIdBySex(int sex, int index)
	{
		return (sex == 0 ? playerManHairTypeList : playerWomanHairTypeList)[index];
	}

	/// <summary>
	/// The face id at position index among the face types of sex (0 male, 1 female).
	/// </summary>
	public int GetFaceIdBySex(int sex, int index)
	{
		return (sex == 0 ? playerManFaceTypeList : playerWomanFaceTypeList)[index];
	}
}
