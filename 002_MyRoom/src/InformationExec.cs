/*
 * Shows an information panel whose body text comes from the platform settings and reports back
 * through a callback when it closes. Create builds it from its prefab and stores the callback.
 * Awake fills the fixed labels and Start fills the body. The OK button and the back key both close
 * it through Delete, which calls the callback before destroying the panel.
 */
using System;

using UnityEngine;






public class InformationExec : UiPanelControl
{
    [SerializeField]
    UILabel TitleLabel;
    [SerializeField]
    UILabel CloseLabel;
    [SerializeField]
    UILabel m_InfoText;
    [SerializeField]
    UISlicedSprite Background;
    Action<bool> result;

    public static InformationExec Create(Action<bool> res)
    {
        InformationExec component = CommonApiBase.CreateUi("Prefabs/UI/Pd/InformationExec", "InformationExec").GetComponent<InformationExec>();
        component.result = res;
        return component;
    }
    protected override void Awake()
    {
        base.Awake();
        this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.INFOMATION_TITLE_INFOMATION);
        this.CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.DO_CLOSE);
    }
    void Start()
    {
        this.m_InfoText.text = TorrelixSetting.Instance.InfomationOnPlatform;
        // The background collider is turned on only when the scaled text height exceeds the
        // background height less a 10-unit margin. For example, text 300 tall in a 305 background
        // enables it.
        if ((this.m_InfoText.relativeSize.y * this.m_InfoText.transform.localScale.y) <= (this.Background.transform.localScale.y - 10f))
        {
            this.Background.GetComponent<Collider>().enabled = false;
        }
        else
        {
            this.Background.GetComponent<Collider>().enabled = true;
        }
    }
    void Delete()
    {
        // The callback gets true only while the first-pass flag is set. Clearing it here makes
        // every later close report false.
        if (NetManager.inst.titleFirstPassFlag)
        {
            NetManager.inst.titleFirstPassFlag = false;
            this.result(true);
        }
        else
        {
            this.result(false);
        }
        DestroyImmediate(gameObject);
    }
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if ((name != null) && (name == "ButtonInformationExecOk"))
        {
            this.Delete();
        }
    }
    public override void OnBackKey()
    {
        this.Delete();
    }
}
