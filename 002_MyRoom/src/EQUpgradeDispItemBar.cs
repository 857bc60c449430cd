/*
 * Displays one row of the equipment upgrade list: the item's current level with an EXP gauge, plus
 * a preview of the level reached after an upgrade. SetWeaponUniInfo or SetClothUniInfo fills the
 * name, parameter and element icon, and caches the owned EXP that Exp exposes. SetExp caches the
 * level that CurrentLv exposes. SetUpgradeExp walks the global level table, consuming the combined
 * EXP one level step at a time, and writes the previewed level and percent to the upgrade label.
 */
using UnityEngine;

public class EQUpgradeDispItemBar : DispItemBarBase {

    /// <summary>
    /// 装備のレベルを表示するラベル.
    /// </summary>
    [SerializeField]
    private UILabel levelLabel;

    /// <summary>
    /// 装備の次のレベルを表示するラベル.
    /// </summary>
    [SerializeField]
    private UILabel upgradeLevelLavel;

    /// <summary>
    /// EXP進捗ゲージ.
    /// </summary>
	[SerializeField]
	private UISprite expGageSprite;

	/// <summary>
	/// Both stay at -1 until SetExp sets currentLv and SetWeaponUniInfo or SetClothUniInfo sets
	/// exp.
	/// </summary>
	private int currentLv = -1;
	private int exp = -1;

	/// <summary>
	/// 装備のレベルを表示するラベルのオブジェクトを取得する.
	/// </summary>
	public GameObject LevelLabelObj {
		get {
			return levelLabel.gameObject;
		}
	}

	/// <summary>
	/// 装備の次のレベルを表示するラベルを取得する.
	/// </summary>
	public GameObject UpgradeLevelLabelObj {
		get {
			return upgradeLevelLavel.gameObject;
		}
	}

	/// <summary>
	/// 現在の装備レベルを取得する.
	/// </summary>
	public int CurrentLv {
		get {
			return currentLv;
		}
	}

    /// <summary>
    /// EXP値を取得する.
    /// </summary>
    public int Exp {
        get {
            return exp;
        }
    }

	void Start () {
		ParamLabel.enabled = false;
		ItemCountLabel.enabled = false;
	}

	/// <summary>
	/// 経験値の更新して表示する.
	/// </summary>
	/// <param name="upgradeCnt">強化回数.</param>
	/// <param name="ratio">経験値ゲージ割合.</param>
	public void SetExp(int upgradeCnt, int ratio) {
		currentLv = upgradeCnt;

		// The ratio is a 0 to 100 percent; for example, 3 and 45 give "Lv3 45%" and a gauge fill
		// of 0.45.
		levelLabel.text = "Lv" + upgradeCnt + " " + ratio + "%";
		expGageSprite.fillAmount = (float)ratio / 100f;
	}

	/// <summary>
	/// 武器強化リストに登録している武器情報をセットする.
	/// </summary>
	/// <param name="upgradeCnt">強化回数.</param>
	/// <param name="exp">総獲得経験値.</param>
	/// <param name="upgradeExp">強化実行で得られる経験値.</param>
	/// <param name="itemNo">アイテムNo.</param>
	/// <param name="arousal_count">覚醒回数.</param>
	/// <returns>強化後の強化レベル.</returns>
	public int SetUpgradeExp(int upgradeCnt, int exp, int upgradeExp, int itemNo, byte arousal_count = 0) {

		// A gain of zero or less hides the preview label and reports -1.
		if (upgradeExp <= 0) {
			upgradeLevelLavel.enabled = false;
			return -1;
		}

		upgradeLevelLavel.enabled = true;

		var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

		// The item cannot level past upgMaxLv, so only astra items report progress, as a stock
		// percent of the total EXP, and return the max level; other items show 0% and return -1.
		if (itemData != null && itemData.upgMaxLv <= upgradeCnt) {

			if (itemData.isAstra) {
				var stockPercent = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(itemData.itemLv, exp + upgradeExp);
				upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_AFTER_LEVEL2), upgradeCnt, stockPercent);
				return itemData.upgMaxLv;
			}

			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_AFTER_LEVEL2), upgradeCnt, 0);
			return -1;
		}

		var remainder = exp + upgradeExp;
		var modCnt = upgradeCnt + 1;

		var itemLevelCurrent = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt);
		var itemLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(modCnt);

		if (itemLevel != null) {

			// Each awakening multiplies every level step's cost by 1.2; for example, a count of 2
			// gives 1.44.
			var arousePow = Mathf.Pow(1.2f, arousal_count);
			if (arousal_count <= 0) {
				arousePow = 1;
			}

			// Each pass subtracts the cost of the step from modCnt-1 to modCnt. Example with no
			// awakening: remainder 250, a first step costing 100 and a second costing 200. The
			// first pass leaves 150; the second gives -50, so it shows level upgradeCnt+1 at
			// floor(150/200*100) = 75%.
			while (true) {

				var baseExp = (int)((itemLevel.exp - itemLevelCurrent.exp) * arousePow);
				var remainderNext = remainder - baseExp;

				if (remainderNext <= 0) {
					var ratioPercent = Mathf.FloorToInt((float)remainder / (float)baseExp * 100f);
					// 100% means the remainder covers the step exactly, so that level counts as
					// reached and the percent restarts at 0.
					if (ratioPercent == 100) {
						modCnt++;
						ratioPercent = 0;
					}

					upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_AFTER_LEVEL2), modCnt - 1, ratioPercent);
					return modCnt - 1;
				}

				remainder = remainderNext;
				modCnt++;

				itemLevelCurrent = itemLevel;
				itemLevel = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(modCnt);

				// The loop stops when the table has no next level or the item's max level is
				// passed; remainder then holds the EXP left after the last completed step.
				if (itemLevel == null || (itemData != null && itemData.upgMaxLv < modCnt)) {
					break;
				}
			}
		}

		// The last fully reached level; if the table had no next level at the start, this equals
		// upgradeCnt.
		var afterLv = modCnt - 1;

		// A missing item reaching this point is treated as not flagged isAstra.
		if (itemData != null && itemData.isAstra) {
			// Astra items show the leftover EXP as a stock percent instead of level progress.
			var stockPercent = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(itemData.itemLv, remainder);
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_AFTER_LEVEL2), afterLv, stockPercent);
			return afterLv;
		}

		upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_AFTER_LEVEL2), afterLv, 0);
		return afterLv;
	}

    /// <summary>
    /// 武器強化リストに登録している武器情報をセットする.
    /// </summary>
    /// <param name="item">所持アイテム情報.</param>
    /// <param name="wepPacket">武器所持情報.</param>
    public override void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
    {
        // The callback writes the resolved name, parameter, element icon and slot icons; an empty
        // icon path hides the element icon.
        CommonUtil.GetWeaponUniqueInfo(item, wepPacket, (_) =>
        {
            m_NameLabel.text = _.name;
            ParamLabel.text = _.param;

            if (_.ElementIconPath != string.Empty)
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = _.ElementIconPath;
            }
            else
                ElementIcon.enabled = false;

            CommonParts.SetSlotIcon(_);
        }, false);
        // Cached for the Exp property, which callers can pass on as the starting EXP.
        exp = wepPacket.Exp;
    }

    public void SetIcon(string path) {
        // Forwards to the base class's icon setter.
        SetItemIconPath(path);
    }

    /// <summary>
    /// 防具強化リストに登録している防具情報をセットする.
    /// </summary>
    /// <param name="item">所持アイテム情報.</param>
    /// <param name="clothPacket">防具所持情報.</param>
    public override void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
    {
        // Same filling as the weapon version, using the clothing packet and its EXP.
        CommonUtil.GetClothUniqueInfo(item, clothPacket, (_) =>
        {
            m_NameLabel.text = _.name;
            ParamLabel.text = _.param;

            if (_.ElementIconPath != string.Empty)
            {
                ElementIcon.enabled = true;
                ElementIcon.spriteName = _.ElementIconPath;
            }
            else
                ElementIcon.enabled = false;

            CommonParts.SetSlotIcon(_);

        }, false);
        exp = clothPacket.Exp;
    }
}
