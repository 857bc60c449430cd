/*
 * Fills one room member's bar with the member's name, level and job short name, and clears the
 * labels for an empty slot. Clicks are passed to onClick together with the current member.
 */
using UnityEngine;

public class DefenseJoinMemberBar : MonoBehaviour
{
    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UILabel _jobNameLabel;

    private PvpRoomPalyerInfo _element;

    /// <summary>
    /// Created when the field is initialised, so onClick is never null.
    /// </summary>
    private DefenseJoinWindow.MemberBarClickEvent _onClick = new DefenseJoinWindow.MemberBarClickEvent();

    private UILabel nameLabel => _nameLabel;
    private UILabel levelLabel => _levelLabel;
    private UILabel jobNameLabel => _jobNameLabel;

    public PvpRoomPalyerInfo element
    {
        get => _element;
        set {
            _element = value;

            // A character_no of 0 or less counts as an empty slot. For example, 0 leaves all three
            // labels blank.
            if(_element.character_no > 0)
            {
                nameLabel.text = _element.name;
                levelLabel.text = Module.gxm<string>(2504565920u) + _element.base_lv;
                var jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(_element.feature_no);
                // If FindByJobID returns null, the job label shows an empty string.
                jobNameLabel.text = jobElement?.shortname ?? string.Empty;
                return;
            }

            nameLabel.text = string.Empty;
            levelLabel.text = string.Empty;
            jobNameLabel.text = string.Empty;
        }
    }

    public DefenseJoinWindow.MemberBarClickEvent onClick => _onClick;

    private void OnClick()
    {
        onClick.Invoke(element);
    }
}
