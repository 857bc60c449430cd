using UnityEngine;

/// <summary>
/// A hair or skin colour a character can take.
/// </summary>
public class CharactorColorInfo
{
	public int id;
	public string name;
	public Color color;
}
