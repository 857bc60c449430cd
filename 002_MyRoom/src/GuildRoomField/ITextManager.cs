/*
 * Base class whose virtual text properties and methods each return an empty string; derived
 * classes override them to supply the texts for their screens. The two methods that take a seed_id
 * ignore it here.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class ITextManager
    {
        public virtual string mightiness_info
        {
            get
            {
                return "";
            }
        }

        public virtual string mightiness_name
        {
            get
            {
                return "";
            }
        }

        public virtual string item_select_text
        {
            get
            {
                return "";
            }
        }

        public virtual string item_buy_title
        {
            get
            {
                return "";
            }
        }

        public virtual string item_detail
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// seed_id is not used in the base; derived classes can return text that depends on the
        /// seed.
        /// </summary>
        public virtual string GetItemCheckMessage(int seed_id)
        {
            return "";
        }

        /// <summary>
        /// Like GetItemCheckMessage, this returns an empty string for every seed id.
        /// </summary>
        public virtual string GetItemSetSuceesMessage(int seed_id)
        {
            return "";
        }

        public virtual string item_set_filure_message
        {
            get
            {
                return "";
            }
        }

        public virtual string not_item_message
        {
            get
            {
                return "";
            }
        }
        public virtual string shortening_title
        {
            get
            {
                return "";
            }
        }
    }
}
