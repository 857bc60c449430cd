/*
 * Runs the death dialog's countdown and buttons. Init is called from Awake. It finds the child
 * widgets, fills the texts from StringTable and reshapes the layout by the current channel field's
 * rule and type. Start sets the deadline: 180 s for single or PvP fields, 10 s otherwise. It then
 * centers the panel. FixedUpdate turns the deadline into whole remaining seconds, shows them and
 * closes the dialog when time runs out, sending Return first in some cases; clicks send Revive or
 * Return through action. Update destroys the dialog once the player is alive, and remainTime lets
 * pausing and reshowing resume the same count.
 */
using UnityEngine;

public class ReturnHomePointDialogControl : UiPanelControl
{
    [HideInInspector]
    public bool isModal;

    private const string returnButtonName = "ReturnButton";
    private const string msgRemainTimeLabelName = "MessageRemainTime";

    private GameObject bg;
    private GameObject returnButton;
    private UILabel msgRemainTimeLabel;

    /// <summary>
    /// Receives the player's choice; it is invoked without a null check, so it must be assigned
    /// before any click or timeout happens while the player is dead.
    /// </summary>
    public System.Action<NetManager.ReturnType> action;

    protected const float autoReturnWaitTime = 180f;
    protected float autoReturnStartTime = 0f;

    private const float autoPvWaitTime = 10f;

    private FieldElement fieldEle;

    private const string reviveButtonName = "ReviveButton";

    /// <summary>
    /// Whole seconds left, refreshed each FixedUpdate; pausing and reshowing rebuild the deadline
    /// from it.
    /// </summary>
    protected int remainTime = 0;

    protected bool isCountStop = false;

    public bool IsCountStop
    {
        get
        {
            return isCountStop;
        }

        set
        {
            isCountStop = value;

            // Rebases the deadline so the count resumes from the last shown value, e.g. remainTime
            // 42 at fixedTime 100 gives a deadline of 142; this happens on both set and clear.
            autoReturnStartTime = Time.fixedTime + remainTime;
        }
    }

    protected virtual void Init()
    {
        transform.position = Vector3.zero;

        bg = gameObject.transform.Find("BackGround").gameObject;
        returnButton = gameObject.transform.Find("ReturnButton").gameObject;
        msgRemainTimeLabel = gameObject.transform.Find("MessageRemainTime").GetComponent<UILabel>();

        transform.Find("Message").GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.DEAD_MESSAGE);
        returnButton.transform.Find(reviveButtonName).GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.RETRY);

        fieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);

        // PvP (VS but not COOP) gets a second button; every other non-single rule, including VS
        // COOP, loses the return button; single fields keep the prefab layout.
        if (fieldEle.field_rule == FieldVsRule.VS && fieldEle.field_type != FieldType.COOP)
        {
            CreatePvpMode();
        }
        else if (fieldEle.field_rule != FieldVsRule.SINGLE)
        {
            CreatePvMode();
        }
    }

    protected override void Awake()
    {
        // Init runs before base.Awake, so fieldEle and the widget references are set before the
        // base Awake runs.
        Init();
        base.Awake();
    }

    protected virtual void Start()
    {
        if(fieldEle.field_rule == FieldVsRule.SINGLE || (fieldEle.field_rule == FieldVsRule.VS && fieldEle.field_type != FieldType.COOP ))
        {
            autoReturnStartTime = Time.time + autoReturnWaitTime;
        }
        else
        {
            autoReturnStartTime = Time.time + autoPvWaitTime;
        }

        Centering();

        // isModal is read only here, so it must be set before Start.
        if (isModal)
        {
            SetModal();
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string clickButtonName = component.name;

        if (clickButtonName == null)
        {
            return;
        }

        // Buttons act only while the player is dead; if the player is alive the click just closes
        // the dialog.
        if (clickButtonName == reviveButtonName)
        {
            if(PlayerController.inst.IsDead)
            {
                action(NetManager.ReturnType.Revive);
            }
            else
            {
                Exit();
            }
        }
        else if(clickButtonName == returnButtonName)
        {
            if (PlayerController.inst.IsDead)
            {
                action(NetManager.ReturnType.Return);
            }
            else
            {
                Exit();
            }
        }
    }

    protected virtual void Update()
    {
        if (PlayerController.inst.IsDead)
        {
            return;
        }

        Exit();
    }

    protected virtual void FixedUpdate()
    {
        string remainTimeText = "";

        if (isCountStop)
        {
            return;
        }

        // Truncates toward zero: deadline 190 at fixedTime 10.7 gives 179; the clamp below keeps
        // the label from showing a negative.
        remainTime = (int)(autoReturnStartTime - Time.fixedTime);

        if (remainTime < 0)
        {
            remainTime = 0;
        }

        // Single, VS and boss fields show the return-to-field countdown and, if the player is
        // still dead at expiry, send Return before closing; other fields show the revive countdown
        // and only close.
        if (fieldEle.field_rule == FieldVsRule.SINGLE || fieldEle.field_rule == FieldVsRule.VS || fieldEle.field_type == FieldType.BOSS)
        {
            string returnText = string.Format(StringTable.GetStringTable(StringTable.TableData.COUNT_DOWN_RETURN_FIELD), remainTime.ToString());
            msgRemainTimeLabel.text = returnText;

            if (autoReturnStartTime < Time.fixedTime)
            {
                if (PlayerController.inst.IsDead)
                {
                    action(NetManager.ReturnType.Return);
                }
                Exit();
            }
        }
        else
        {
            remainTimeText = string.Format(StringTable.GetStringTable(StringTable.TableData.COUNT_DOWN_REVIVE), remainTime.ToString());
            msgRemainTimeLabel.text = remainTimeText;

            if (autoReturnStartTime < Time.fixedTime)
            {
                Exit();
            }
        }
    }

    private void Exit()
    {
        // Destroys the dialog right away rather than at frame end; the true flag also allows
        // destroying assets.
        DestroyImmediate(gameObject, true);
    }

    private void Centering()
    {
        float x = 0f;
        float y = 0f;

        Vector3 bgSize = bg.transform.localScale;

        Vector3 screenSize = bg.transform.localScale;
        // Shifts the panel left by half the background's x scale and up by half its y scale.
        x = -bgSize.x / 2;
        y = screenSize.y / 2;

        transform.localPosition = new Vector3(x, y, gameObject.transform.localPosition.z);
    }

    private void SetModal()
    {
        // Sizes the blocking collider in bg's local units to 1.5 times the UI root, e.g. root
        // width 1280 over bg scale x 640 gives 2, then 3.
        bg.GetComponentInChildren<BoxCollider>().size = new Vector3(
            (GameSystemBase.UIRootWidth / bg.transform.localScale.x) * 1.5f, (GameSystemBase.UIRootHeight / bg.transform.localScale.y) * 1.5f, 1.0f);

        Vector3 pos;
        pos = gameObject.transform.position;
        // Sets z to -600 scaled by the object's lossy z scale.
        pos.z = -600f * gameObject.transform.lossyScale.z;
        gameObject.transform.position = pos;
    }

    private void CreatePvpMode()
    {
        // Clones the return button under the dialog; renaming the clone below makes its clicks
        // take the revive branch, while the original keeps ReturnButton's name.
        GameObject returnButton2 = NGUITools.AddChild(gameObject, returnButton);

        UILabel label = returnButton2.transform.Find(reviveButtonName).GetComponent<UILabel>();
        label.text = StringTable.GetStringTable(StringTable.TableData.BACK_FIELD);

        UILabel label2 = returnButton.transform.Find(reviveButtonName).GetComponent<UILabel>();
        label2.text = StringTable.GetStringTable(StringTable.TableData.SURRENDER);

        label2.transform.localScale = new Vector3(20, 32, 1);
        label.transform.localScale = new Vector3(20, 32, 1);

        returnButton2.name = reviveButtonName;

        Vector3 pos = returnButton.transform.localPosition;

        // Places the original (surrender) at x 480 and the clone (back to field) at x 160 on the
        // same row.
        returnButton.transform.localPosition = new Vector3(480, pos.y, pos.z);
        returnButton2.transform.localPosition = new Vector3(160, pos.y, pos.z);
    }

    private void CreatePvMode()
    {
        // Removes the return button and shrinks the background to fit the remaining content.
        DestroyImmediate(returnButton);
        bg.transform.localScale = new Vector3(640, 170, 1);
    }

    public void SetDialogVisible(bool visible)
    {
        if (visible)
        {
            // Both branches clear the pause flag; showing also rebases the deadline on remainTime
            // so the countdown continues rather than restarts.
            isCountStop = false;

            autoReturnStartTime = Time.fixedTime + remainTime;

            gameObject.SetActive(true);
        }
        else
        {
            isCountStop = false;

            gameObject.SetActive(false);
        }

    }

}
