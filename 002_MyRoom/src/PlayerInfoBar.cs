/*
 * Shows one player's name, level and job as a clickable row. One overload takes raw values, and
 * two overloads fill the row from a character profile or a PvP team member record and keep that
 * record. A click sends this component to a receiver object by a method name, so the receiver can
 * read Profile or MemberData back.
 */
using UnityEngine;

public class PlayerInfoBar : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;

    [SerializeField]
    private UILabel LevelLabel;

    [SerializeField]
    private UILabel JobLabel;

    [SerializeField]
    private UILabel LevelTextLabel;

    private GameObject eventReceiver;

    private string callWhenSelected;

    private int player_no;

    /// <summary>
    /// Set only by the profile overload of SetInfo and never cleared, so a reused row can still
    /// hold a record from an earlier call.
    /// </summary>
    private GetCharacterProfileRespons.CharacterProfileInfo? profile;

    private OfficialPvPteamMemberData? memberData;

    /// <summary>
    /// Opaque pure green, applied to every label by SetMyInfoColor.
    /// </summary>
    private readonly Color32 MY_INFO_COLOR = new Color32(0, byte.MaxValue, 0, byte.MaxValue);

    public GetCharacterProfileRespons.CharacterProfileInfo? Profile => profile;

    public OfficialPvPteamMemberData? MemberData => memberData;

    public void SetMyInfoColor()
    {
        NameLabel.color = MY_INFO_COLOR;
        LevelLabel.color = MY_INFO_COLOR;
        JobLabel.color = MY_INFO_COLOR;
        LevelTextLabel.color = MY_INFO_COLOR;
    }

    /// <summary>
    /// LevelTextLabel only has its colour changed by SetMyInfoColor; its text is never set here.
    /// </summary>
    public void SetInfo(GameObject in_eventReceiver, string callName, string name, int lv, string job_name, int in_player_no, float in_windowHalfSize)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        player_no = in_player_no;
        NameLabel.text = name;
        LevelLabel.text = lv.ToString();
        JobLabel.text = job_name;
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, GetCharacterProfileRespons.CharacterProfileInfo prof, float in_windowHalfSize)
    {
        // The job's short name is looked up from prof.job_no before the base overload is called.
        string shortName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(prof.job_no);
        profile = prof;
        SetInfo(in_eventReceiver, callName, prof.character_name, prof.level, shortName, prof.character_no, in_windowHalfSize);
    }

    public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvPteamMemberData data, float in_windowHalfSize)
    {
        // For team members the job lookup uses featureNo instead of a job number.
        string shortName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(data.featureNo);
        memberData = data;
        SetInfo(in_eventReceiver, callName, data.charName, data.level, shortName, data.char_no, in_windowHalfSize);
    }

    private void OnClick()
    {
        if (eventReceiver != null)
        {
            // An empty method name suppresses the message; DontRequireReceiver means no error is
            // raised if no component on the receiver has that method.
            if (callWhenSelected != string.Empty)
            {
                eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
