/*
 * Binds a party member's data to a list bar by converting it into the friend-info form that the
 * embedded character bar displays. It also provides a bar command that opens that member's friend
 * profile. The command hides the owning panel while the profile is open. When the profile closes,
 * it shows the panel again or runs the panel's back-key handling, depending on the result.
 */
using UnityEngine;

public class PartyJoinCheckMemberBar : BarBase
{
    public class BarMetaData
    {
        public PartyMemberInfo party_member_info;

        public BarMetaData() { }
        public BarMetaData(PartyMemberInfo party_member_info) { this.party_member_info = party_member_info; }
    }

    [SerializeField]
    private CharacterBar m_character_bar;

    private BarMetaData m_meta_data;

    public override object MetaData
    {
        get { return m_meta_data; }
        set {
            // The value set here must be a BarMetaData, or the cast throws. The character bar is
            // refreshed at once, with level narrowed to short and job number to byte.
            m_meta_data = (BarMetaData)value;
            var info = m_meta_data.party_member_info;
            m_character_bar.SetFriendInfo(new FriendInfo {
                inCharaName = info.name
                ,inCharaNo = info.playerNo
                ,inJobNo = (byte)info.jobNo
                ,inLevel = (short)info.lv
                ,inLogined = info.logined
                ,login_channel = info.login_channel
            });
        }
    }

    public class FriendProfileDisplayCommand : IBarCommand
    {
        private UiPanelControl m_panel;

        public FriendProfileDisplayCommand(UiPanelControl panel)
        {
            m_panel = panel;
        }
        public UiPanelControl panel { get { return m_panel; } set { m_panel = value; } }

        public void Execute(BarBase bar)
        {
            // Expects MetaData on the bar to have been set to a BarMetaData beforehand.
            var meta = (BarMetaData)bar.MetaData;

            FriendProfileExec.Create(
                (FriendManager.Result result) =>
                {
                    // Back shows the hidden panel again, and Close runs the panel's back-key
                    // handling. Any other result leaves the panel hidden.
                    if (result == FriendManager.Result.Back)
                    {
                        m_panel.gameObject.SetActive(true);
                    }
                    if (result == FriendManager.Result.Close)
                    {
                        m_panel.OnBackKey();
                    }
                }
                , meta.party_member_info.playerNo);
            m_panel.gameObject.SetActive(false);
        }
    }
}
