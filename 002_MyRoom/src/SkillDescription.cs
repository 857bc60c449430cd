/*
 * Builds display text for one skill element given at construction by joining localized StringTable
 * fragments with the element's fields and with lookups into the GlobalResources tables for skills,
 * weapon categories and buff effects. Each Get method builds a new string. Most of them return an
 * empty string when the element is null. GetLeanConditionText calls GetPreconditionSkillName, and
 * GetDescriptionText calls GetUsedWeaponName, to build parts of their text. GetLevelUpText asks
 * SkillWindowManager for next-level skills. The caller sets the two charge properties, and only
 * GetDescriptionText reads them.
 */
using UnityEngine;

public class SkillDescription
{
    public SkillDescription( SkillItemElement skill_item_element )
    {
        m_skill_item_element = skill_item_element;
    }

    /// <summary>
    /// Source of every value shown; it may be null, which the null-checked methods turn into empty
    /// text.
    /// </summary>
    private SkillItemElement m_skill_item_element;
    
    /// <summary>
    /// Minutes inserted into the time-charge format strings; read only for manual passive skills.
    /// </summary>
    private int m_charged_time_minutes;
    public int charged_time_minutes
    {
        get{ return m_charged_time_minutes;}
        set{ m_charged_time_minutes = value;}
    }
    
    /// <summary>
    /// Three states: true picks the charged text, false picks the uncharged text, and null adds no
    /// charge text at all.
    /// </summary>
    private bool? m_charged_enabled;
    public bool? charged_enabled
    {
        get{ return m_charged_enabled;}
        set{ m_charged_enabled = value;}
    }

    /// <summary>
    /// Builds a cost line, then a level line only when limitLv is above zero, then the prerequisite
    /// heading and names when the first prerequisite slot is nonzero. A zero first slot means no
    /// prerequisites, matching the stop at zero in GetPreconditionSkillName.
    /// </summary>
    public string GetLeanConditionText()
    {
        if( m_skill_item_element == null )
        {
            return string.Empty;
        }

        string returnStr = string.Empty;
        
        returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_COST );
        returnStr = returnStr + m_skill_item_element.costPoint;
        returnStr = returnStr + "¥n";
        if( m_skill_item_element.limitLv > 0 )
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_PRECONDITION );
            returnStr = returnStr + m_skill_item_element.limitLv;
            returnStr = returnStr + "¥n";
        }
        
        if( m_skill_item_element.precondition_skill_item_no[ 0 ] != 0 )
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_PRECONDITION_SKILL );
            returnStr = returnStr + GetPreconditionSkillName();
        }
        
        return returnStr;
    }
    
    /// <summary>
    /// Shows the lowest cost among the next-level skills found for this skill number. When none are
    /// found, a unique skill gets empty text and any other skill gets the ST_WEAPON_SKILL_NEXT
    /// line.
    /// </summary>
    public string GetLevelUpText()
    {
        System.Collections.Generic.List< SkillItemElement > skills = SkillWindowManager.m_inst.FindNextLevelSkill( m_skill_item_element.skill_item_no );
        if( skills == null || skills.Count <= 0 )
        {
            if( m_skill_item_element.unique_flg )
            {
                return string.Empty;
            }
            return StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_NEXT ) + "¥n";
        }
        // The list is non-empty here, and starting at int.MaxValue lets any real cost replace it;
        // for example, costs 5, 3 and 8 leave minCost at 3.
        int minCost = int.MaxValue;
        for( int i = 0; i < skills.Count; i ++ )
        {
            if( minCost > skills[ i ].costPoint ) minCost = skills[ i ].costPoint;
        }
        return StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_COST ) + minCost + "¥n";
    }
    
    /// <summary>
    /// Holds only the level-requirement part of GetLeanConditionText, without the cost or the
    /// prerequisite skills.
    /// </summary>
    public string GetLevelUpCondition()
    {
        if( m_skill_item_element == null )
        {
            return string.Empty;
        }
        
        string returnStr = string.Empty;
        
        if( m_skill_item_element.limitLv > 0 )
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_PRECONDITION );
            returnStr = returnStr + m_skill_item_element.limitLv;
            returnStr = returnStr + "¥n";
        }
        
        return returnStr;
    }    
    
    public string GetDescriptionText()
    {
        if( m_skill_item_element == null )
        {
            return string.Empty;
        }

        // Order of parts: charge text or used-weapon line, depth text, active or passive label,
        // description plus ¥n, then buff effects.
        string returnStr = string.Empty;
        
        // Manual passive skills show their charge state instead of their weapons. If
        // charged_enabled is null, nothing is added in this branch.
        if( m_skill_item_element.IsManualPassive )
        {
            if( m_charged_enabled == true )
            {
                returnStr = returnStr + string.Format( StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_TIMECHARGE_CHARGED ), m_charged_time_minutes ) + "¥n";
            }
            else if( m_charged_enabled == false )
            {
                returnStr = returnStr + string.Format( StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_TIMECHARGE_UNCHARGED ), m_charged_time_minutes );
            }
        }
        else
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_USED ) + GetUsedWeaponName();
        }

        // Depth text and the label are added for every skill; if IsActiveSkill is false, the
        // passive label is used.
        returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_DEPTH );
        
        if( m_skill_item_element.IsActiveSkill )
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_ACTIVESKILL );
        }
        else
        {
            returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_PASSIVESKILL );
        }

        returnStr = returnStr + m_skill_item_element.japanese_description + "¥n";
        // The buff block is added only when an entry exists for skillboost_buff_id and holds at
        // least one effect. Each effect string is followed by ¥n.
        BuffExElementList buffEx = GlobalResources.GLOBAL_RESOURCES.buffExData.find( m_skill_item_element.skillboost_buff_id );
        if( buffEx != null )
        {
            if( buffEx.list.Count >= 1 )
            {            
                returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_BUFF_PRIFIX );
                for( int i = 0 ; i < buffEx.list.Count ; i ++ )
                {
                    returnStr = returnStr + buffEx.list[ i ].GetStringEffect();
                    if( i < buffEx.list.Count )
                    {
                        returnStr = returnStr + "¥n";
                    }                    
                }
            }
        }
        
        return returnStr;
    }
    
    /// <summary>
    /// Walks the prerequisite numbers in order and stops at the first zero. Each number found in
    /// skillItemData becomes the name, then Lv and the level in brackets, for example [nameLv2] for
    /// a level 2 skill. Numbers not found add nothing.
    /// </summary>
    public string GetPreconditionSkillName()
    {
        if( m_skill_item_element == null )
        {
            return string.Empty;
        }
        
        string returnStr = string.Empty;
        
        for( int i = 0 ; i < m_skill_item_element.precondition_skill_item_no.Length ; i ++ )
        {
            if( m_skill_item_element.precondition_skill_item_no[ i ] == 0 ) break;
            SkillItemElement skill = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( m_skill_item_element.precondition_skill_item_no[ i ] );
            if( skill != null )
            {
                returnStr = returnStr + "[";
                returnStr = returnStr + skill.japanese_name;
                returnStr = returnStr + "Lv";
                returnStr = returnStr + skill.skill_level;
                returnStr = returnStr + "]";
            }
        }
        
        return returnStr;
    }      
    
    /// <summary>
    /// Lists category names for each nonzero flag in usedWeapons and then in usedDualType, each
    /// followed by the ST_WEAPON_SKILL_WEAPON separator, and ends with ¥n.
    /// </summary>
    public string GetUsedWeaponName()
    {
        if( m_skill_item_element == null )
        {
            return string.Empty;
        }

        string returnStr = string.Empty;
        
        for( int i = 0 ; i < m_skill_item_element.usedWeapons.Length ; i ++ )
        {
            // Unlike the prerequisite loop, a zero flag is skipped instead of ending the loop, so
            // flags can be set at any position.
            if( m_skill_item_element.usedWeapons[ i ] == 0 ) continue;
            // Category numbers here start at 1: flag index 0 looks up category 1, and index 2
            // looks up category 3.
            WeaponCategoryElement category = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find( i + 1 );
            if( category != null )
            {
                returnStr = returnStr + category.weaponCategoryName;
                returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_WEAPON );
            }
        }
        
        for( int i = 0 ; i < m_skill_item_element.usedDualType.Length ; i ++ )
        {
            if( m_skill_item_element.usedDualType[ i ] == 0 ) continue;
            // Dual types use the two-argument find, passing the zero-based index itself as both
            // arguments.
            WeaponCategoryElement category = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.find( i, i );
            if( category != null )
            {
                returnStr = returnStr + category.weaponCategoryName;
                returnStr = returnStr + StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_WEAPON );
            }
        }
        
        // Drops the separator after the last name. The comparison uses only the final character,
        // so it matches only when the separator text is one character long. With no names, the
        // result is just ¥n.
        if( returnStr.Length >= 1 )
        {
            if( returnStr[ returnStr.Length - 1 ].ToString() == StringTable.GetStringTable( StringTable.TableData.ST_WEAPON_SKILL_WEAPON ) )
            {
                returnStr = returnStr.Remove( returnStr.Length - 1 );
            }
        }
        
        returnStr = returnStr + "¥n";
        
        return returnStr;
    }
}
