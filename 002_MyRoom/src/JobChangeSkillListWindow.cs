/*
 * Shows one job's skills as a scrolling list of bars and the selected skill's name, icon and
 * description. Create instantiates the window, and Awake fills the fixed labels and builds a focus
 * component. Init must then be called with the job and a close callback. It builds the bars,
 * selects the first one, refreshes the focus parts and enables the back key. The isClick flag lets
 * only one click or back key be handled at a time. Closing calls the callback and then destroys
 * the window.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 職業別スキルツリー一覧ウィンドウ
/// </summary>
public class JobChangeSkillListWindow : UiPanelControl
{
    /// <summary>左ボックスのタイトルラベル</summary>
    [SerializeField] UILabel leftTitleLabel;
    /// <summary>右ボックスのタイトルラベル</summary>
    [SerializeField] UILabel rightTitleLabel;
    /// <summary>戻るボタンのラベル</summary>
    [SerializeField] UILabel backButtonLabel;
    /// <summary>スキル説明</summary>
    [SerializeField] ItemDescPanel skillDescPanel;
    /// <summary>スキル名</summary>
    [SerializeField] UILabel skillNameLabel;
    /// <summary>スキル画像</summary>
    [SerializeField] UISprite skillIconSprite;
    /// <summary>スキルフレーム</summary>
    [SerializeField] UISprite skillFrameSprite;
    /// <summary>[inspector] スクロールパネル</summary> 　
    [SerializeField] private ScrollBarPanel_lambda scrollBarPanel;

    /// <summary>戻るキーフラグ</summary>
    bool isBackKey;
    /// <summary>操作中フラグ</summary>
    bool isClick = false;
    /// <summary>表示する職業情報</summary>
    JobElement jobInfo;
    /// <summary>スキルバーリスト</summary>
    List<SecondJobChangeSkillBar> skillBarList;
    /// <summary>選択しているスキルバー</summary>
    SecondJobChangeSkillBar nowSelectBar;
    /// <summary>UIフォーカス管理</summary>
    UIFocusableComponent focusCom;

    /// <summary>閉じるアクション</summary>
    System.Action dstClose;

    /// <summary> 説明:生成関数</summary> 　
    public static JobChangeSkillListWindow Create()
    {
        GameObject _lobbyui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_STATUS_SKILLLIST_WINDOW);
		return _lobbyui.GetComponent<JobChangeSkillListWindow>();
    }

    protected override void Awake()
    {
        base.Awake();
        isBackKey = false;
        skillBarList = new List<SecondJobChangeSkillBar>();
        SetText();
        // Awake runs before any bars exist, so this focus list holds only the back button and
        // description objects until Init replaces it.
        SetFocus();
    }

    public void Init(JobElement selectJob, Action dstClose)
    {
        jobInfo = selectJob;
        CreateBar();
        // The focus parts are rebuilt after CreateBar, so the new bars come first in the focus
        // order.
        focusCom.SetParts(GetFocsuObjList(), true);
        // The back key stays ignored until Init has supplied the close callback.
        isBackKey = true;

        this.dstClose = dstClose;
    }

    /// <summary> 説明:テキスト設定</summary> 　
    void SetText()
    {
        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILLLIST_LEFTBOX_TITLE);
        backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
    }

    /// <summary> 説明:子要素のクリック時コールバック処理</summary> 　
    /// <param name="component">クリックされた要素</param> 　
    public override void OnChildClick(GameObject component)
    {
        // Only one click is handled at a time. Every path that finishes its work clears the flag
        // again, including a click on an unknown name.
        if ( isClick )return;
        isClick = true;

        string _name = component.name;
        switch(_name)
        {
            case "BackButton":
                ClickBackButton();
                break;
            case "JobChangeSkillBar":
                ClickBar(component);
                break;
            default:
                isClick = false;
                break;
                
        }
    }

    public override void OnBackKey()
    {
        if(!isBackKey)return;
        // The back key obeys the same one-at-a-time lock as clicks.
        if (!isClick)
        {
            isClick = true;
            ClickBackButton();
        }
    }

    /// <summary> 説明:戻るボタンクリック時の処理</summary> 　
    void ClickBackButton()
    {
        // The callback runs before the window is destroyed, and it needs Init to have set
        // dstClose.
        dstClose();

        isClick = false;
        Destroy(this.gameObject);
    }

    void ClickBar(GameObject obj)
    {
        SecondJobChangeSkillBar _selectBar = obj.GetComponent<SecondJobChangeSkillBar>();
        //既に選択しているならなにもしない
        if (obj == nowSelectBar.gameObject)
        {
            isClick = false;
            return;
        }

        // The old bar is deselected before the new one is selected, so a single bar stays
        // highlighted.
        nowSelectBar.NonSelect();
        _selectBar.Select();
        nowSelectBar = _selectBar;

        SetSkillDesc(_selectBar.SkillNode);

        isClick = false;
    }

    List<SkillTreeNodeElement> GetDispSkillList()
    {
        List<SkillTreeNodeElement> _skillList = new List<SkillTreeNodeElement>();
        // Nodes whose jobNo equals the job's id are kept in the order of the global list.
        foreach(SkillTreeNodeElement _skill in GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList)
        {
            if(_skill.jobNo == jobInfo.id)
            {
                _skillList.Add(_skill);
            }
        }

        return _skillList;
    }

    /// <summary> 説明:スキルバー生成処理</summary> 　
    void CreateBar()
    {
        BarDestroy();

        var _list = GetDispSkillList();
        foreach(var _skill in _list)
        {
            // Nodes without a skill item, or whose condition_display is 1, get no bar.
            if (_skill.skillItem == null || _skill.skillItem.condition_display == 1)
            {
                continue;
            }
            SecondJobChangeSkillBar _bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.UI_SECONDJOB_SKILLBAR, true).GetComponent<SecondJobChangeSkillBar>();
            _bar.SkillNode = _skill;
            scrollBarPanel.AddBar(_bar.gameObject, this);
            
            skillBarList.Add(_bar);
            // Toggling the bar off and on makes Unity run its OnDisable and OnEnable again, now
            // that SkillNode is set and the bar sits in the panel.
            _bar.gameObject.SetActive(false);
            _bar.gameObject.SetActive(true);
        }

        // The scroll is reset only after every bar has been added.
        scrollBarPanel.ScrollReset(false);

        // With no visible skills, the detail area falls back to the placeholder instead of a
        // selection.
        if(skillBarList.Count != 0)
        {
            skillBarList[0].Select();
            nowSelectBar = skillBarList[0];
            SetSkillDesc(skillBarList[0].SkillNode);
        }else{
            SetSkillDesc(null);
        }
    }

    void SetSkillDesc(SkillTreeNodeElement ele)
    {
        if(ele == null)
        {
            // In the empty state rightTitleLabel keeps its previous text, and the icon shows a
            // fixed placeholder sprite.
            skillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
            skillIconSprite.spriteName = "icon_savevedata";
            skillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
            skillFrameSprite.spriteName = "";
            skillDescPanel.DescText = String.Empty;
            skillNameLabel.text = String.Empty;
            return;
        }

        SkillDescription _desc = new SkillDescription(ele.skillItem);
        rightTitleLabel.text = ele.skillItem.japanese_name;
        skillNameLabel.text = ele.skillItem.japanese_name;
        AtlasResources.inst.SetSkillSpriteAtlas(skillIconSprite, ele.skillItem.icon_texture_name);
		// The frame copies whatever atlas SetSkillSpriteAtlas gave the icon, so the icon must be
		// set first.
		skillFrameSprite.atlas = skillIconSprite.atlas;
        skillFrameSprite.spriteName = "skillframe";
        skillDescPanel.DescText = _desc.GetDescriptionText();
    }

    void BarDestroy()
    {
        skillBarList.Clear();
        // The list is only emptied here, and the bar objects are destroyed through the scroll
        // panel.
        scrollBarPanel.AllBarDestroy();
    }
    /// <summary> 説明:フォーカス設定</summary> 　
    void SetFocus()
    {
        /*要素を指定してフォーカスクラスを作成*/
        focusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocsuObjList().ToArray(),
			UIFocusableComponent.OperationMode.NORMAL,
            this.gameObject);
    }

    List<GameObject> GetFocsuObjList()
    {
        List<GameObject> _list = new List<GameObject>();
        foreach(var _skillBar in skillBarList)
        {
            _list.Add(_skillBar.gameObject);
        }
        // The back button is the label's parent object.
        _list.Add(backButtonLabel.transform.parent.gameObject);
        _list.AddRange(skillDescPanel.GetFocusObjList());

        return _list;
    }
}
