/*
 * A row in a result list that shows a rank, a name and a core kill count taken from BarMetaData,
 * optionally in a trimmed guild style. When selected, it swaps its background sprite and tint, but
 * only if its data allowed that. Clicks go first to the optional onClickEvent callback and then to
 * BarBase.
 */
using System;
using UnityEngine;

namespace AsfGuildBattle
{
    public class ResultBar : BarBase
    {
        [SerializeField]
        private UILabel _rankLabel = null;
        private UILabel rankLabel
        {
            get { return _rankLabel; }
        }

        [SerializeField]
        private UILabel _nameLabel = null;
        private UILabel nameLabel
        {
            get { return _nameLabel; }
        }

        [SerializeField]
        private UILabel _coreKillLabel = null;
        private UILabel coreKillLabel
        {
            get { return _coreKillLabel; }
        }

        [SerializeField]
        private UISprite _backGroundSprite = null;
        private UISprite backGroundSprite
        {
            get { return _backGroundSprite; }
        }

        [SerializeField]
        private UISprite _frame1Sprite = null;
        private UISprite frame1Sprite
        {
            get { return _frame1Sprite; }
        }

        [SerializeField]
        private UISprite _frame2Sprite = null;
        private UISprite frame2Sprite
        {
            get { return _frame2Sprite; }
        }

        //データ
        private BarMetaData m_metaData;

        //ボタン押下可能
        private bool enableChange
        {
            get;
            set;
        }

        //選択状態
        private bool isSelect
        {
            get;
            set;
        }
        
        //データ設定
        public override object MetaData
        {
            get
            {
                return m_metaData;
            }
            set
            {
                // The cast throws for anything other than a BarMetaData, and a null value fails on
                // the next line, so callers must pass a filled BarMetaData.
                m_metaData = (BarMetaData)value;
                // Ranks of zero or below leave the label empty, so the default -1 shows nothing.
                // Core kill treats zero as a real value: 0 is formatted, while -1 leaves the label
                // blank.
                rankLabel.text = (0 < m_metaData.rank)? m_metaData.rank.ToString(): string.Empty;
                nameLabel.text = m_metaData.name;
                coreKillLabel.text = (0 <= m_metaData.coreKill)? string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_POINT), m_metaData.coreKill): string.Empty;
                // Stored so ChangeColor, run from IsSelected, knows whether this bar may recolor.
                // Setting IsSelected before MetaData has no visual effect, because the flag starts
                // false.
                enableChange = m_metaData.enableChange;

                // A true flag switches the bar to guild style; a false flag leaves the bar's
                // current layout as it is.
                if(m_metaData.guildBarStyle)
                {
                    SetGuildBarStyle();
                }
            }
        }

        public override bool IsSelected
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                ChangeColor(isSelect);
            }
        }

        //クリックイベント設定
        public Action<BarBase> onClickEvent
        {
            get;
            set;
        }

        //クリック動作
        protected override void OnClick()
        {
            if(null != onClickEvent)
            {
                // The callback receives this bar, so the handler can read its MetaData.
                onClickEvent(this);
            }

            base.OnClick();
        }

        //色変更
        private void ChangeColor(bool isSelect)
        {
            // Bars whose data had enableChange false keep whatever background the prefab gave
            // them.
            if(false == enableChange) return;

            if(isSelect)
            {
                backGroundSprite.spriteName = I18nText.CMN_BACKGROUND_RANKING_BAR_GREEN;
                backGroundSprite.color = new Color32(255, 255, 255, 255);
            }
            else
            {
                backGroundSprite.spriteName = I18nText.CMN_BACKGROUND_GRAY;
                // Unselected bars use the gray sprite with a translucent tint, alpha 80 of 255.
                backGroundSprite.color = new Color32(84, 255, 0, 80);
            }
        }

        //ギルドバーの表示設定
        private void SetGuildBarStyle()
        {
            frame1Sprite.gameObject.SetActive(false);
            frame2Sprite.gameObject.SetActive(false);

            // With both frames hidden, the name label is moved to a fixed local position within
            // the bar.
            nameLabel.gameObject.transform.localPosition = new Vector3(-204.0f, 1.0f, -1.0f);
        }

        public class BarMetaData
        {
            public int rank;
            public int coreKill;
            public string name;
            public EventPacketDefine.AsfGuildBattleGuildInfo[] guildData;
            public bool enableChange;
            public bool guildBarStyle;

            /// <summary>
            /// Defaults of -1 make the rank and core kill labels render empty. Both flags start
            /// off, so a bar built from defaults neither recolors nor uses the guild style.
            /// </summary>
            public BarMetaData()
            {
                rank = -1;
                coreKill = -1;
                name = string.Empty;
                guildData = null;
                enableChange = false;
                guildBarStyle = false;

            }
        }
    }
}
