using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フォントのマテリアルを名前で引く. A label that switches font takes the material of the named
/// dynamic font; each name gets its font and material once, shared by every label after.
/// </summary>
public static class FontManager
{
	private static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();

	public static Material GetFontMaterial(string fontName)
	{
		Material material;
		if (!s_Materials.TryGetValue(fontName, out material))
		{
			Font font = Font.CreateDynamicFontFromOSFont(fontName, 16);
			if (font.material == null)
			{
				font.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			material = font.material;
			s_Materials.Add(fontName, material);
		}
		return material;
	}
}
