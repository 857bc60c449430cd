/*
 * Shows one furniture item that is being crafted, counting down to its finish time. Setting
 * MetaData stores a BarMetaData, looks up its recipe and puts the product name on the name label.
 * Each frame Update redraws the remaining time from finish_time. Once that time is reached it
 * switches the bar to a finished look and disables itself, so Update stops running.
 */
using UnityEngine;
using GuildRoom;
using System;

namespace MyRoom
{
    public class FurnitureCreatingBar : BarBase
    {
        public class BarMetaData
        {
            public int frame_index;
            public int recipe_id;
            public DateTime finish_time;

            /// <summary>
            /// True once finish_time is at or before the current local time.
            /// </summary>
            public bool is_finished { get { return (finish_time - DateTime.Now).TotalSeconds <= 0; } }

            public BarMetaData()
            {
            }

            public BarMetaData(int frame_index, int recipe_id, DateTime finish_time)
            {
                this.frame_index = frame_index;
                this.recipe_id = recipe_id;
                this.finish_time = finish_time;
            }
        };

        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private UILabel m_state_label;

        [SerializeField]
        private UISprite m_hourglassSprite;
        /// <summary>
        /// 枠に設定されたメタデータを取得します。
        /// </summary>
        public override System.Object MetaData
        {
            get
            {
                return m_meta_data;
            }

            set
            {
                // The assigned value must be a BarMetaData, or the cast throws.
                m_meta_data = (BarMetaData)value;
                var recipe = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData.Find(m_meta_data.recipe_id);
                // When the recipe id is not found, the name label keeps whatever text it had.
                if (recipe != null)
                {
                    m_name_label.text = recipe.create_item_name;
                }
            }
        }

        private BarMetaData m_meta_data = null;

        private void Update()
        {
            if (m_meta_data == null)
            {
                return;
            }

            // Adding one minute makes the shown minutes round up. For example, 30 seconds left
            // gives a span of 90 seconds, which shows 0 hours and 1 minute. The else branch is
            // reached only when finish_time is now or already past.
            var finish_span = m_meta_data.finish_time - DateTime.Now + new TimeSpan(0, 1, 0);
            if (finish_span.TotalSeconds > 60)
            {
                m_state_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5116), (int)finish_span.TotalHours, finish_span.Minutes);
            }
            else
            {
                m_state_label.color = Color.red;
                m_state_label.text = StringTable.GetStringTable((StringTable.TableData)5130);
                m_hourglassSprite.enabled = false;
                UIExtension.SetLocalPosX(m_name_label.gameObject.transform, 0f);
                UIExtension.SetLocalPosX(m_state_label.gameObject.transform, 0f);
                // Disabling this component stops Update, so the finished styling is applied only
                // once.
                base.enabled = false;
            }
        }
    }
}
