/*
 * Runs the guild-creation panel. Create builds the panel and stores the caller's callback. Awake
 * loads the money and level requirements from constant data, fills the labels and runs Init, which
 * hides the create controls if the player falls short. A "Create" click runs GuildCreateTask as a
 * coroutine: it checks the name, sends the request, then shows an OK window. On success that
 * window reports Close and destroys the panel; on failure it shows the panel again. The back key
 * and "AddButton" report Back and destroy the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


public class GuildCreateExec :UiPanelControl
{
    /// <summary>
    /// These are fallbacks used when constData has no entry for a key; Awake overwrites them, and
    /// int.Parse throws if the stored text is not an integer.
    /// </summary>
    private int NEED_MONEY = 5000;
    private int NEED_LEVEL = 10;
    
    [SerializeField]
    private UILabel  Conditions1;
    [SerializeField]
    private UILabel  Conditions2;
    [SerializeField]
    private UILabel  Conditions3;
    [SerializeField]
    private UILabel  GuildName;
    [SerializeField]
    private UILabel Label;
    [SerializeField]    
    private InputCheck input;
    [SerializeField]
    private GameObject CreateButton;
    [SerializeField]
    private GameObject BackButton;
    
    /// <summary>
    /// Set by Init and read only there; true when either the level or the money requirement fails.
    /// </summary>
    private bool ngFlag=false;
    
    /// <summary>
    /// Assigned only by Create; invoking it while still null throws, so the panel must be built
    /// through Create.
    /// </summary>
    private System.Action<GuildManager.Result> result;
    
    //言語変換用   index順序TableData通り
    [SerializeField]
    UILabel[] WordingLabels;


    private string m_name=string.Empty;

    /// <summary>
    /// Holds the placeholder prompt; GuildCreateTask compares the entered name against it to detect
    /// an untouched field.
    /// </summary>
    private string defString = string.Empty;
    
    public static GuildCreateExec Create(System.Action<GuildManager.Result> res)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Guild/GuildCreateExec").GetComponent<GuildCreateExec>();
        // Set right after instantiation, before anything can invoke it.
        instance.result = res;
        return instance;
    }
    
    private UIFocusableComponent m_FocusCom;
    //////////////////////////////////////////////////////
    // UnityMonoBehaviour.
    //////////////////////////////////////////////////////
    protected override void Awake()
    {
        base.Awake();
        
        ConstElement NeedMoney     = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_CREATE_COST_MONEY);
        if (NeedMoney != null)
        {
            // Only the first element of the stored value is used.
            NEED_MONEY = int.Parse(NeedMoney.value[0]);
        }
        ConstElement NeedLevel     = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_CREATE_NEED_LV);
        if (NeedLevel != null)
        {
            NEED_LEVEL = int.Parse(NeedLevel.value[0]);
        }

        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.M38_1063);
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.M38_1064);
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.M38_1065);
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.M38_1067);
        // These two labels are formatted after the parses above, so they show the loaded
        // requirements rather than the fallbacks.
        WordingLabels[4].text = string.Format(StringTable.GetStringTable(StringTable.TableData.M38_1068), NEED_MONEY.ToString());
        WordingLabels[5].text = string.Format(StringTable.GetStringTable(StringTable.TableData.M38_1069), NEED_LEVEL);
        WordingLabels[6].text = StringTable.GetStringTable(StringTable.TableData.M38_1070);
        WordingLabels[7].text = StringTable.GetStringTable(StringTable.TableData.M38_1080);
        WordingLabels[8].text = StringTable.GetStringTable(StringTable.TableData.M38_1081);
        
        defString=StringTable.GetStringTable(StringTable.TableData.M38_1071)+ "(" +//ギルド名を入力して下さい
            StringTable.GetStringTable(StringTable.TableData.M38_1072)+ ")";//ギルド名最大文字数10文字

        input.m_placeholderText = defString;
        // Starting the name label at the placeholder lets GuildCreateTask treat an unedited name
        // as empty.
        GuildName.text = defString;

        // Must follow the constant loading, because Init compares the player against NEED_LEVEL
        // and NEED_MONEY.
        Init();
        
        
        SetFocus();
    }

    private void Init()
    {
        //説明表示
        Conditions1.text = StringTable.GetStringTable(StringTable.TableData.M38_1084);

        PlayerStatus playerStatus = PlayerController.inst.playerStatus;
        //レベル条件満たしていない
        if (playerStatus.level<NEED_LEVEL)
        {
            // The level check must stay before the money check: this branch can reset the flag to
            // false, which would wipe out a money failure if the order were swapped.
            ngFlag=true;
            Conditions2.text=StringTable.GetStringTable(StringTable.TableData.M38_1085) + StringTable.GetStringTable(StringTable.TableData.M38_1086);
        }
        else
        {
            ngFlag=false;
            Conditions2.text=StringTable.GetStringTable(StringTable.TableData.M38_1084);
        }
        //お金が足りない
        if (playerStatus.money<NEED_MONEY)
        {
            ngFlag=true;
            Conditions3.text=StringTable.GetStringTable(StringTable.TableData.M38_1085) + StringTable.GetStringTable(StringTable.TableData.M38_1086);
        }
        else
        {
            Conditions3.text=StringTable.GetStringTable(StringTable.TableData.M38_1084);
        }

        //条件を満たしていない場合
        if (ngFlag)
        {
            CommonUtilBase.SetActiveRecursively(CreateButton, false);
            Label.enabled = false;
            CommonUtilBase.SetActiveRecursively(input.gameObject, false);
            
            // Moves the back button to x = 0 and keeps its y and z, so it is the only control left
            // in the row.
            BackButton.transform.localPosition = new Vector3(0.0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z);
        }
    }
    
    [DebuggerHidden]
    public IEnumerator GuildCreateTask()
    {
        // The label text first passes through CommonUtilBase.ReplaceInvalidChars; the comparison
        // below uses this result.
        m_name = CommonUtilBase.ReplaceInvalidChars(GuildName.text);

        if (m_name == defString)
        {
            // An unchanged placeholder counts as no input.
            m_name = string.Empty;
        }

        //ギルド名未入力
        if (m_name == string.Empty)
        {
            // The panel is hidden while the OK window is up; the window's callback shows it again
            // and the coroutine ends.
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            OkWindowExec.Create((r) =>
            {
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
            },
            StringTable.GetStringTable(StringTable.TableData.M38_1074),
            StringTable.GetStringTable(StringTable.TableData.M38_1071));//ギルド名を入力して下さい
            
            yield break;
        }

        // If the callback never assigns a value, None falls to the generic error branch below.
        ServerApiResult s_result = ServerApiResult.None;

        // The connect dialog stays up only while the request is awaited.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.MakeGuildStart(
           obj => s_result = obj,
            m_name,
            NEED_MONEY
        );
        CommonUtilBase.DeleteConnectDialog();

        string title = "";
        string wording = "";
        
        if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            title = StringTable.GetStringTable(StringTable.TableData.M38_1075);
            // The message shows the raw label text, not the cleaned m_name that was sent.
            wording = string.Format(StringTable.GetStringTable(StringTable.TableData.M38_1076), GuildName.text) + StringTable.GetStringTable(StringTable.TableData.M38_1078);
            
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            OkWindowExec.Create((r) =>
            {
                // ギルド情報を更新.
                PlayerController.inst.GuildInfoUpdate();
                
                this.result(GuildManager.Result.Close);
                // Guild info is refreshed before Close is reported, and the panel is then
                // destroyed at once.
                GameObject.DestroyImmediate(this.gameObject);
            },
            title,
            wording);
        }
        else
        {
            // Each failure uses the same title; only the message depends on the server result.
            if (s_result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
            {
                title = StringTable.GetStringTable(StringTable.TableData.M38_1088);
                wording = StringTable.GetStringTable(StringTable.TableData.M38_1077);
            }
            else if (s_result == ServerApiResult.GAMEAPIRESULT_CHANGENAME_INVALID_NAME)
            {
                title = StringTable.GetStringTable(StringTable.TableData.M38_1088);
                wording = StringTable.GetStringTable(StringTable.TableData.M38_1070) + string.Format(StringTable.GetStringTable(StringTable.TableData.M38_1083), GuildName.text);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.M38_1088);
                wording = StringTable.GetStringTable(StringTable.TableData.M38_1087);
            }
            
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            OkWindowExec.Create((r) =>
            {
                // After any failure the panel is shown again, so the player can edit the name and
                // retry.
                CommonUtilBase.SetActiveRecursively(this.gameObject, true);
            },
            title,
            wording);
        }
    }
    
    public override void OnChildClick(GameObject component)
    {
        // Clicks run as a coroutine so that GuildCreateTask can wait on the server call.
        StartCoroutine(OnClickTask(component));
    }
        
    [DebuggerHidden]
    private IEnumerator OnClickTask(GameObject component)
    {
        string name = component.name;
        if (name == null)
        {
            yield break;
        }

        // This button behaves like the back key: it reports Back and destroys the panel.
        if (name == "AddButton")
        {
            this.result(GuildManager.Result.Back);
            GameObject.DestroyImmediate(this.gameObject);
        }
        //ギルド創成
        else if (name == "Create")
        {
            // Waits for the whole creation flow, so this click task ends only after the result
            // window has been created.
            yield return GuildCreateTask();
        }
    }
    
    public override void OnChildSubmit(GameObject component)
    {
        if (component.name != null)
        {
            if (component.name == "InputArea")
            {
                // On submit, the typed text passes through the NG-word data's changeString, and
                // the returned text replaces what is in the field.
                m_name = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(input.text);
                input.text = m_name;
            }
        }
    }

    
    public override void OnBackKey()
    {
        // The callback is invoked before the panel is destroyed.
        result(GuildManager.Result.Back);
        GameObject.DestroyImmediate(this.gameObject);
    }

    /////////////////////////////////////////////////////
    // Key Navigation.
    /////////////////////////////////////////////////////
    /**
    * select first object.
    */
    private void SetFocus()
    {
        // Vertical key navigation follows the order of GetFocusObjList.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }
    
    /**
    * Child canvas object list get.
    */
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // The order is input, then create button, then back button, which is the top-to-bottom
        // navigation sequence.
        list.Add(input.gameObject);
        list.Add(CreateButton.gameObject);
        list.Add(BackButton);
        return list;
    }

}
