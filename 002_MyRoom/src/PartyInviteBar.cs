/*
 * Shows one friend's name, level and job as a list row, and when the row is clicked it sends that
 * friend's data, by message, to the object and method name given in SetInfo. SetInfo must run
 * before any click, because OnClick uses the receiver that SetInfo stores.
 */
using UnityEngine;

public class PartyInviteBar : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;
    [SerializeField]
    private UILabel LevelLabel;
    [SerializeField]
    private UILabel JobLabel;

    private GameObject eventReceiver;
    private string     callWhenSelected;
    private FriendInfo friendInfo;

    private UIPanel m_panel;

    private Transform parent;

    private readonly int WINDOW_HALF_SIZE = 200;

    // Use this for initialization
    void Start()
    {
        parent   = this.transform.parent;
        m_panel = parent.GetComponent<UIPanel>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The owner calls this right after it creates the row. The job text is looked up from the job
    /// number through the global job data.
    /// </summary>
    public void SetInfo(GameObject in_eventReceiver, string callName, FriendInfo info)
    {
        eventReceiver    = in_eventReceiver;
        callWhenSelected = callName;
        friendInfo       = info;
        NameLabel.text    = friendInfo.inCharaName;
        LevelLabel.text   = friendInfo.inLevel.ToString();
        JobLabel.text     = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(friendInfo.inJobNo);
    }

    /// <summary>
    /// プレハブをクリックされたときのイベント
    /// </summary>
    void OnClick()
    {
        // With DontRequireReceiver, a receiver that has no method of this name simply gets no
        // call, and Unity logs no error.
        eventReceiver.SendMessage(callWhenSelected, friendInfo, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
