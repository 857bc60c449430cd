/*
 * Runs a challenge-dungeon portal that shows its destination level and remaining time as overhead
 * text, tints its name by difficulty, and picks its open or closed effect. Assigning ToFloorId
 * drives everything: it looks up the destination floor, then sets Level and VanishTime, and each
 * of those setters calls SetText again. SetText, the ToFloorId setter and SetPortalDisable all
 * read the current dungeon and floor from CDgnController.m_inst, so that must be set up before a
 * destination is given.
 */
using UnityEngine;

public class ChallengeDungeonorlaVikController : PortalController
{

	/// <summary>
	/// 색의 배열
	/// </summary>
	public static readonly Color[] DIFF_RANK_CODE = new Color[]
	{
        new Color (0.18f, 0.8f, 1f),
        new Color (1f, 1f, 0f),
        new Color (1f, 0.5f, 0.5f),
    };

    /// <summary>
    /// 시간을 체크할 것인지
    /// </summary>
    bool	m_IsCount = false;
	/// <summary>
	/// 시간을 체크할 것인지
	/// </summary>
	public bool IsCount
	{
		get
		{
			return (m_IsCount);
		}
	}
    /// <summary>
    /// 남은 시간(초)
    /// </summary>
    float	m_VanishTime = 0f;

    /// <summary>
    /// 레벨
    /// </summary>
    int m_Level = 5;
    /// <summary>
    /// 레벨
    /// </summary>
    public int Level
    {
        get
        {
            return (m_Level);
        }
        set
        {
            m_Level = value;
            SetText();
        }
    }

	/// <summary>
	/// 남은 시간(초)
	/// </summary>
					 
	public float VanishTime
	{
		get
		{
			return (m_VanishTime);
		}
		set
		{
            m_IsCount = true;

            // Negative values are clamped, so an assigned -3 is stored as 0 and the text reads as
            // zero time left.
            m_VanishTime = value;
			if (0f > m_VanishTime) m_VanishTime = 0f;
			SetText();
		}
	}

    /// <summary>
    /// 색상 변경
    /// </summary>
    public Color ColorCode
    {
        set
        {
            if (overheadPanel)
                overheadPanel.nameColor = value;
        }
    }

	/// <summary>
	/// 목적지
	/// </summary>
	public override int ToFloorId
	{
		get
		{
			return (base.toFloorId);
		}
		set
		{
			toFloorId = value;
			if (null == CDgnController.m_inst) return;

            // Floor 999 only shows the UI_0223 text and skips the level, time and color updates.
            if (999 == toFloorId)
			{
				SetText(StringTable.GetStringTable(StringTable.TableData.UI_0223));
				return;
			}

			var elem = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(CDgnController.m_inst.DungeonId, toFloorId);
			if (null == elem)
			{
				// 목적지층이 지정되지 않음.
				toFloorId = 0;
			}
			else
			{
	            Level = elem.level;
			}

            var floor_elem = CDgnController.m_inst.NowFloorElement;
            if (null == floor_elem) return;

            byte rank = 0;
            var destFloors = floor_elem.dest_floors;
            for (int i = 0; i < destFloors.Length; i++)
            {
                var destFloor = destFloors[i];
                if (0 != destFloor.floor_id && destFloor.floor_id == toFloorId)
                {
                    // For example, limit_time 300 and enable_sec 120 give 180 seconds left, and
                    // assigning it turns on the countdown text.
                    VanishTime = floor_elem.limit_time - destFloor.enable_sec;
                }

                if (0 < destFloor.floor_id)
                {
                    var nextLevelFloorInfo = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(CDgnController.m_inst.DungeonId, destFloor.floor_id);
                    // Counts each destination on the current floor whose level is lower than this
                    // portal's destination level. If the destination floor was not found, rank
                    // stays 0.
                    if (null != elem && null != nextLevelFloorInfo && elem.level > nextLevelFloorInfo.level)
                    {
                        // 목표 층에 도달하면 난이도가 오른다.
                        rank++;
                    }
                }
            }

            ColorCode = DIFF_RANK_CODE[rank];
		}
	}

    /// <summary>
    /// 텍스트 지정
    /// </summary>
    public void SetText()
    {
        // Fixed-camera maps are only checked when both the dungeon controller and its current
        // floor exist.
        if (null != CDgnController.m_inst && null != CDgnController.m_inst.NowFloorElement)
        {
            var fixedCameraData = GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData;
            // Fixed-camera maps hide all text. This step is skipped when there is no current
            // floor element.
            if (fixedCameraData.IsFixedCameraMap(CDgnController.m_inst.NowFloorElement.field_no))
            {
                SetText(string.Empty);
                return;
            }
        }

        // With level 5 and counting on, the text is the UI_0172 label plus 5, a line break, then
        // the UI_0177 label plus the formatted time.
        if (m_IsCount)
        {
            if (0 < m_Level)
            {
                // The cast drops fractional seconds, so 59.9 is shown as 59.
                SetText(StringTable.GetStringTable(StringTable.TableData.UI_0172) + m_Level + "\n" + StringTable.GetStringTable(StringTable.TableData.UI_0177) + DungeonControllerSuperClass.GetCountTimeMinutesText2((int)m_VanishTime));
            }
            else
            {
                SetText(StringTable.GetStringTable(StringTable.TableData.UI_0177) + DungeonControllerSuperClass.GetCountTimeMinutesText2((int)m_VanishTime));
            }
        }
        else
        {
            if (0 < m_Level)
            {
                SetText(StringTable.GetStringTable(StringTable.TableData.UI_0172) + m_Level);
            }
            else
            {
                SetText(string.Empty);
            }
        }
    }

    /// <summary>
    /// 시작
    /// </summary>
    private void Awake()
	{
		// Before any destination is set, the defaults of level 5 with no countdown show only the
		// level line.
		SetText();
	}
	/// <summary>
	/// 업데이트
	/// </summary>
	override protected void Update()
	{
		if (0 >= toFloorId) return;		// 이동불가라면 갱신하지 않는다.
		base.Update();
	}

    /// <summary>
    /// 포탈 해제. 활성화된 포탈 및 이펙트를 변경한다.
    /// </summary>
    /// <param name="disable"></param>
    public override void SetPortalDisable(bool disable)
    {
        // An effect set up for the dungeon is used first. The PortalManager names are the fallback
        // when the controller, the element, the effect name or its effect entry is missing.
        string effectPath = string.Empty;

        if (null != CDgnController.m_inst)
        {
            var challengeDungeonElement = CDgnController.m_inst.challenge_dungeon_element;
            if (null != challengeDungeonElement)
            {
                string effectName = disable ? challengeDungeonElement.portal_effect_not_release : challengeDungeonElement.portal_effect_release;
                if (!string.IsNullOrEmpty(effectName))
                {
                    var questEffect = GlobalResources.GLOBAL_RESOURCES.effectData.find(effectName);
                    if (null != questEffect)
                    {
                        effectPath = SceneManager.inst.GetSystemEffectQualityPath(questEffect);
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(effectPath))
        {
            SetPortalEffectToPath(effectPath);
            return;
        }

        string neweffName = disable ? PortalManager.NOT_RELESE_PORTAL_EFF_NAME : PortalManager.RELESE_PORTAL_EFF_NAME;
        SetPortalEffect(neweffName);
    }
}
