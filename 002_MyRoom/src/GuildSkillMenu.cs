/*
 * Shows a scrollable list of guild skills, one bar per skill kind, filtered by passive or active
 * type and by guild level, with a detail window for the selected bar. Create instantiates the
 * screen and stores a result callback. Awake sets the labels, loads the bar prefab and builds a
 * hidden detail window. GetGuildInfo fills the shared state (guild point, level, leader flags,
 * logged-in count, learned skills) that InfoUpdate and GetGuildSkillElement read, so it must
 * finish before any bars are built. Clicks either close the screen through the callback or switch
 * the skill type and rebuild the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildSkillMenu : UiPanelControl {
    /// <summary>Name of the button on the guild info screen that opens this screen.</summary>
    public const string SkillEvent = "SkillButton";
    /// <summary>
    /// Passed to every bar in CreateBar together with this menu; nameof keeps it in step if
    /// SelectExec is renamed.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = nameof(SelectExec);
    /// <summary>
    /// Restored together with DEFAULT_PANEL_CLIPRANGE after a skill type switch, so the rebuilt
    /// list does not keep the previous scroll offset.
    /// </summary>
    private readonly UnityEngine.Vector3 DEFAULT_PANEL_POS = new Vector3(-15,-40,0);
    private readonly UnityEngine.Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0,0,500,480);
	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel CloseButtonLabel;
	[SerializeField] private UILabel SkillKindButtonLabel;
	[SerializeField] private UILabel GuildPointLabel;
	[SerializeField] private UIGrid Grid;
	[SerializeField] private UIDraggablePanel ParentDraggablePanel;
    /// <summary>
    /// Bars currently under Grid. DeleteBar destroys them and empties the list, and GetFocusObjList
    /// reads it for focus order.
    /// </summary>
    private List<GuildSkillBar> barList;
    private GameObject m_barPrefab;
    private SpringPosition m_springPos;
    /// <summary>
    /// Fields from here to LearnSkillInfo are overwritten by GetGuildInfo on every load.
    /// </summary>
    private long guildPoint = 0;
    private bool isLeaderFlag = false;
    private bool isSubLeaderFlag = false;
    private int guild_lv = 1;
    private GuildInfo myGuildInfo;
    private int loginMemberNum = 0;
    /// <summary>
    /// Stays null until the first GuildSkillListStart callback; Start reads its Length only after
    /// GetGuildInfo has been awaited.
    /// </summary>
    private GuildSkillInfo[] LearnSkillInfo;
    private GuildSkillElement.SkillType skillType = GuildSkillElement.SkillType.PASSIVE;
    /// <summary>
    /// Cleared on each GetGuildInfo and otherwise changed only through AddUsingSkill and
    /// RemoveUsingSkill.
    /// </summary>
    private List<GuildSkillInfo> UsingActiveSkills;
    private GuildSkillDetail DetailWindow;
    private System.Action<GuildManager.Result> result;
    private UIFocusableComponent m_FocusCom;
    
    /// <summary>
    /// Instantiates the menu under the UI root and keeps the callback that both close paths call
    /// with Back.
    /// </summary>
    public static GuildSkillMenu Create(System.Action<GuildManager.Result> res){
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,Module.gxm<string>(3162513663u));
        GuildSkillMenu component = obj.GetComponent<GuildSkillMenu>();
        component.result = res;
        return component;
    }
    /// <summary>
    /// True for either the guild leader or a sub-leader.
    /// </summary>
    public  bool IsLeaderFlag(){
        return isLeaderFlag || isSubLeaderFlag;
    }
    public  long GetGuildPoint(){
        return guildPoint;
    }
    public  int GetGuildRank(){
        return guild_lv;
    }
    public int GetLoginMemberNum(){
        return loginMemberNum;
    }
    public void AddUsingSkill(GuildSkillInfo info){
        UsingActiveSkills.Add(info);
    }
    public void RemoveUsingSkill(GuildSkillInfo info){
        UsingActiveSkills.Remove(info);
    }
    public int GetUsingSkillCount(){
        return UsingActiveSkills.Count;
    }
    /// <summary>
    /// The lists are created first, and the detail window is created and hidden before SetFocus,
    /// because GetFocusObjList reads barList and DetailWindow.GetFocusObjList.
    /// </summary>
    protected override void Awake(){
        base.Awake();
        barList = new List<GuildSkillBar>();
        UsingActiveSkills = new List<GuildSkillInfo>();
        m_barPrefab = (GameObject) UnityEngine.Resources.Load(Module.gxm<string>(1959520745u));
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_SKILL_MENU_1);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.APP_BTN_7);
        SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_SKILL_MENU_2);
        DetailWindow = GuildSkillDetail.Create(this);
        CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, false);
        SetFocus();
    }
    /// <summary>
    /// When the guild has learned no skills (Length 0), the screen opens on the active type and
    /// shows the same label SkillKindChange sets for active.
    /// </summary>
    private IEnumerator Start(){
        yield return GetGuildInfo();
        if(this.LearnSkillInfo.Length <= 0){
            skillType = GuildSkillElement.SkillType.ACTIVE;
            SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_SKILL_MENU_3);
        }
        InfoUpdate();
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
    /// <summary>
    /// Enabling reloads the data and rebuilds the list. Disabling destroys the bars and returns
    /// null, so a caller yielding on it does not wait.
    /// </summary>
    public Coroutine Exec(bool enable){
        CommonUtilBase.SetActiveRecursively(gameObject, enable);
        if(enable)return this.StartCoroutine(Exec());
        DeleteBar();
        return null;
    }
    public IEnumerator Exec(){
        yield return GetGuildInfo();
        InfoUpdate();
    }
    /// <summary>
    /// Counters and the active skill list are reset before the request so that loginMemberNum
    /// counts from zero. The two requests run one after the other, and the connect dialog stays up
    /// until both finish.
    /// </summary>
    private IEnumerator GetGuildInfo(){
        CommonUtilBase.CreateConnectDialog();
        this.UsingActiveSkills.Clear();
        this.loginMemberNum = 0;
        yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] menbers) {
            this.myGuildInfo = info;
            guildPoint = info.deliveryPoint;
            guild_lv = info.lv;
            // The leader flag is only ever set here. Both it and the sub-leader flag are recomputed
            // on every load.
            isLeaderFlag = info.leader_no == ShortCutManager.m_inst.loginCharaNo;
            GuildMemberInfo[] members = menbers;
            // Counts logged-in members. For example, 5 members with 3 login_active gives
            // loginMemberNum 3.
            for(int i =0;i < members.Length;++i){
                GuildMemberInfo member_info = menbers[i];
                if(member_info.login_active){
                    ++loginMemberNum;
                }
            }
            GuildPointLabel.text = guildPoint.ToString();
            // Finds this player's own entry by character number. A sub_leader_flg of 1 marks a
            // sub-leader.
            GuildMemberInfo myGuildMemberInfo = System.Array.Find(menbers, (member_info) => ShortCutManager.m_inst.loginCharaNo == member_info.charactor_no);
            isSubLeaderFlag = myGuildMemberInfo.sub_leader_flg == 1;
            return;
        }, 0, true, true, true);
        yield return CommonApi.GuildSkillListStart(delegate(GuildSkillInfo[] info) {
            this.LearnSkillInfo = info;
        });
        CommonUtilBase.DeleteConnectDialog();
    }
    /// <summary>
    /// Rebuilds every bar from the loaded state. Any SpringPosition on the scroll panel is disabled
    /// before the rebuild.
    /// </summary>
    private void InfoUpdate(){
        DeleteBar();
        if(m_springPos == null)m_springPos = ParentDraggablePanel.GetComponent<SpringPosition>();
        if(m_springPos != null)m_springPos.enabled = false;
        // Skill kinds 1 to 19 are tried in order. A kind is skipped when it has no element, when
        // its type differs from the shown type, or when it needs a higher guild level; for
        // example, learn_guild_lv 5 with guild level 3 is skipped.
        for(int i = 0; i < 19; ++i){
            GuildSkillInfo? skillInfo = null;
            bool learn = false;
            GuildSkillElement element = GetGuildSkillElement((info, learnFlag) => {
                skillInfo = info;
                learn = learnFlag;
            }, i + 1);
            if(element == null)continue;
            if(element.skill_type != (byte)skillType)continue;
            if(myGuildInfo.lv < element.learn_guild_lv)continue;
            CreateBar(element, skillInfo, learn);
        }
        // A placeholder bar keeps the list from being empty when no kind passes the filters.
        if(barList.Count == 0){
            CreateDummyBar();
        }
        // The focus parts are refreshed with false here, while Start passes true.
        Grid.Reposition();
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }
    /// <summary>
    /// UIDragPanelContents lets a drag on the bar scroll ParentDraggablePanel. When the detail
    /// window already shows an element with the same effect_kind, the new bar is selected again, so
    /// the selection survives a rebuild.
    /// </summary>
    private void CreateBar(GuildSkillElement ele, GuildSkillInfo? skillInfo, bool learn){
        if(m_barPrefab != null){
            GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
            if(bar == null)return;
            UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
            content.draggablePanel = ParentDraggablePanel;
            GuildSkillBar bar_component = bar.GetComponent<GuildSkillBar>();
            bar_component.InfoUpdate(this, SELECT_METHOD_NAME, ele, skillInfo, learn);
            barList.Add(bar_component);
            if(DetailWindow.element == null)return;
            if(DetailWindow.element.effect_kind == ele.effect_kind){
                SelectExec(bar_component);
            }
        }
    }
    /// <summary>
    /// The detail window is hidden because the placeholder has nothing to show.
    /// </summary>
    private void CreateDummyBar(){
        if(barList.Count > 0)return;
        if(m_barPrefab != null){
            GameObject bar = CommonApiBase.CreatePreUI(m_barPrefab, Grid.transform);
            if(bar == null)return;
            GuildSkillBar component = bar.GetComponent<GuildSkillBar>();
            component.DummyInfoUpdate();
            barList.Add(component);
            if(DetailWindow.gameObject.activeInHierarchy)CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, false);
        }
    }
    /// <summary>
    /// DestroyImmediate removes the bars at once. A deferred Destroy would leave them as Grid
    /// children when InfoUpdate calls Reposition in the same frame.
    /// </summary>
    private void DeleteBar(){
        if(barList != null){
            for(int i = 0; i < barList.Count; ++i){
                GameObject.DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }
    /// <summary>
    /// Opens the detail window for the bar and passes the selected effect_kind to every bar for its
    /// background colour.
    /// </summary>
    private void SelectExec(GuildSkillBar bar){
        if(!DetailWindow.gameObject.activeInHierarchy)CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, true);
        GuildSkillElement ele = bar.GetElement();
        DetailWindow.InfoUpdate(ele, bar.GetCoolTime(), bar.GetLearnFlag());
        foreach(GuildSkillBar component in barList) {
            component.BackColorCheck((short)ele.effect_kind);
        }
    }
    /// <summary>
    /// For the 11 level-based kinds, reads the guild's level for that kind and looks up the element
    /// by kind and level. Any other kind is searched for among the learned skills by effect_kind. A
    /// match reports learned true; otherwise the level 1 element is returned with learned false.
    /// For example, a GARAGE level with no data entry falls back to level 1 as unlearned.
    /// Level-based kinds always pass a null skill info.
    /// </summary>
    private GuildSkillElement GetGuildSkillElement(System.Action<GuildSkillInfo?, bool> dst, int in_kind){
        System.Nullable<GuildSkillInfo> skillInfo = null;
        byte kind = 0;
        bool hasLevel = true;
        GuildSkillElement element = null;
        switch((GuildSkillElement.SkillKind)in_kind){
            case GuildSkillElement.SkillKind.POWER: kind = (byte)myGuildInfo.ability_power_lv; break;
            case GuildSkillElement.SkillKind.GARAGE: kind = (byte)myGuildInfo.garage_lv; break;
            case GuildSkillElement.SkillKind.MEN: kind = (byte)myGuildInfo.ability_men_lv; break;
            case GuildSkillElement.SkillKind.MHP: kind = (byte)myGuildInfo.ability_mhp_lv; break;
            case GuildSkillElement.SkillKind.FACILITY: kind = (byte)myGuildInfo.ability_facility_lv; break;
            case GuildSkillElement.SkillKind.GUARD: kind = (byte)myGuildInfo.ability_guard_lv; break;
            case GuildSkillElement.SkillKind.GARDIAN: kind = (byte)myGuildInfo.ability_gardian_lv; break;
            case GuildSkillElement.SkillKind.INT: kind = (byte)myGuildInfo.ability_int_lv; break;
            case GuildSkillElement.SkillKind.EXTEND: kind = (byte)myGuildInfo.extend_member_lv; break;
            case GuildSkillElement.SkillKind.DEX: kind = (byte)myGuildInfo.ability_dex_lv; break;
            case GuildSkillElement.SkillKind.MSP: kind = (byte)myGuildInfo.ability_msp_lv; break;
            default:
                hasLevel = false;
                foreach(GuildSkillInfo info in LearnSkillInfo){
                    GuildSkillElement learned = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(info.skill_no);
                    if(learned == null)continue;
                    if(in_kind != learned.effect_kind)continue;
                    element = learned;
                    skillInfo = info;
                    break;
                }
                break;
        }
        // hasLevel is false only for the default branch, whose element comes from the learned
        // skill search.
        if(hasLevel)element = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find((short)in_kind, kind);
        if(element != null){
            dst.Invoke(skillInfo, true);
            return element;
        }
        dst.Invoke(skillInfo, false);
        return GlobalResources.GLOBAL_RESOURCES.guildSkillData.find((short)in_kind, 1);
    }
    /// <summary>
    /// Uses the same kind-to-level mapping as GetGuildSkillElement and returns 0 for any kind
    /// outside the 11 level-based ones.
    /// </summary>
    public static int GetGuildSkillLevel(GuildInfo info, int in_kind){
        GuildSkillElement.SkillKind hoge = (GuildSkillElement.SkillKind) in_kind;
        byte kind = 0;
        switch(hoge){
            case GuildSkillElement.SkillKind.POWER: kind = (byte)info.ability_power_lv; break;
            case GuildSkillElement.SkillKind.GARAGE: kind = (byte)info.garage_lv; break;
            case GuildSkillElement.SkillKind.MEN: kind = (byte)info.ability_men_lv; break;
            case GuildSkillElement.SkillKind.MHP: kind = (byte)info.ability_mhp_lv; break;
            case GuildSkillElement.SkillKind.FACILITY: kind = (byte)info.ability_facility_lv; break;
            case GuildSkillElement.SkillKind.GUARD: kind = (byte)info.ability_guard_lv; break;
            case GuildSkillElement.SkillKind.GARDIAN: kind = (byte)info.ability_gardian_lv; break;
            case GuildSkillElement.SkillKind.INT: kind = (byte)info.ability_int_lv; break;
            case GuildSkillElement.SkillKind.EXTEND: kind = (byte)info.extend_member_lv; break;
            case GuildSkillElement.SkillKind.DEX: kind = (byte)info.ability_dex_lv; break;
            case GuildSkillElement.SkillKind.MSP: kind = (byte)info.ability_msp_lv; break;
            default: break;
        }
        return kind;
    }
    /// <summary>
    /// Flips between passive and active and sets the matching button label. The caller must rebuild
    /// the list afterwards.
    /// </summary>
    private void SkillKindChange(){
        if(skillType == GuildSkillElement.SkillType.PASSIVE){
            SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_SKILL_MENU_3);
            skillType = GuildSkillElement.SkillType.ACTIVE;
            return;
        }
        SkillKindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_SKILL_MENU_2);
        skillType = GuildSkillElement.SkillType.PASSIVE;
    }
    /// <summary>
    /// Runs as a coroutine because the type switch path waits on the server.
    /// </summary>
    public override void OnChildClick(GameObject component){
        StartCoroutine(OnClickTask(component));
    }
    private IEnumerator OnClickTask(GameObject component) {
        string name = component.name;
        // Close path: reports Back, then destroys the detail window explicitly along with this
        // object. Names matching neither branch do nothing.
        if(name ==  Module.gxm<string>(3162795202u)){
            result(GuildManager.Result.Back);
            GameObject.DestroyImmediate(DetailWindow.gameObject);
            GameObject.DestroyImmediate(this.gameObject);
            yield break;
        }
        if (name == Module.gxo<string>(2555177291u)){
            if (DetailWindow.gameObject.activeInHierarchy) {
                CommonUtilBase.SetActiveRecursively(DetailWindow.gameObject, false);
            }
            // Clearing the element stops CreateBar from selecting a bar again after the type has
            // changed.
            DetailWindow.element = null;
            SkillKindChange();
            DeleteBar();
            yield return GetGuildInfo();
            UIPanel panel = ParentDraggablePanel.panel;
            panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
            ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
            InfoUpdate();
            yield break;
        }
    }
    /// <summary>
    /// Does the same as the close button.
    /// </summary>
    public override void OnBackKey(){
        result(GuildManager.Result.Back);
        GameObject.DestroyImmediate(DetailWindow.gameObject);
        GameObject.DestroyImmediate(this.gameObject);
    }
    private void SetFocus(){
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }
    /// <summary>
    /// Focus order is the skill type button, the bars in list order, the close button, then the
    /// detail window's objects.
    /// </summary>
    private List<GameObject> GetFocusObjList(){
        List<GameObject> list = new List<GameObject>();
        list.Add(SkillKindButtonLabel.transform.parent.gameObject);
        foreach(GuildSkillBar bar in barList) {
            list.Add(bar.gameObject);
        }
        list.Add(CloseButtonLabel.transform.parent.gameObject);
        list.AddRange(DetailWindow.GetFocusObjList());
        return list;
    }
}
