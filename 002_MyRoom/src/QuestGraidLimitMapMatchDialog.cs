/*
 * Keeps a waiting dialog open while it asks the server for a world boss map instance, with
 * animated trailing dots on the second message line. Update advances two timers each frame. Once
 * more than two seconds have passed, it starts the MakeInstanceWorldBossMap coroutine, and
 * m_isRequest keeps requests from overlapping. About once a second, it redraws the second message
 * with zero to three dots. Callers read the outcome through MatchSuccess.
 */
using System.Collections;
using UnityEngine;

public class QuestGraidLimitMapMatchDialog : OkWindowExec
{
    [SerializeField]
    private UILabel m_Message2Label;
    [SerializeField]
    private UILabel m_ButtonLabel;
    private QuestElement m_questElement;
    private float m_timer;
    private bool m_isRequest;
    private bool m_success;
    private float m_dot_timer;
    private int m_dot_count;
    private string m_message2 = string.Empty;
    private const float WAIT_TIME = 2f;
    private const float DOT_WAIT_TIME = 1f;
    private const int DOT_COUNT_MAX = 3;

    public bool MatchSuccess => m_success;

    public static QuestGraidLimitMapMatchDialog Create(System.Action<bool> result, QuestElement _questElement, string title, string message, string message2, string buttonLabel)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Dialog/GraidLimitMapMatchDialog");
        var component = obj.GetComponent<QuestGraidLimitMapMatchDialog>();
        component.SetLabel(title, message, message2, buttonLabel);
        component.result = result;
        component.m_questElement = _questElement;
        // Starting the dot timer at its limit makes the first Update with elapsed time redraw the
        // message at once, with no dots.
        component.m_dot_timer = DOT_WAIT_TIME;

        return component;
    }

    public void SetLabel(string title, string message, string message2, string buttonLabel)
    {
        base.SetLabel(title, message);
        this.m_message2 = message2;
        this.m_Message2Label.text = message2;
        this.m_ButtonLabel.text = buttonLabel;
    }

    private void Update()
    {
        this.m_timer += Time.deltaTime;
        this.m_dot_timer += Time.deltaTime;

        if (this.m_timer > WAIT_TIME)
        {
            if (!m_isRequest)
            {
                this.m_isRequest = true;
                this.StartCoroutine(MakeInstanceWorldBossMap());
            }
        }

        if (this.m_dot_timer > DOT_WAIT_TIME)
        {
            this.m_Message2Label.text = this.m_message2;

            for (int i = 0; i < this.m_dot_count; i++)
            {
                UILabel label = this.m_Message2Label;
                label.text = label.text + ".";
            }

            this.m_dot_timer = 0.0f;
            // The count cycles through 0, 1, 2 and 3. After three dots are drawn it becomes 4,
            // passes DOT_COUNT_MAX and wraps to 0.
            if (++this.m_dot_count > DOT_COUNT_MAX)
            {
                this.m_dot_count = 0;
            }
        }
    }

    private IEnumerator MakeInstanceWorldBossMap()
    {
        yield return QuestUtil.MakeInstanceWorldBossMap((_res, _result_as_mapapi) =>
        {
            this.m_success = _res == ServerApiResult.GAMEAPIRESULT_OK;
        }, m_questElement);

        // A success restarts the two-second wait before the next request. On failure m_timer stays
        // past the limit, so Update sends another request on the first frame after m_isRequest
        // clears.
        if (m_success)
        {
            m_timer = 0.0f;
        }

        this.m_isRequest = false;
    }
}
