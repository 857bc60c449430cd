/*
 * Builds and runs a category search window for street-stall buying, where the user picks a main
 * category, a sub category and, for weapon and armor picks, an equipment-level range and an item
 * rank before searching. Four scrolling dropdowns (main, sub, level and rank) are filled with
 * StStallCatBar rows. Each dropdown opens and closes by toggling a TweenScale. m_OpenState records
 * which one is open, so opening one closes any other. A full-screen modal collider blocks further
 * dropdown-button clicks until ScaleAnimationFinish clears it. Bar clicks write the choice into
 * the selection fields, and SearchClick copies them to StreetStallManager before switching to the
 * search view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StStallCategorySelectWindow : UiPanelControl
{
	/// <summary>
	/// Main-category dropdown; CreateBar gives each of its bars a CatNo equal to a MAIN_SELECT
	/// value.
	/// </summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_MainCatBarPanel;

	/// <summary>
	/// Sub-category dropdown; it holds as many bars as the longest sub list, and CreateSubBar shows
	/// or hides them for the current main category.
	/// </summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_SubCatBarPanel;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SearchButtonLabel;

	[SerializeField]
	private UILabel m_MainCatNameLabel;

	[SerializeField]
	private UILabel m_SubCatNameLabel;

	[SerializeField]
	private UILabel m_MainCatLabel;

	[SerializeField]
	private UILabel m_SubCatLabel;

	/// <summary>
	/// Scale tween that opens and closes the main dropdown; a local scale of 0.001 is the closed
	/// look the code sets before toggling.
	/// </summary>
	[SerializeField]
	private TweenScale m_MainTwScl;

	[SerializeField]
	private TweenScale m_SubTwScl;

	private CompactDictionary<StStallCategorySelectWindow.MAIN_SELECT, string> m_MainCatTextDict;

	/// <summary>
	/// Sub-category label per main category, keyed by sub id; every id in m_SubCatList for a main
	/// category needs an entry here because CreateSubBar and BarClick read labels by that id.
	/// </summary>
	private CompactDictionary<StStallCategorySelectWindow.MAIN_SELECT, CompactDictionary<int, string>> m_SubCatTextDict;

	/// <summary>
	/// Bar lists are empty until the CreateAndSetBar callbacks in CreateBar replace them with the
	/// created bars.
	/// </summary>
	private List<StStallCatBar> m_MainBarList;

	private List<StStallCatBar> m_SubBarList;

	private List<StStallCatBar> m_LvCatBarList;

	private List<StStallCatBar> m_ItemRankBarList;

	/// <summary>
	/// Sub ids per main category, keyed by the int value of MAIN_SELECT (1, 2, 3, 4, 6, 7), each
	/// list in the order Enum.GetValues returns.
	/// </summary>
	private CompactDictionary<int, List<int>> m_SubCatList;

	/// <summary>
	/// Which dropdown is open, CLOSE meaning none; BarClick uses it to tell which panel a clicked
	/// bar belongs to.
	/// </summary>
	private StStallCategorySelectWindow.OPEN_STATE m_OpenState;

	/// <summary>
	/// Current main category; SearchClick casts it straight to ItemElementBase.NewItemKind.
	/// </summary>
	private StStallCategorySelectWindow.MAIN_SELECT m_MainSelect;

	/// <summary>
	/// Current sub id; it is 0 (ALL) after every main-category pick, which keeps the level and rank
	/// buttons disabled.
	/// </summary>
	private int m_SubSelect;

	[SerializeField]
	private UIButton m_EquipLvButton;

	[SerializeField]
	private UILabel m_EquipLvLabel;

	[SerializeField]
	private UILabel m_EquipLvButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_EquipLvPanel;

	[SerializeField]
	private TweenScale m_EquipLvTwScl;

	/// <summary>
	/// Level ranges shown in the level dropdown; bar index n maps to entry n - 1, since bar 0 is
	/// the clear option.
	/// </summary>
	private List<StStallCategorySelectWindow.MinMaxSet> m_MinMaxLvList;

	/// <summary>
	/// Chosen level range; 0/0 means no range is chosen.
	/// </summary>
	private StStallCategorySelectWindow.MinMaxSet m_NowMinMax;

	[SerializeField]
	private UIButton m_ItemRankButton;

	[SerializeField]
	private UILabel m_ItemRankLabel;

	[SerializeField]
	private UILabel m_ItemRankButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ItemRankPanel;

	[SerializeField]
	private TweenScale m_ItemRankTwScl;

	/// <summary>
	/// CatNo of the chosen rank bar, 0 meaning none.
	/// </summary>
	private int m_NowItemRank;

	/// <summary>
	/// While enabled, all four dropdown-button click handlers return at once; each of them enables
	/// it after toggling a tween.
	/// </summary>
	[SerializeField]
	private BoxCollider m_ModalCol;

	/// <summary>
	/// Keyboard/pad focus groups: one for the window's buttons and one for each dropdown's bars;
	/// only the relevant dropdown group is enabled at a time.
	/// </summary>
	private UIFocusableComponent m_MainFocus;

	private UIFocusableComponent m_MainCatFocus;

	private UIFocusableComponent m_SubCatFocus;

	private UIFocusableComponent m_LvCatFocus;

	private UIFocusableComponent m_ItemRankFocus;

	/// <summary>
	/// No value 5 is defined, so the six values are 1 to 4, 6 and 7; the same numbers key
	/// m_SubCatList and are cast to NewItemKind.
	/// </summary>
	private enum MAIN_SELECT
	{
		USE = 1,
		WEAPON,
		ARMOR,
		COLLECT,
		AVA_WEAPON = 6,
		AVA_ARMOR
	}

	private enum SUB_SEL_USE
	{
		ALL
	}

	/// <summary>
	/// Enum.GetValues returns values sorted by number, so this list becomes 0 to 8, 10, 13, 14, 18
	/// (KNUCKLE), 19: 14 entries, which makes it the longest sub list and sets the sub bar count.
	/// </summary>
	private enum SUB_SEL_WEAPON
	{
		ALL,
		SHORT_SWORD,
		SWORD,
		TWO_HAND_SWORD,
		BLUNT,
		AX,
		GUN,
		TWO_HAND_BOW,
		CANE,
		TWO_HAND_GUN = 10,
		TWO_HAND_SPEAR = 13,
		SPEAR,
		ONE_HAND_CANE = 19,
		KNUCKLE = 18
	}

	/// <summary>
	/// Yields 0, 1, 2, 3, 4, 52: six sub ids, each with a label added in SetText.
	/// </summary>
	private enum SUB_SEL_ARMOR
	{
		ALL,
		HEAD,
		TOP,
		BOTTOM,
		ACCE,
		SHIELD = 52
	}

	private enum SUB_SEL_COLLECT
	{
		ALL
	}

	/// <summary>
	/// Same values as SUB_SEL_WEAPON, so the AVA_WEAPON sub list also has 14 entries and reads the
	/// same weapon category names.
	/// </summary>
	private enum SUB_SEL_AVA_WEAPON
	{
		ALL,
		SHORT_SWORD,
		SWORD,
		TWO_HAND_SWORD,
		BLUNT,
		AX,
		GUN,
		TWO_HAND_BOW,
		CANE,
		TWO_HAND_GUN = 10,
		TWO_HAND_SPEAR = 13,
		SPEAR,
		ONE_HAND_CANE = 19,
		KNUCKLE = 18
	}

	private enum SUB_SEL_AVA_ARMOR
	{
		ALL,
		HEAD,
		TOP,
		BOTTOM,
		ACCE,
		SHIELD = 52
	}

	/// <summary>
	/// MAIN to ITEM_RANK each name one open dropdown; CLOSE means none is open.
	/// </summary>
	private enum OPEN_STATE
	{
		MAIN,
		SUB,
		EquipLv,
		ITEM_RANK,
		CLOSE
	}

	/// <summary>
	/// One level range; min equal to max marks a single-level entry, which gets its own label
	/// format and is sent with a 0 minimum.
	/// </summary>
	private struct MinMaxSet
	{
		public int min;

		public int max;

		public MinMaxSet(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}

	/// <summary>
	/// Builds every collection and the level ranges before Start runs, so OnEnable, which can run
	/// before Start, finds the lists already created.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_MainSelect = StStallCategorySelectWindow.MAIN_SELECT.USE;
		this.m_SubSelect = 0;
		this.m_SubCatTextDict = new CompactDictionary<StStallCategorySelectWindow.MAIN_SELECT, CompactDictionary<int, string>>();
		this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
		this.m_MinMaxLvList = new List<StStallCategorySelectWindow.MinMaxSet>();
		this.m_MainCatTextDict = new CompactDictionary<StStallCategorySelectWindow.MAIN_SELECT, string>();
		this.m_SubCatList = new CompactDictionary<int, List<int>>();
		this.m_MainBarList = new List<StStallCatBar>();
		this.m_SubBarList = new List<StStallCatBar>();
		this.m_LvCatBarList = new List<StStallCatBar>();
		this.m_ItemRankBarList = new List<StStallCatBar>();
		// Gives every main category an empty sub list and an empty label map before the
		// per-category loops below index them by number.
		foreach (StStallCategorySelectWindow.MAIN_SELECT main_SELECT in Enum.GetValues(typeof(StStallCategorySelectWindow.MAIN_SELECT)))
		{
			this.m_SubCatList.Add((int)main_SELECT, new List<int>());
			this.m_SubCatTextDict.Add(main_SELECT, new CompactDictionary<int, string>());
		}
		// Each sub enum starts with ALL = 0, so index 0 of every list is 0; BarClick depends on
		// this when it resets the sub choice.
		foreach (StStallCategorySelectWindow.SUB_SEL_USE sub_SEL_USE in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_USE)))
		{
			this.m_SubCatList[1].Add((int)sub_SEL_USE);
		}
		foreach (StStallCategorySelectWindow.SUB_SEL_WEAPON sub_SEL_WEAPON in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_WEAPON)))
		{
			this.m_SubCatList[2].Add((int)sub_SEL_WEAPON);
		}
		foreach (StStallCategorySelectWindow.SUB_SEL_ARMOR sub_SEL_ARMOR in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_ARMOR)))
		{
			this.m_SubCatList[3].Add((int)sub_SEL_ARMOR);
		}
		foreach (StStallCategorySelectWindow.SUB_SEL_COLLECT sub_SEL_COLLECT in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_COLLECT)))
		{
			this.m_SubCatList[4].Add((int)sub_SEL_COLLECT);
		}
		foreach (StStallCategorySelectWindow.SUB_SEL_AVA_WEAPON sub_SEL_AVA_WEAPON in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_AVA_WEAPON)))
		{
			this.m_SubCatList[6].Add((int)sub_SEL_AVA_WEAPON);
		}
		foreach (StStallCategorySelectWindow.SUB_SEL_AVA_ARMOR sub_SEL_AVA_ARMOR in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_AVA_ARMOR)))
		{
			this.m_SubCatList[7].Add((int)sub_SEL_AVA_ARMOR);
		}
		// The optional constant supplies max level, step and, when value[2] is non-empty, a start
		// level; without it the defaults 100, 5 and 0 apply, and int.Parse throws on non-numeric
		// text.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_SEARCH_EQUIP_LV_SETTING);
		int step = 5;
		int maxLv = 100;
		int startLv = 0;
		if (constElement != null)
		{
			maxLv = int.Parse(constElement.value[0]);
			step = int.Parse(constElement.value[1]);
			if (!string.IsNullOrEmpty(constElement.value[2]))
			{
				startLv = int.Parse(constElement.value[2]);
			}
		}
		// A non-zero start level adds a single-level entry first; e.g. startLv 10 gives (10,10),
		// then (11,15), (16,20), and so on.
		if (startLv != 0)
		{
			this.m_MinMaxLvList.Add(new StStallCategorySelectWindow.MinMaxSet(startLv, startLv));
		}
		// With the defaults (step 5, max 100, start 0) this yields (1,5), (6,10) … (96,100): 20
		// ranges. The step must be positive for the loop to end.
		for (int lv = startLv; lv < maxLv; lv += step)
		{
			this.m_MinMaxLvList.Add(new StStallCategorySelectWindow.MinMaxSet(lv + 1, lv + step));
		}
		// Pushes the collider toward the camera at z -100 and sizes it to the UI root, so it
		// covers the whole screen in front of the window.
		this.m_ModalCol.center = new Vector3(0f, 0f, -100f);
		this.m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);
		this.m_ModalCol.enabled = false;
		// The bar lists are still empty here, so the four dropdown focus groups start with no
		// parts.
		this.SetFocus();
	}

	/// <summary>
	/// Runs after Awake and the first OnEnable; it sets labels, builds all bars, and then hands the
	/// bars to the focus groups.
	/// </summary>
	private void Start()
	{
		this.SetText();
		// Adds a UiComponentControl pointing back at this panel on the level button's object; the
		// same is done for the rank button below.
		this.m_EquipLvButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Tweens are disabled so none plays on load; Toggle starts them later.
		this.m_MainTwScl.enabled = false;
		this.m_SubTwScl.enabled = false;
		this.m_EquipLvTwScl.enabled = false;
		this.m_ItemRankTwScl.enabled = false;
		this.m_ItemRankButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.CreateBar();
		this.CreateSubBar();
		// The bar lists are filled by CreateBar, so each list's focus group takes its bars after it.
		this.m_MainCatFocus.SetParts(this.GetMainCatFocusObjList(), true);
		this.m_SubCatFocus.SetParts(this.GetSubCatFocusObjList(), true);
		this.m_LvCatFocus.SetParts(this.GetLvCatFocusObjList(), true);
		this.m_ItemRankFocus.SetParts(this.GetItemRankFocusObjList(), true);
	}

	/// <summary>
	/// Fills every label and the two label maps; CreateBar reads m_MainCatTextDict, so this must
	/// run before it.
	/// </summary>
	private void SetText()
	{
		StreetStallManager inst = StreetStallManager.inst;
		this.m_TitleLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_CAT);
		this.m_BackButtonLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BACK);
		this.m_SearchButtonLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_SEARCH);
		this.m_MainCatNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_MAIN_CAT);
		this.m_SubCatNameLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_SUB_CAT);
		this.m_MainCatLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_USE);
		this.m_SubCatLabel.text = inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.USE] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_USE);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.WEAPON] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_WEAPON);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_ARMOR);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.COLLECT] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_COLLECT);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_WEAPON] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_AVA_WEAPON);
		this.m_MainCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR] = inst.GetText(StreetStallManager.TEXT_KEY.BCS_AVA_ARMOR);
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.USE].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.WEAPON].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		// Each non-ALL weapon sub id is looked up in weaponCategoryData by its numeric value, so
		// these enum numbers must match that table's ids.
		foreach (StStallCategorySelectWindow.SUB_SEL_WEAPON sub_SEL_WEAPON in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_WEAPON)))
		{
			if (sub_SEL_WEAPON != StStallCategorySelectWindow.SUB_SEL_WEAPON.ALL)
			{
				this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.WEAPON].Add((int)sub_SEL_WEAPON, GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)sub_SEL_WEAPON).weaponCategoryName);
			}
		}
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(1, inst.GetText(StreetStallManager.TEXT_KEY.BCS_HEAD));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(2, inst.GetText(StreetStallManager.TEXT_KEY.BCS_TOP));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(3, inst.GetText(StreetStallManager.TEXT_KEY.BCS_BOTTOM));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(4, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ACCESSARY));
		// Sub id 52 takes its text from StringTable rather than StreetStallManager.
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.ARMOR].Add(52, StringTable.GetStringTable(StringTable.TableData.NEW_ADD_TEXT_SHIELD));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.COLLECT].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_WEAPON].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		foreach (StStallCategorySelectWindow.SUB_SEL_AVA_WEAPON sub_SEL_AVA_WEAPON in Enum.GetValues(typeof(StStallCategorySelectWindow.SUB_SEL_AVA_WEAPON)))
		{
			if (sub_SEL_AVA_WEAPON != StStallCategorySelectWindow.SUB_SEL_AVA_WEAPON.ALL)
			{
				this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_WEAPON].Add((int)sub_SEL_AVA_WEAPON, GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find((int)sub_SEL_AVA_WEAPON).weaponCategoryName);
			}
		}
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(0, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ALL));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(1, inst.GetText(StreetStallManager.TEXT_KEY.BCS_HEAD));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(2, inst.GetText(StreetStallManager.TEXT_KEY.BCS_TOP));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(3, inst.GetText(StreetStallManager.TEXT_KEY.BCS_BOTTOM));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(4, inst.GetText(StreetStallManager.TEXT_KEY.BCS_ACCESSARY));
		this.m_SubCatTextDict[StStallCategorySelectWindow.MAIN_SELECT.AVA_ARMOR].Add(52, StringTable.GetStringTable(StringTable.TableData.NEW_ADD_TEXT_SHIELD));
		this.m_EquipLvLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_LV);
		this.m_ItemRankLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_RANK);
	}

	/// <summary>
	/// Creates the bars of all four dropdowns, then disables the level and rank buttons, since the
	/// initial selection is USE/ALL.
	/// </summary>
	private void CreateBar()
	{
		// Starts the main dropdown in its closed scale.
		this.m_MainTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		Array mainCatS = Enum.GetValues(typeof(StStallCategorySelectWindow.MAIN_SELECT));
		this.m_MainCatBarPanel.CreateAndSetBar<StStallCatBar>(delegate(StStallCatBar bar, int idx)
		{
			bar.CatNo = (int)mainCatS.GetValue(idx);
			bar.MyActive = true;
			bar.Label.text = this.m_MainCatTextDict[(StStallCategorySelectWindow.MAIN_SELECT)bar.CatNo];
		}, delegate(List<StStallCatBar> list)
		{
			this.m_MainBarList = list;
		}, mainCatS.Length, "StreetStallUI");
		int num = 0;
		// Finds the longest sub list (14, from the weapon lists) so one set of sub bars can serve
		// every main category.
		foreach (List<int> current in this.m_SubCatList.Values)
		{
			if (num < current.Count)
			{
				num = current.Count;
			}
		}
		// These CatNo and label values are replaced by CreateSubBar before the sub dropdown is
		// shown.
		this.m_SubCatBarPanel.CreateAndSetBar<StStallCatBar>(delegate(StStallCatBar bar, int idx)
		{
			bar.CatNo = 1000;
			bar.MyActive = true;
			bar.Label.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
		}, delegate(List<StStallCatBar> list)
		{
			this.m_SubBarList = list;
		}, num, "StreetStallUI");
		// Builds one bar per level range plus a leading bar at index 0; CatNo is the bar index,
		// and BarClick maps it back to m_MinMaxLvList[idx - 1].
		this.m_EquipLvPanel.CreateAndSetBar<StStallCatBar>(delegate(StStallCatBar bar, int idx)
		{
			if (idx == 0)
			{
				bar.Label.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
			}
			else
			{
				StStallCategorySelectWindow.MinMaxSet minMaxSet = this.m_MinMaxLvList[idx - 1];
				if (minMaxSet.min != minMaxSet.max)
				{
					// Ranged entries format both bounds, e.g. "6" and "10"; single-level entries
					// below format only max.
					bar.Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AUCTION_SEARCH_OBJECT_SET_TEXT17), minMaxSet.min, minMaxSet.max);
				}
				else
				{
					bar.Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AUCTION_SEARCH_OBJECT_SET_TEXT16), minMaxSet.max);
				}
			}
			bar.CatNo = idx;
		}, delegate(List<StStallCatBar> list)
		{
			this.m_LvCatBarList = list;
		}, this.m_MinMaxLvList.Count + 1, "StreetStallUI");
		this.m_ItemRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_00064);
		// Builds maxRank + 2 = 12 bars: index 0 clears the rank, indexes 1 to 10 show the ranking
		// unit text, and index 11 uses the TEXT21 format with 11.
		int maxRank = 10;
		this.m_ItemRankPanel.CreateAndSetBar<StStallCatBar>(delegate(StStallCatBar bar, int idx)
		{
			if (idx == 0)
			{
				bar.Label.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
			}
			else if (idx <= maxRank)
			{
				string unit = StringTable.GetStringTable(StringTable.TableData.EQUIP_RANKING_UNIT);
				string rank;
				// Rank 1 shows the unit text alone; rank 2 and up append the number, e.g. unit +
				// "2".
				if (idx == 1)
				{
					rank = string.Empty;
				}
				else
				{
					rank = idx.ToString();
				}
				string text = unit + rank;
				bar.Label.text = text;
			}
			else
			{
				bar.Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AUCTION_SEARCH_OBJECT_SET_TEXT21), idx);
			}
			bar.CatNo = idx;
		}, delegate(List<StStallCatBar> list)
		{
			this.m_ItemRankBarList = list;
		}, maxRank + 2, "StreetStallUI");
		this.m_EquipLvButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_00064);
		// Passing false also resets the button labels, m_NowMinMax and m_NowItemRank.
		this.EQLvButtonOnOff(false);
		this.ItemRankButtonOnOff(false);
	}

	/// <summary>
	/// Shows one sub bar per id in the current main category's list and hides the rest; e.g. ARMOR
	/// fills 6 of the 14 bars, USE fills 1.
	/// </summary>
	private void CreateSubBar()
	{
		// On the first OnEnable, which comes before Start, the sub bars do not exist yet, so there
		// is nothing to refresh.
		if (this.m_SubBarList.Count == 0)
		{
			return;
		}
		int num = 0;
		foreach (StStallCatBar stStallCatBar in this.m_SubBarList)
		{
			// Bar num takes the num-th sub id of the current main category, along with its label
			// from m_SubCatTextDict.
			if (num < this.m_SubCatList[(int)this.m_MainSelect].Count)
			{
				stStallCatBar.MyActive = true;
				CommonUtilBase.SetActiveRecursively(stStallCatBar.gameObject, true);
				stStallCatBar.CatNo = this.m_SubCatList[(int)this.m_MainSelect][num];
				int index = this.m_SubCatList[(int)this.m_MainSelect][num];
				stStallCatBar.Label.text = this.m_SubCatTextDict[this.m_MainSelect][index];
				stStallCatBar.transform.localScale = new Vector3(1f, 1f, 1f);
				stStallCatBar.transform.localPosition = new Vector3(stStallCatBar.transform.localPosition.x, stStallCatBar.transform.localPosition.y, 0f);
			}
			else
			{
				// Extra bars are hidden and marked inactive but keep their old CatNo.
				stStallCatBar.transform.localScale = new Vector3(1f, 1f, 1f);
				stStallCatBar.MyActive = false;
				CommonUtilBase.SetActiveRecursively(stStallCatBar.gameObject, false);
			}
			num++;
		}
		// Scrolls back to the top and sets the closed scale, so the next open starts from the
		// first sub bar.
		this.m_SubCatBarPanel.ScrollReset(false);
		this.m_SubTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
	}

	/// <summary>
	/// Dispatches by the clicked object's name; every dropdown row is named "Bar", so BarClick
	/// relies on m_OpenState to know which dropdown was clicked.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "MainCatButton":
			this.MainCatClick();
			break;
		case "SubCatButton":
			this.SubCatClick();
			break;
		case "EquipLvButton":
			this.EquipLvButtonClick();
			break;
		case "ItemRankButton":
			this.ItemRankButtonClick();
			break;
		case "Bar":
			this.BarClick(component);
			break;
		case "SearchButton":
			this.SearchClick();
			break;
		case "BackButton":
			StreetStallManager.inst.ChangeBuySearchSelect();
			break;
		}
	}

	/// <summary>
	/// The back key leaves the window the same way the Back button does.
	/// </summary>
	public override void OnBackKey()
	{
		StreetStallManager.inst.ChangeBuySearchSelect();
	}

	/// <summary>
	/// Opens the main dropdown, closing whichever other dropdown is open, or closes it if it is
	/// already open; the matching focus groups are switched along with the tweens.
	/// </summary>
	private void MainCatClick()
	{
		if (this.m_ModalCol.enabled)
		{
			return;
		}
		switch (this.m_OpenState)
		{
		case StStallCategorySelectWindow.OPEN_STATE.MAIN:
			this.m_MainTwScl.Toggle();
			this.m_MainCatFocus.enabled = false;
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.SUB:
			this.m_MainTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.MAIN;
			this.m_SubTwScl.Toggle();
			this.m_SubCatFocus.enabled = false;
			this.m_MainCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.EquipLv:
			this.m_MainTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.MAIN;
			this.m_EquipLvTwScl.Toggle();
			this.m_LvCatFocus.enabled = false;
			this.m_MainCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK:
			this.m_MainTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.MAIN;
			this.m_ItemRankTwScl.Toggle();
			this.m_ItemRankFocus.enabled = false;
			this.m_MainCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.CLOSE:
			this.m_MainTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.MAIN;
			this.m_MainCatFocus.enabled = true;
			break;
		}
		// Blocks further dropdown-button clicks until ScaleAnimationFinish disables the collider
		// again.
		this.m_ModalCol.enabled = true;
	}

	/// <summary>
	/// Same open/close rules as MainCatClick, applied to the sub dropdown.
	/// </summary>
	private void SubCatClick()
	{
		if (this.m_ModalCol.enabled)
		{
			return;
		}
		switch (this.m_OpenState)
		{
		case StStallCategorySelectWindow.OPEN_STATE.MAIN:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.SUB;
			this.m_MainTwScl.Toggle();
			this.m_MainCatFocus.enabled = false;
			this.m_SubCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.SUB:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
			this.m_SubCatFocus.enabled = false;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.EquipLv:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.SUB;
			this.m_EquipLvTwScl.Toggle();
			this.m_LvCatFocus.enabled = false;
			this.m_SubCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.SUB;
			this.m_ItemRankTwScl.Toggle();
			this.m_ItemRankFocus.enabled = false;
			this.m_SubCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.CLOSE:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.SUB;
			this.m_SubCatFocus.enabled = true;
			break;
		}
		this.m_ModalCol.enabled = true;
	}

	/// <summary>
	/// Opens or closes the level dropdown using the same switching rules as the other dropdown
	/// buttons.
	/// </summary>
	private void EquipLvButtonClick()
	{
		if (this.m_ModalCol.enabled)
		{
			return;
		}
		// Ignored unless a WEAPON or ARMOR main category and a non-ALL sub category are selected;
		// the same gate guards ItemRankButtonClick.
		if (this.m_MainSelect != StStallCategorySelectWindow.MAIN_SELECT.WEAPON && this.m_MainSelect != StStallCategorySelectWindow.MAIN_SELECT.ARMOR)
		{
			return;
		}
		if (this.m_SubSelect == 0)
		{
			return;
		}
		switch (this.m_OpenState)
		{
		case StStallCategorySelectWindow.OPEN_STATE.MAIN:
			this.m_MainTwScl.Toggle();
			this.m_MainCatFocus.enabled = false;
			this.m_EquipLvTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.EquipLv;
			this.m_LvCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.SUB:
			this.m_SubTwScl.Toggle();
			this.m_SubCatFocus.enabled = false;
			this.m_EquipLvTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.EquipLv;
			this.m_LvCatFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.EquipLv:
			this.m_EquipLvTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
			this.m_LvCatFocus.enabled = false;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK:
			this.m_ItemRankTwScl.Toggle();
			this.m_ItemRankFocus.enabled = false;
			this.m_LvCatFocus.enabled = true;
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.EquipLv;
			this.m_EquipLvTwScl.Toggle();
			break;
		case StStallCategorySelectWindow.OPEN_STATE.CLOSE:
			this.m_EquipLvTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.EquipLv;
			this.m_LvCatFocus.enabled = true;
			break;
		}
		this.m_ModalCol.enabled = true;
	}

	/// <summary>
	/// Opens or closes the rank dropdown, closing any other open dropdown first.
	/// </summary>
	private void ItemRankButtonClick()
	{
		if (this.m_ModalCol.enabled)
		{
			return;
		}
		if (this.m_MainSelect != StStallCategorySelectWindow.MAIN_SELECT.WEAPON && this.m_MainSelect != StStallCategorySelectWindow.MAIN_SELECT.ARMOR)
		{
			return;
		}
		if (this.m_SubSelect == 0)
		{
			return;
		}
		switch (this.m_OpenState)
		{
		case StStallCategorySelectWindow.OPEN_STATE.MAIN:
			this.m_MainTwScl.Toggle();
			this.m_MainCatFocus.enabled = false;
			this.m_ItemRankFocus.enabled = true;
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK;
			this.m_ItemRankTwScl.Toggle();
			break;
		case StStallCategorySelectWindow.OPEN_STATE.SUB:
			this.m_SubTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK;
			this.m_ItemRankTwScl.Toggle();
			this.m_SubCatFocus.enabled = false;
			this.m_ItemRankFocus.enabled = true;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.EquipLv:
			this.m_EquipLvTwScl.Toggle();
			this.m_ItemRankTwScl.Toggle();
			this.m_LvCatFocus.enabled = false;
			this.m_ItemRankFocus.enabled = true;
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK:
			this.m_ItemRankTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
			this.m_ItemRankFocus.enabled = false;
			break;
		case StStallCategorySelectWindow.OPEN_STATE.CLOSE:
			this.m_ItemRankTwScl.Toggle();
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK;
			this.m_ItemRankFocus.enabled = true;
			break;
		}
		this.m_ModalCol.enabled = true;
	}

	/// <summary>
	/// Applies the clicked bar's CatNo to whichever dropdown m_OpenState names, closes that
	/// dropdown, and sets the state to CLOSE; bar clicks do not check the modal collider.
	/// </summary>
	private void BarClick(GameObject obj)
	{
		StStallCatBar component = obj.GetComponent<StStallCatBar>();
		int num = component.CatNo;
		if (this.m_OpenState == StStallCategorySelectWindow.OPEN_STATE.MAIN)
		{
			this.m_MainSelect = (StStallCategorySelectWindow.MAIN_SELECT)obj.GetComponent<StStallCatBar>().CatNo;
			// Resets the sub choice to the first id in the new category's list, which is always 0
			// (ALL).
			this.m_SubSelect = this.m_SubCatList[(int)this.m_MainSelect][0];
			this.m_MainCatLabel.text = this.m_MainCatTextDict[this.m_MainSelect];
			this.m_MainTwScl.Toggle();
			// Re-fills the sub bars for the new main category before the sub label is read from
			// them.
			this.CreateSubBar();
			this.m_SubCatLabel.text = this.m_SubCatTextDict[this.m_MainSelect][this.m_SubSelect];
			// Re-evaluated after every main or sub change; a false result disables both buttons
			// and clears any level range or rank already chosen.
			bool flag = this.isEQLvButton();
			this.EQLvButtonOnOff(flag);
			this.ItemRankButtonOnOff(flag);
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
		}
		else if (this.m_OpenState == StStallCategorySelectWindow.OPEN_STATE.SUB)
		{
			this.m_SubTwScl.Toggle();
			this.m_SubSelect = obj.GetComponent<StStallCatBar>().CatNo;
			this.m_SubCatLabel.text = this.m_SubCatTextDict[this.m_MainSelect][this.m_SubSelect];
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
			bool flag = this.isEQLvButton();
			this.EQLvButtonOnOff(flag);
			this.ItemRankButtonOnOff(flag);
		}
		else if (this.m_OpenState == StStallCategorySelectWindow.OPEN_STATE.EquipLv)
		{
			this.m_EquipLvTwScl.Toggle();
			// Bar 0 clears the range to 0/0; any other bar n selects m_MinMaxLvList[n - 1], and
			// the button label uses TEXT19 for ranges and TEXT16 for single levels.
			if (num != 0)
			{
				StStallCategorySelectWindow.MinMaxSet minMaxSet = this.m_MinMaxLvList[num - 1];
				this.m_NowMinMax = minMaxSet;
				if (minMaxSet.min != minMaxSet.max)
				{
					this.m_EquipLvButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AUCTION_SEARCH_OBJECT_SET_TEXT19), minMaxSet.min, minMaxSet.max);
				}
				else
				{
					this.m_EquipLvButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.AUCTION_SEARCH_OBJECT_SET_TEXT16), minMaxSet.max);
				}
			}
			else
			{
				this.m_NowMinMax.min = 0;
				this.m_NowMinMax.max = 0;
				this.m_EquipLvButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
			}
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
		}
		else if (this.m_OpenState == StStallCategorySelectWindow.OPEN_STATE.ITEM_RANK)
		{
			this.m_ItemRankTwScl.Toggle();
			// The rank bar's CatNo (0 to 11) becomes the rank, and its own label text is copied to
			// the button.
			this.m_NowItemRank = component.CatNo;
			this.m_ItemRankButtonLabel.text = component.Label.text;
			this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
		}
	}

	/// <summary>
	/// Writes the current selection to StreetStallManager and switches it to the category search
	/// view.
	/// </summary>
	private void SearchClick()
	{
		// Direct casts, so MAIN_SELECT and sub id numbers must match NewItemKind and
		// NewItemSubKind.
		StreetStallManager.inst.m_NowSearchCategory = (ItemElementBase.NewItemKind)this.m_MainSelect;
		StreetStallManager.inst.m_NowSearchSubCategory = (ItemElementBase.NewItemSubKind)this.m_SubSelect;
		// A single-level entry sends min 0; e.g. (10,10) gives min 0 and max 10, while (6,10)
		// gives min 6 and max 10.
		StreetStallManager.inst.CatSearchMinLv = ((this.m_NowMinMax.max != this.m_NowMinMax.min) ? this.m_NowMinMax.min : 0);
		StreetStallManager.inst.CatSearchMaxLv = this.m_NowMinMax.max;
		StreetStallManager.inst.CatSearchItemRank = this.m_NowItemRank;
		StreetStallManager.inst.m_NowBuySearch = StreetStallManager.SerachSelect.CATEGORY;
		// Categories without the level and rank buttons always send 0 for level and rank, whatever
		// was stored.
		if (!this.isEQLvButton())
		{
			StreetStallManager.inst.CatSearchMinLv = 0;
			StreetStallManager.inst.CatSearchMaxLv = 0;
			StreetStallManager.inst.CatSearchItemRank = 0;
		}
		StreetStallManager.inst.ChangeBuySearch(true);
	}

	/// <summary>
	/// Each time the window is shown, every dropdown is reset to its closed scale with its focus
	/// group off and the state set to CLOSE; the current selection is kept.
	/// </summary>
	private void OnEnable()
	{
		this.CreateSubBar();
		this.m_MainTwScl.Reset(false);
		this.m_MainTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_MainCatFocus.enabled = false;
		this.m_SubCatFocus.enabled = false;
		this.m_EquipLvTwScl.Reset(false);
		this.m_EquipLvTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_SubTwScl.Reset(false);
		this.m_SubTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_ItemRankTwScl.Reset(false);
		this.m_ItemRankTwScl.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_LvCatFocus.enabled = false;
		this.m_ItemRankFocus.enabled = false;
		this.m_OpenState = StStallCategorySelectWindow.OPEN_STATE.CLOSE;
		this.CreateSubBar();
	}

	/// <summary>
	/// True only for WEAPON with a non-zero sub id, or ARMOR with a sub id other than 0 and 42;
	/// other main categories, the AVA ones included, return false. The comparisons use the low byte
	/// of m_SubSelect.
	/// </summary>
	private bool isEQLvButton()
	{
		if (this.m_MainSelect == StStallCategorySelectWindow.MAIN_SELECT.WEAPON)
		{
			return (byte)this.m_SubSelect != 0;
		}
		if (this.m_MainSelect == StStallCategorySelectWindow.MAIN_SELECT.ARMOR)
		{
			return (byte)this.m_SubSelect != 0 && (byte)this.m_SubSelect != 42;
		}
		return false;
	}

	/// <summary>
	/// Turning the level button off also resets its label and clears m_NowMinMax, so a range from a
	/// previous category is not sent by SearchClick.
	/// </summary>
	private void EQLvButtonOnOff(bool flag)
	{
		if (flag)
		{
			this.m_EquipLvButton.isEnabled = true;
			this.m_EquipLvButtonLabel.color = Color.white;
			this.m_EquipLvLabel.color = Color.white;
		}
		else
		{
			this.m_EquipLvButton.isEnabled = false;
			this.m_EquipLvButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
			this.m_EquipLvButtonLabel.color = Color.gray;
			this.m_EquipLvLabel.color = Color.gray;
			this.m_NowMinMax.min = 0;
			this.m_NowMinMax.max = 0;
		}
	}

	/// <summary>
	/// Turning the rank button off also resets its label and sets m_NowItemRank to 0.
	/// </summary>
	private void ItemRankButtonOnOff(bool flag)
	{
		if (flag)
		{
			this.m_ItemRankButton.isEnabled = true;
			this.m_ItemRankButtonLabel.color = Color.white;
			this.m_ItemRankLabel.color = Color.white;
		}
		else
		{
			this.m_ItemRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STATUS_01);
			this.m_ItemRankButton.isEnabled = false;
			this.m_ItemRankButtonLabel.color = Color.gray;
			this.m_ItemRankLabel.color = Color.gray;
			this.m_NowItemRank = 0;
		}
	}

	/// <summary>
	/// Re-enables the dropdown buttons by clearing the modal collider that each of their click
	/// handlers turns on.
	/// </summary>
	private void ScaleAnimationFinish()
	{
		this.m_ModalCol.enabled = false;
	}

	/// <summary>
	/// Creates the five focus groups. The button group is active; the dropdown groups are off by
	/// default and switched on by button submits or by the Click methods.
	/// </summary>
	private void SetFocus()
	{
		this.m_MainFocus = UIFocusableComponent.CreateAndSetFocus(this.GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		this.m_MainCatFocus = UIFocusableComponent.CreateAndSetFocus(this.GetMainCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		this.m_SubCatFocus = UIFocusableComponent.CreateAndSetFocus(this.GetSubCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		this.m_LvCatFocus = UIFocusableComponent.CreateAndSetFocus(this.GetLvCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		this.m_ItemRankFocus = UIFocusableComponent.CreateAndSetFocus(this.GetItemRankFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
		this.m_LvCatFocus.enabled = false;
		// Submitting a bar in any dropdown group switches that group off, returning control to the
		// button group.
		this.m_SubCatFocus.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				this.m_SubCatFocus.enabled = false;
			}
		};
		this.m_LvCatFocus.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				this.m_LvCatFocus.enabled = false;
			}
		};
		// Submitting one of the four dropdown buttons enables that dropdown's focus group, matched
		// by the button object's name.
		this.m_MainFocus.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				switch (obj.name)
				{
				case "MainCatButton":
					this.m_MainCatFocus.enabled = true;
					break;
				case "SubCatButton":
					this.m_SubCatFocus.enabled = true;
					break;
				case "EquipLvButton":
					this.m_LvCatFocus.enabled = true;
					break;
				case "ItemRankButton":
					this.m_ItemRankFocus.enabled = true;
					break;
				}
			}
		};
		this.m_MainCatFocus.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				this.m_MainCatFocus.enabled = false;
			}
		};
		this.m_ItemRankFocus.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				this.m_ItemRankFocus.enabled = false;
			}
		};
		this.m_ItemRankFocus.enabled = false;
	}

	/// <summary>
	/// Returns the parents of the button labels, in the order the button focus group moves through
	/// them.
	/// </summary>
	private List<GameObject> GetMainFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.m_MainCatLabel.transform.parent.gameObject);
		list.Add(this.m_SubCatLabel.transform.parent.gameObject);
		list.Add(this.m_EquipLvButtonLabel.transform.parent.gameObject);
		list.Add(this.m_ItemRankButtonLabel.transform.parent.gameObject);
		list.Add(this.m_SearchButtonLabel.transform.parent.gameObject);
		list.Add(this.m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Returns one object per main-category bar; it is empty when called from Awake and is filled
	/// after CreateBar in Start.
	/// </summary>
	private List<GameObject> GetMainCatFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (StStallCatBar stStallCatBar in this.m_MainBarList)
		{
			list.Add(stStallCatBar.gameObject);
		}
		return list;
	}

	private List<GameObject> GetSubCatFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (StStallCatBar stStallCatBar in this.m_SubBarList)
		{
			list.Add(stStallCatBar.gameObject);
		}
		return list;
	}

	private List<GameObject> GetLvCatFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (StStallCatBar stStallCatBar in this.m_LvCatBarList)
		{
			list.Add(stStallCatBar.gameObject);
		}
		return list;
	}

	private List<GameObject> GetItemRankFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (StStallCatBar stStallCatBar in this.m_ItemRankBarList)
		{
			list.Add(stStallCatBar.gameObject);
		}
		return list;
	}
}
