/*
 * A menu panel that, once awake, turns off gameplay and hides the main UI, fills its labels from
 * the string table, looks up an optional help book entry, and sets focus on three of its buttons.
 * Clicks are routed by the clicked child's name: the two dungeon buttons load and spawn a
 * follow-up menu prefab and hand it this panel's NPC element, and the close button turns gameplay
 * and the main UI back on. Every handled click except the help book one destroys this panel. A
 * flag that Update clears each frame lets only the first click in a frame through.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベントダンジョン（冒険スピリット）
/// </summary>
public class DungeonSelectMenu : UiPanelControl
{
    [Header("タイトル")]
    [SerializeField]
    private UILabel m_TitleLabel;

    [Header("進化・強化スポット")]
    [SerializeField]
    private UILabel m_EvoDungeonButtonLebel;

    [Header("挑戦スポット")]
    [SerializeField]
    private UILabel m_ChallengeDungeonButtonLebel;

    [Header("「戻る」ボタンのラベル")]
    [SerializeField]
    private UILabel m_CloseButtonLabel;

    [Header("ヘルプブックボタン")]
    [SerializeField]
    private GameObject m_helpBookButton;

    private NPCElement _npcElement;

    public virtual NPCElement npcElement
    {
        get { return _npcElement; }
        set
        {
            _npcElement = value;
            // SetText puts only the common string on this label; assigning an NPC element replaces
            // it with the campaign text for that NPC followed by the common string.
            m_ChallengeDungeonButtonLebel.text = RoutineCampaignUtil.GetCampaignNPCText(value)
                + StringTable.GetStringTable(StringTable.TableData.STRING_COMMON);
        }
    }
    private HelpBookElement m_helpBookElement;

    private bool m_isClick;

    protected override void Awake()
    {
		base.Awake();
        // Both of these flags stay set until ClickClose or OnBackKey resets them.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;

        SetText();
        SetHelpBookElement();

        m_isClick = false;

        SetFocus();
    }

    //文字列の設定
    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_UI_EVODUNGEONMENU);
        m_EvoDungeonButtonLebel.text = StringTable.GetStringTable(StringTable.TableData.ST_UI_EVODUNGEONBUTTON);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_SYSTEM_MENU);

        m_ChallengeDungeonButtonLebel.text = StringTable.GetStringTable(StringTable.TableData.STRING_COMMON);
    }

    /// <summary>ヘルプボタン用の要素を取得</summary>
    private void SetHelpBookElement()
    {
        ContentInviteData contentInviteData = GlobalResources.GLOBAL_RESOURCES.contentInviteData;
        ContentInviteElement? element = contentInviteData.Find(UiWindowNameEnum.DungeonSelectMenu);

        // With no invite entry, or a disabled one, the button is hidden and m_helpBookElement
        // stays null, so ClickHelpBookButton returns without doing anything.
        if (element == null || !element.Value.isEnable)
        {
            m_helpBookButton.SetActive(false);
            return;
        }
        if (m_helpBookElement == null)
        {
            m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // 同一フレーム内の多重クリックは無視する
        if (m_isClick)
        {
            return;
        }
        m_isClick = true;

        // A name that matches none of the branches returns early, so the panel is not destroyed,
        // though m_isClick stays true until the next Update.
        string name = component.name;

        if (name == "BTN-00")
        {
            ClickEvoDungeonButton();
        }
        else if (name == "BTN-10")
        {
            ClickChallengeDungeonButton();
        }
        else if (name == "CloseButton")
        {
            ClickClose();
        }
        else if (name == "HelpBookButton")
        {
            ClickHelpBookButton();
        }
        else
        {
            return;
        }

        // ヘルプブック以外はメニューを閉じる
        if (component.name != "HelpBookButton")
        {
            // The help book branch keeps the panel alive, because ClickHelpBookButton only hides
            // it and shows it again later.
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        // Clearing the flag each frame means a click is blocked only for the rest of the frame it
        // came in.
        m_isClick = false;
    }

    //進化ボタンを押したときの処理
    private void ClickEvoDungeonButton()
    {
        GameObject prefab = Resources.Load("UI/Prefabs/DungeonSelect/EvolutionDungeonMenu") as GameObject;    // 冒険スピリットエボMenu
        GameObject resObj = Instantiate(prefab);

        EvolutionDungeonMenuManager evol = resObj.GetComponent<EvolutionDungeonMenuManager>();
        // The spawned menu gets the same NPC element, so it can show the same campaign context.
        evol.npcElement = npcElement;
    }

    //挑戦ボタンを押したときの処理
    private void ClickChallengeDungeonButton()
    {
        GameObject prefab = Resources.Load("UI/Prefabs/DungeonSelect/ChallengeDungeonMenu") as GameObject;
        GameObject resObj = Instantiate(prefab);

        ChallengeDungeonMenuManager challenge = resObj.GetComponent<ChallengeDungeonMenuManager>();
        challenge.npcElement = npcElement;
    }
    //メインメニューを押したときの処理
    private void ClickClose()
    {
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
    }

    private void ClickHelpBookButton()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        // The panel is hidden while the help content is open, and the callback shows it again
        // whatever result it receives.
        gameObject.SetActive(false);
        HelpContentExec content = HelpContentExec.Create((bool res) => {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    public override void OnBackKey()
    {
        ClickClose();
        // The back key does the same as the close button: it restores gameplay and the main UI,
        // then removes the panel.
        Destroy(gameObject);
    }

    //フォーカスをセットする
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    //フォーカスをセットする要素のリストを取得
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        
        // Each focus target is the parent of a button label, added in the order evo, challenge,
        // close; the help book button is not in the list.
        list.Add(m_EvoDungeonButtonLebel.transform.parent.gameObject);
        list.Add(m_ChallengeDungeonButtonLebel.transform.parent.gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return list;
    }
}
