/*
 * Fills one pet row on a result screen with the pet's icon, rank stars, lock mark, experience
 * slider and description text. Awake collects the star sprites under gridRankRoot, and assigning
 * Element then shows the right number of them, so Awake must run before either setter.
 * SetBasePetData and SetResultPetData are coroutines: each looks up the pet and its level rows in
 * GlobalResources and works out an experience percent. Each then waits on CommonApi status-effect
 * requests whose callbacks build a status string, and finally hands the finished text to
 * panelStatusDesc. SetResultPetData also compares against a second PetData and colors the values
 * that changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultPetBar : MonoBehaviour {

	// リソースパス //
	public static readonly string BAR_RES_PATH = "_Menu/Element_02_Menu/GUI_ResultPetBar";

	// SerializeField //
	[SerializeField] UISprite spriteIcon;
	[SerializeField] UISprite spriteIconFrame;
	[SerializeField] UISlider sliderExp;
	[SerializeField] UISprite spriteLockIcon;
	[SerializeField] ItemDescPanel panelStatusDesc;
	[SerializeField] UIGrid gridRankRoot;

	// メンバ変数 //
	private List<UISprite> listStarIcon;
	private PetsElement petElement;
	/// <summary>
	/// Holds the PetData passed to whichever setter ran last.
	/// </summary>
	private PetData petData;

	/// <summary>
	/// Setting a non-null element updates the icon and shows the first dispRankMax stars, using the
	/// sprite for the element's rank tier, and hides the rest. Setting null only stores null and
	/// leaves the visuals as they were.
	/// </summary>
	public PetsElement Element
	{
		get { return petElement; }
		private set
		{
			petElement = value;
			if(petElement != null)
			{
				// アイコン設定
				spriteIcon.spriteName = petElement.icon_path;

				// 星関連の設定
				int rankIconIndex = ItemData.CalcRankIconIndex(petElement.rank);
				// Rank left over within the current tier. For example, if LankDispMax were 5 and
				// the index came back as 1, rank 7 would show 2 stars.
				int dispRankMax					= petElement.rank - ItemData.LankDispMax * rankIconIndex;
				for(int i = 0; i < listStarIcon.Count; ++i)
				{
					if(i < dispRankMax)
					{
						listStarIcon[i].gameObject.SetActive(true);
						listStarIcon[i].spriteName = ItemData.LankIconName[rankIconIndex];
						listStarIcon[i].enabled = true;
					}
					else
					{
						listStarIcon[i].gameObject.SetActive(false);
						listStarIcon[i].enabled = false;
					}
				}
			}
		}
	}

	// 初期化 //
	private void Awake()
	{
		listStarIcon = new List<UISprite>();

		GameObject addIconObj;
		UISprite addIconSprite;
		// Every star starts hidden until Element is assigned.
		for(int i = 0; i < gridRankRoot.transform.childCount; i++)
		{
			addIconObj = gridRankRoot.transform.GetChild(i).gameObject;
			addIconSprite = addIconObj.GetComponent<UISprite>();
			listStarIcon.Add(addIconSprite);
			addIconObj.SetActive(false);
		}
	}

	public System.Collections.IEnumerator SetBasePetData(PetData argPetData)
	{
		petData = argPetData;

		// A pet_no of zero or less leaves the row unchanged, and the coroutine ends without
		// yielding.
		if(petData.pet_no > 0)
		{
			Element = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
			spriteLockIcon.enabled = petData.lock_flg;

			// Rows for the next and the current level in the pet's exp table. When there is no
			// next-level row, the pet is treated as having no further progress to show.
			PetLevelsElement petLevelElementMax = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)(petData.st_lv + 1));
			PetLevelsElement petLevelElementNow = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)(petData.st_lv));

			// Without a next level row the pet is at its top level; the percent then stays 0.
			int playerNowExpDispValue = 0;
			if(petLevelElementMax != null)
			{
				// st_exp is divided by the experience span of the current level, so it is treated
				// as experience gained within that level.
				int totalExp = petLevelElementMax.total_exp - petLevelElementNow.total_exp;
				int playerNowExp = petData.st_exp;
				// The percent is truncated to an int. For example, total_exp values of 300 (next)
				// and 200 (current) give a span of 100, so st_exp 57 gives 57 and a slider value
				// of 0.57.
				playerNowExpDispValue = (int)((float)playerNowExp / (float)totalExp * 100);
			}
			sliderExp.sliderValue = playerNowExpDispValue / 100.0f;

			var statusStr = string.Empty;

			// The callback appends to the captured statusStr. That string is read only after this
			// yield returns, so the description includes whatever the callback added.
			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info) =>
			{
				/** ステータス情報 */
				if(info.HasValue)
				{
					if(info.Value.add_hp != 0)
					{
						// Only nonzero bonuses are appended, in the order hp, sp, str, vit, int,
						// men, dex; if none are nonzero, statusStr stays empty.
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Hp_01) + Module.gxl<string>(4078521443u), info.Value.add_hp);
					}
					if(info.Value.add_sp != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Speed_01) + Module.gxl<string>(4078521443u), info.Value.add_sp);
					}
					if(info.Value.add_str != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Attack_01) + Module.gxl<string>(4078521443u), info.Value.add_str);
					}
					if(info.Value.add_vit != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Guard_01) + Module.gxl<string>(4078521443u), info.Value.add_vit);
					}
					if(info.Value.add_int != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Wisdom_01) + Module.gxl<string>(4078521443u), info.Value.add_int);
					}
					if(info.Value.add_men != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Mental_01) + Module.gxn<string>(4111356796u), info.Value.add_men);
					}
					if(info.Value.add_dex != 0)
					{
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Magic_01) + Module.gxp<string>(2659561289u), info.Value.add_dex);
					}
				}
			}, argPetData.pet_no, argPetData.st_lv);

			// The description is formatted from the pet name, level, truncated percent and the
			// assembled status string, in that argument order.
			string descStr = string.Format(Module.gxl<string>(3972851753u), Element.pet_name, petData.st_lv, playerNowExpDispValue, statusStr);
			panelStatusDesc.SetDescText(descStr);
		}
	}

	public System.Collections.IEnumerator SetResultPetData(PetData argPetData,PetData argCompareData)
	{
		petData = argPetData;

		if(petData.pet_no > 0)
		{
			Element = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
			spriteLockIcon.enabled = petData.lock_flg;

			// The comparison pet's level rows are read first, so its percent can later be compared
			// with the result pet's percent.
			PetLevelsElement petLevelElementNow = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)argCompareData.st_lv);
			PetLevelsElement petLevelElementMax = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)(argCompareData.st_lv + 1));
			int totalExp = 0;
			int compare_exp_dispValue = 0;
			if(petLevelElementMax != null)
			{
				totalExp = petLevelElementMax.total_exp - petLevelElementNow.total_exp;
				compare_exp_dispValue = (int)((float)argCompareData.st_exp / (float)totalExp * 100);
				// The slider is reset here and set again below only when the result pet's level
				// also has a next-level row.
				sliderExp.sliderValue = 0;
			}

			var statusStr = string.Empty;

			string nomalColor = Module.gxm<string>(3709955212u);
			string changeColor = Module.gxl<string>(1478008399u);

			// Status bonuses of the comparison pet; this stays null if its request returns no
			// info.
			System.Nullable<PetGetStatusEffectResponse.Info> basePetStatus = null;

			// The comparison status is requested by pet_no and level, while the result status
			// below is requested by pet_uid.
			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info) =>
			{
				/** ステータス情報 */
				if(info.HasValue) { basePetStatus = info.Value; }
			}, argCompareData.pet_no, argCompareData.st_lv);

			// The same variables are reused for the result pet's current and next level rows.
			petLevelElementNow = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)petData.st_lv);
			petLevelElementMax = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(Element.exp_table_no, (short)(petData.st_lv + 1));

			int player_now_exp_dispValue;
			if(petLevelElementMax != null)
			{
				totalExp = petLevelElementMax.total_exp - petLevelElementNow.total_exp;
				player_now_exp_dispValue = (int)((float)petData.st_exp / (float)totalExp * 100);
				sliderExp.sliderValue = player_now_exp_dispValue / 100.0f;
			}
			else
			{
				// With no next-level row, the percent is 0 and the slider keeps its earlier value.
				player_now_exp_dispValue = 0;
			}

			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info) =>
			{
				/** ステータス情報 */
				if(info.HasValue)
				{
					string colorStr;
					if(info.Value.add_hp != 0)
					{
						// A bonus gets changeColor only when comparison data exists and its value
						// differs; if comparison data is missing, every bonus uses nomalColor.
						if(basePetStatus.HasValue && basePetStatus.Value.add_hp != info.Value.add_hp)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						// Each entry passes the color, the value and then nomalColor as format
						// arguments.
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Hp_01) + Module.gxn<string>(747714153u), colorStr, info.Value.add_hp, nomalColor);
					}

					if(info.Value.add_sp != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_sp != info.Value.add_sp)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Speed_01) + Module.gxn<string>(747714153u), colorStr, info.Value.add_sp, nomalColor);
					}

					if(info.Value.add_str != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_str != info.Value.add_str)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Attack_01) + Module.gxm<string>(3761364441u), colorStr, info.Value.add_str, nomalColor);
					}

					if(info.Value.add_vit != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_vit != info.Value.add_vit)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Guard_01) + Module.gxo<string>(2434439475u), colorStr, info.Value.add_vit, nomalColor);
					}

					if(info.Value.add_int != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_int != info.Value.add_int)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Wisdom_01) + Module.gxl<string>(883869194u), colorStr, info.Value.add_int, nomalColor);
					}

					if(info.Value.add_men != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_men != info.Value.add_men)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Mental_01) + Module.gxn<string>(747714153u), colorStr, info.Value.add_men, nomalColor);
					}

					if(info.Value.add_dex != 0)
					{
						if(basePetStatus.HasValue && basePetStatus.Value.add_dex != info.Value.add_dex)
						{
							colorStr = changeColor;
						}
						else
						{
							colorStr = nomalColor;
						}
						statusStr = statusStr + string.Format(StringTable.GetStringTable(StringTable.TableData.Pet_Study_Result_Magic_01) + Module.gxo<string>(2434439475u), colorStr, info.Value.add_dex, nomalColor);
					}
				}
			}, petData.pet_uid);

			/** 合成結果前のペットデータが存在した場合、合成結果時にレベルアップが発生した場合、色を切り替える */
			string petLevelColor;
			// The level gets changeColor only when the result level is higher than the comparison
			// level.
			if(petData.st_lv > argCompareData.st_lv)
			{
				petLevelColor = changeColor;
			}
			else
			{
				petLevelColor = nomalColor;
			}

			string changeBarColor;
			// Only the two truncated percents are compared. For example, 40% at level 3 and 40% at
			// level 4 keep the bar color normal while the level is colored.
			if(player_now_exp_dispValue != compare_exp_dispValue)
			{
				changeBarColor = changeColor;
			}
			else
			{
				changeBarColor = nomalColor;
			}

			// Arguments in order: name, level color, level, reset color, bar color, percent, reset
			// color, status string.
			string levelStr = string.Format(Module.gxm<string>(4128772718u), Element.pet_name, petLevelColor, petData.st_lv, nomalColor, changeBarColor, player_now_exp_dispValue, nomalColor, statusStr);
			panelStatusDesc.SetDescText(levelStr);
		}
	}
}
