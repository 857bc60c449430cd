/*
 * Shows a confirmation dialog that compares the current home base with a proposed one and, on Yes,
 * asks the server to change the home base. Create instantiates the prefab and calls Init, which
 * stores the result callback and target field number and fills the two base-name labels. Awake
 * sets the fixed texts and keyboard focus. Clicks run OnClickTask as a coroutine, and each branch
 * that closes the window invokes the callback before destroying the window's object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class BaseSaveWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel NowBaseTextLabel;
    [SerializeField]
    private UILabel AfterBaseTextLabel;
    [SerializeField]
    private UILabel Message2Label;
    [SerializeField]
    private UILabel YesLabel;
    [SerializeField]
    private UILabel NoLabel;
    [SerializeField]
    private UILabel NowBaseNameLabel;
    [SerializeField]
    private UILabel AfterBaseNameLabel;

    private System.Action<bool> action = null;
    private int fieldNo;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// The caller's callback receives true once a server change request was made, whether or not it
    /// succeeded, and false otherwise.
    /// </summary>
    public static BaseSaveWindow Create(System.Action<bool> res, int field_no)
    {
        BaseSaveWindow uw = CommonApiBase.CreateUi("prefabs", "ui/Common/BaseSaveWindow").GetComponent<BaseSaveWindow>();
        uw.Init(res, field_no);

        return uw;
    }

    /// <summary>
    /// Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NO2412);
        NowBaseTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NO2413);
        AfterBaseTextLabel.text = StringTable.GetStringTable(StringTable.TableData.NO2422);
        Message2Label.text = StringTable.GetStringTable(StringTable.TableData.NO2415);
        YesLabel.text = StringTable.GetStringTable(StringTable.TableData.NO0011);
        NoLabel.text = StringTable.GetStringTable(StringTable.TableData.NO0012);
        SetFocus();//フォーカス有効化
    }

    private void Init(System.Action<bool> res, int field_no)
    {
        action = res;
        //今の拠点取得
        int nowBase = NetManager.inst.homeFieldNo;
        // If the current home field is not found, NowBaseNameLabel keeps whatever text it already
        // has.
        FieldElement fe = GlobalResources.GLOBAL_RESOURCES.fieldData.find(nowBase);
        if (fe != null)
        {
            NowBaseNameLabel.text = fe.field_jname;
        }
        //設定する拠点取得
        fieldNo = field_no;
        fe = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);
        // A target field missing from the field data shows an empty name instead of keeping the
        // old text.
        AfterBaseNameLabel.text = fe != null ? fe.field_jname : string.Empty;
    }

    /// <summary>
    /// Only the children are toggled, so this component's object stays active and the running
    /// coroutine keeps going while follow-up OK windows are shown.
    /// </summary>
    private void WindowOnOff(bool enable)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            CommonUtilBase.SetActiveRecursively(transform.GetChild(i).gameObject, enable);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        this.StartCoroutine(OnClickTask(component));
    }

    [DebuggerHidden]
    private IEnumerator OnClickTask(GameObject component)
    {
        // Any clicked component not named "Yes" is handled as a cancel.
        string name = component.name;

        //OK実行
        if (name == "Yes")
        {
            WindowOnOff(false);
            // Choosing the base that is already home shows a notice and reports false without
            // calling the server.
            if (NetManager.inst.homeFieldNo == fieldNo)
            {
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.NO2420), StringTable.GetStringTable(StringTable.TableData.NO2421));
                action.Invoke(false);
                Destroy(transform.gameObject);
                yield break;
            }

            // res stays None unless the callback runs, and None falls into the failure branch
            // below.
            ServerApiResult res = ServerApiResult.None;
            yield return CommonApi.ChangeHomeStart( delegate( ServerApiResult obj ) { res = obj; }, fieldNo, 1);
            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // Local home state changes and the home-return menu icon is removed only after the
                // server reports OK.
                NetManager.inst.homeFieldNo = fieldNo;
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.NO2416), StringTable.GetStringTable(StringTable.TableData.NO2417));
            }
            else
            {
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.NO2418), StringTable.GetStringTable(StringTable.TableData.NO2419));
            }
            // True is passed even after a failed request, so it signals an attempted change rather
            // than success.
            action.Invoke(true);
            Destroy(transform.gameObject);
        }
        else
        {
            action.Invoke(false);
            Destroy(transform.gameObject);
        }

        yield break;
    }

    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key is ignored and the window stays open.
        if (!OverlayUiPanelControl.isExist)
        {
        }
        else
        {
            return;
        }
        action.Invoke(false);
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // Focus order is Yes then No, using the parents of the labels.
        List<GameObject> result = new List<GameObject>();
        result.Add(YesLabel.transform.parent.gameObject);
        result.Add(NoLabel.transform.parent.gameObject);
        return result;
    }
}
