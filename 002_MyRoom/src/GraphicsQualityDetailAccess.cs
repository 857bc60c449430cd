/*
 * Maps a graphics-quality choice to a detail level for each of six categories (player, opc, map,
 * monster, image, effect). The HIGHEST, HIGH, MIDDLE and LOW presets are built fresh on each read.
 * The CUSTOM set lives in PlayerPrefs and is cached in m_CustomElements after the first read or
 * write. Custom values pass through GetNormalizationElements, which sets any player, map, monster,
 * image or effect value other than HIGHEST or LOW back to the default. The HIGH preset doubles as
 * the default.
 */
using UnityEngine;

public class GraphicsQualityDetailAccess
{
	public enum DETAIL_CATEGORY
	{
		HIGHEST,
		HIGH,
		MIDDLE,
		LOW
	}

	public struct DetailElements
	{
		public DETAIL_CATEGORY player;

		public DETAIL_CATEGORY opc;

		public DETAIL_CATEGORY map;

		public DETAIL_CATEGORY monster;

		public DETAIL_CATEGORY image;

		public DETAIL_CATEGORY effect;
	}

	/// <summary>
	/// Only the presence of this key is tested, so it records whether custom values were ever
	/// written; the stored value is irrelevant.
	/// </summary>
	private static readonly string CUSTOM_EXIST = Module.gxo<string>(848140900u);

	private static readonly string PLAYER_KEY = Module.gxl<string>(292222797u);

	private static readonly string OPC_KEY = Module.gxm<string>(3386300660u);

	private static readonly string MAP_KEY = Module.gxo<string>(901144863u);

	private static readonly string MONSTER_KEY = Module.gxn<string>(3166170396u);

	private static readonly string IMAGE_KEY = Module.gxm<string>(3620388842u);

	private static readonly string EFFECT_KEY = Module.gxn<string>(3833702764u);

	/// <summary>
	/// Null until CustomElements is first read or set, and then reused without checking PlayerPrefs
	/// again, so edits made to those keys elsewhere are not picked up.
	/// </summary>
	private DetailElements? m_CustomElements = null;

	public OptionGraphicSettingWindow.GraphicsQuality SelectQuality { get; set; }

	private DetailElements HighestElements
	{
		get
		{
			DetailElements result = default(DetailElements);
			result.player = DETAIL_CATEGORY.HIGHEST;
			result.opc = DETAIL_CATEGORY.HIGHEST;
			result.map = DETAIL_CATEGORY.HIGHEST;
			result.monster = DETAIL_CATEGORY.HIGHEST;
			result.image = DETAIL_CATEGORY.HIGHEST;
			result.effect = DETAIL_CATEGORY.HIGHEST;
			return result;
		}
	}

	private DetailElements HighElements
	{
		get
		{
			DetailElements result = default(DetailElements);
			result.player = DETAIL_CATEGORY.HIGHEST;
			result.opc = DETAIL_CATEGORY.HIGH;
			result.map = DETAIL_CATEGORY.LOW;
			result.monster = DETAIL_CATEGORY.LOW;
			result.image = DETAIL_CATEGORY.HIGHEST;
			result.effect = DETAIL_CATEGORY.LOW;
			return result;
		}
	}

	private DetailElements MiddleElements
	{
		get
		{
			DetailElements result = default(DetailElements);
			result.player = DETAIL_CATEGORY.HIGHEST;
			result.opc = DETAIL_CATEGORY.MIDDLE;
			result.map = DETAIL_CATEGORY.LOW;
			result.monster = DETAIL_CATEGORY.LOW;
			result.image = DETAIL_CATEGORY.LOW;
			result.effect = DETAIL_CATEGORY.LOW;
			return result;
		}
	}

	private DetailElements LowElements
	{
		get
		{
			DetailElements result = default(DetailElements);
			result.player = DETAIL_CATEGORY.LOW;
			result.opc = DETAIL_CATEGORY.LOW;
			result.map = DETAIL_CATEGORY.LOW;
			result.monster = DETAIL_CATEGORY.LOW;
			result.image = DETAIL_CATEGORY.LOW;
			result.effect = DETAIL_CATEGORY.LOW;
			return result;
		}
	}

	public DetailElements CustomElements
	{
		get
		{
			// With no marker key, the else branch writes the default set and the marker, so the
			// first read seeds PlayerPrefs.
			if (PlayerPrefs.HasKey(CUSTOM_EXIST))
			{
				if (!m_CustomElements.HasValue)
				{
					DetailElements detailElements = default(DetailElements);
					detailElements.player = (DETAIL_CATEGORY)PlayerPrefs.GetInt(PLAYER_KEY);
					detailElements.opc = (DETAIL_CATEGORY)PlayerPrefs.GetInt(OPC_KEY);
					detailElements.map = (DETAIL_CATEGORY)PlayerPrefs.GetInt(MAP_KEY);
					detailElements.monster = (DETAIL_CATEGORY)PlayerPrefs.GetInt(MONSTER_KEY);
					detailElements.image = (DETAIL_CATEGORY)PlayerPrefs.GetInt(IMAGE_KEY);
					detailElements.effect = (DETAIL_CATEGORY)PlayerPrefs.GetInt(EFFECT_KEY);
					// Stored values are cast without range checks and then normalized; for
					// example, a stored player value of 2 (MIDDLE) becomes HIGHEST from the
					// default set, and an out-of-range value such as 7 is replaced the same way.
					m_CustomElements = GetNormalizationElements(detailElements);
					// Writes back only when normalization changed something, so a bad stored value
					// is corrected on disk the first time it is read.
					if (!m_CustomElements.Equals(detailElements))
					{
						PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
						PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
						PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
						PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
						PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);
						PlayerPrefs.SetInt(EFFECT_KEY, (int)m_CustomElements.Value.effect);
					}
				}
			}
			else
			{
				m_CustomElements = DefaultElements;
				PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
				PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
				PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
				PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
				PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);
				PlayerPrefs.SetInt(EFFECT_KEY, (int)m_CustomElements.Value.effect);
				PlayerPrefs.SetInt(CUSTOM_EXIST, 1);
			}
			return m_CustomElements.Value;
		}
		set
		{
			DetailElements detailElements = GetNormalizationElements(value);
			// Reading CustomElements here may first seed PlayerPrefs with defaults; if the
			// normalized value already matches, nothing is written.
			if (CustomElements.Equals(detailElements))
			{
				return;
			}
			m_CustomElements = detailElements;
			PlayerPrefs.SetInt(PLAYER_KEY, (int)m_CustomElements.Value.player);
			PlayerPrefs.SetInt(OPC_KEY, (int)m_CustomElements.Value.opc);
			PlayerPrefs.SetInt(MAP_KEY, (int)m_CustomElements.Value.map);
			PlayerPrefs.SetInt(MONSTER_KEY, (int)m_CustomElements.Value.monster);
			PlayerPrefs.SetInt(IMAGE_KEY, (int)m_CustomElements.Value.image);
			PlayerPrefs.SetInt(EFFECT_KEY, (int)m_CustomElements.Value.effect);
			if (!PlayerPrefs.HasKey(CUSTOM_EXIST))
			{
				PlayerPrefs.SetInt(CUSTOM_EXIST, 1);
			}
		}
	}

	/// <summary>
	/// opc is never checked, so HIGH, MIDDLE or even an out-of-range opc value passes through
	/// unchanged.
	/// </summary>
	private DetailElements GetNormalizationElements(DetailElements elements)
	{
		DetailElements defaultElements = DefaultElements;
		if (elements.player != DETAIL_CATEGORY.HIGHEST && elements.player != DETAIL_CATEGORY.LOW)
		{
			elements.player = defaultElements.player;
		}
		if (elements.map != DETAIL_CATEGORY.HIGHEST && elements.map != DETAIL_CATEGORY.LOW)
		{
			elements.map = defaultElements.map;
		}
		if (elements.monster != DETAIL_CATEGORY.HIGHEST && elements.monster != DETAIL_CATEGORY.LOW)
		{
			elements.monster = defaultElements.monster;
		}
		if (elements.image != DETAIL_CATEGORY.HIGHEST && elements.image != DETAIL_CATEGORY.LOW)
		{
			elements.image = defaultElements.image;
		}
		if (elements.effect != DETAIL_CATEGORY.HIGHEST && elements.effect != DETAIL_CATEGORY.LOW)
		{
			elements.effect = defaultElements.effect;
		}
		return elements;
	}

	public DetailElements CurrentElements => GetDetailElements(SelectQuality);

	public DetailElements GetDetailElements(OptionGraphicSettingWindow.GraphicsQuality quality)
	{
		switch (quality)
		{
		// Any quality not listed below, including unknown values, falls back to the default (HIGH)
		// preset.
		default:
			return DefaultElements;
		case OptionGraphicSettingWindow.GraphicsQuality.HIGH:
			return HighElements;
		case OptionGraphicSettingWindow.GraphicsQuality.CUSTOM:
			return CustomElements;
		case OptionGraphicSettingWindow.GraphicsQuality.MIDDLE:
			return MiddleElements;
		case OptionGraphicSettingWindow.GraphicsQuality.LOW:
			return LowElements;
		case OptionGraphicSettingWindow.GraphicsQuality.HIGHEST:
			return HighestElements;
		}
	}

	/// <summary>
	/// Both the fallback in GetDetailElements and the replacement values in normalization come from
	/// here, so changing HighElements changes both.
	/// </summary>
	public DetailElements DefaultElements => HighElements;
}
