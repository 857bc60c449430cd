/*
 * Displays one monster's entry in the mob book list and builds its text for the detail pane.
 * Setting MetaData on a MobBar fills its two labels from the global monster, race and element
 * tables. Monsters that are not yet opened show the error-id text and an empty attribute line. The
 * nested BarMetaData carries the monster id and opened flag between the list and the window, and
 * it resolves the monster name and drop list shown there.
 */
using UnityEngine;

namespace MobBook
{
    public class MobBar : HighlightBarBase
    {
        [SerializeField]
            private UILabel m_name_label;
        [SerializeField]
            private UILabel m_attribute_label;
        private BarMetaData m_meta_data;

        /// <summary>
        /// Starts with the error-id text so the bar reads as unregistered until metadata arrives.
        /// </summary>
        private void Awake ()
        {
            m_name_label.text = StringTable.GetStringTable(StringTable.TableData.ERROR_ID);
        }

        public override object MetaData
        {
            get
            {
                return m_meta_data; 
            }

            // The value must be a BarMetaData, or the cast throws.
            set
            {
                m_meta_data = (BarMetaData)value;

                if (!m_meta_data.is_opened)
                {
                    m_name_label.text = StringTable.GetStringTable(StringTable.TableData.ERROR_ID);
                    m_attribute_label.text = string.Empty;
                    return;
                }

                // If the monster id is not in the table, the labels keep whatever this bar showed
                // before, so a reused bar can show a stale entry.
                var monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_meta_data.monster_id);
                if (null == monster)
                {
                    return;
                }
                var element_type = (ElementType)monster.def_element_no;
                var race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find(monster.race);
                m_name_label.text = monster.monster_jname;
                // If the race is not found, the attribute label keeps its earlier text.
                if (null != race)
                {
                    m_attribute_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MOB_MOB_ATTRIBUTE_FORMAT), CommonUtil.GetElementTypeName(element_type, true), race.name);
                }
            }
        }

        public class BarMetaData
        {
            public int monster_id;
            public bool is_opened;

            public BarMetaData()
            {
            }

            public BarMetaData(int monster_id, bool is_opened)
            {
                this.monster_id = monster_id;
                this.is_opened = is_opened;
            }

            /// <summary>
            /// Returns the Japanese monster name only when the monster exists and is opened;
            /// otherwise it returns the error-id text.
            /// </summary>
            public string GetMonsterName()
            {
                var monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(monster_id);
                var result = StringTable.GetStringTable(StringTable.TableData.ERROR_ID);
                if (null != monster
                    && is_opened)
                {
                    result = monster.monster_jname;
                }
                return result;
            }

            /// <summary>
            /// Builds one line per drop item the item table knows: the name, then a weapon or
            /// armour suffix, or else a level suffix. Unknown item ids are skipped, and a monster
            /// with no drop entry yields an empty string.
            /// </summary>
            public string GetDropItemNames()
            {
                var drop_element = GlobalResources.GLOBAL_RESOURCES.monsterDropData.Find(monster_id);
                if(null == drop_element)
                {
                    return string.Empty;
                }

                var item_ids = drop_element.itemList;
                var builder = new System.Text.StringBuilder();
                foreach (var item_id in item_ids)
                {
                    var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id);
                    if(null == item)
                    {
                        continue;
                    }
                    // The shown level is one less than the stored one. For example, itemLv 3
                    // appends the level text and 2, while itemLv 0 gives -1 and adds no suffix.
                    var item_lv = item.itemLv - 1;
                    builder.Append(item.jpName);
                    if (item.isWeapon)
                    {
                        builder.Append(StringTable.GetStringTable(StringTable.TableData.MOB_TEXT_ITEM_WEAPON));
                    }
                    else if (item.isArmor)
                    {
                        builder.Append(StringTable.GetStringTable(StringTable.TableData.MOB_TEXT_ITEM_ARMOUR));
                    }
                    else
                    {
                        if(item_lv >= 0)
                        {
                            builder.Append(StringTable.GetStringTable(StringTable.TableData.MOB_TEXT_ITEM_LV));
                            builder.Append((item_lv));
                        }
                    }
                    builder.AppendLine();
                }

                return builder.ToString();
            }
        }
    }
}
