/*
 * Sets up a display-only item bar once in Awake, building its rank and item icons and hiding the
 * element icon; Update and Start do nothing.
 */
using UnityEngine;

public class EquipEvolutionDispBar : ItemBarBase
{
    protected override void Awake()
    {
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;
        itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }
    protected override void Update()
    {

    }

    protected override void Start()
    {

    }
}
