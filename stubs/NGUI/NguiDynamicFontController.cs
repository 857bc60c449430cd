// Stands in for the controller of NguiDynamicFont, the dynamic-font add-on for NGUI: it keeps one
// object alive across scenes that carries the dynamic font whose glyph cache the game resets.
using UnityEngine;

public static class NguiDynamicFontController
{
	static GameObject sHolder;

	/// Makes sure the object that carries the dynamic font exists and survives scene loads.
	public static void Init()
	{
		if (sHolder != null) return;
		sHolder = new GameObject("NguiDynamicFont");
		sHolder.AddComponent<NguiDynamicFont>();
		Object.DontDestroyOnLoad(sHolder);
	}
}
