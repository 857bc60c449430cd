/*
 * Shows a menu that sends the player to one of several equipment screens: upgrade, evolution,
 * arousal, element and type enhancement. Awake fills the labels from the string table, looks up an
 * optional help book and sets up focus. Start hides the panel until a character stats request
 * returns. If the level or reincarnation condition is met and this player has not seen the release
 * notice before, a notice is shown first. Clicks are handled in OnChildClick, and each choice
 * either destroys this menu or hides it while a child window is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 強化、進化、解放選択メニュークラス
/// </summary>
public class UpgradeUISelectMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_UpgradeButtonLabel;

    [SerializeField]
    private UILabel m_EvolutionButtonLabel;

    [SerializeField]
    private UILabel m_ArousaButtonLabel;

    [SerializeField]
    private UILabel m_ElementGranrButtonLabel;

    [SerializeField]
    private UILabel m_TypeEnhanceButtonLabel;

    [SerializeField]
    private UILabel m_CloseButtonLabel;

    /// <summary>
    /// Prefix of the PlayerPrefs key recording that the release notice was shown; the player number
    /// is appended, e.g. player 3 gives "REINCARNATION3".
    /// </summary>
    private const string RETURN_MENU = "REINCARNATION";

    /// <summary>
    /// Set by the first handled click and cleared each frame in Update, so only one click per frame
    /// is acted on.
    /// </summary>
    private bool m_isClick;

    [SerializeField]
    private GameObject m_helpBookButton;
    /// <summary>
    /// Stays null when no enabled help book is linked to this window, which keeps the help button
    /// hidden and makes ClickHelpBook do nothing.
    /// </summary>
    private HelpBookElement m_helpBookElement;

    /// <summary>
    /// Cleared while the release notice is open so the back key cannot close the menu behind it.
    /// </summary>
    private bool m_backKeyEnable = true;

    protected override void Awake()
    {
        base.Awake();

        // Game play is blocked and the main UI hidden while the menu is open; in this class only
        // ClickClose sets both back.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;

        SetText();

        m_isClick = false;

        SetHelpBookElement();

        SetFocus();
    }

    /// <summary>
    /// Runs as a coroutine so the panel can stay hidden across the network exchange in
    /// CheckEquipArousalRelease.
    /// </summary>
    private IEnumerator Start()
    {
        transform.SetLocalPosZ(0.0f);

        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // The callback runs only after any release notice has been closed, so the menu appears
        // behind nothing.
        yield return CheckEquipArousalRelease(() =>
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        });

        // Reactivating every child can show the help button again if it is one of them, so the
        // hide done in SetHelpBookElement is repeated here.
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IE_TITLE);
        m_UpgradeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IEBTN_STRENGTHEN);
        m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IEBTN_EVOLUTION);
        m_ArousaButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IEBTN_AROUSAL);
        m_ElementGranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IEBTN_ELEMENTGRANR);
        m_TypeEnhanceButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IEBTN_TYPEENHANCE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BTN_CLOSE);
    }

    private void SetHelpBookElement()
    {
        // The result is nullable, so it is checked for null and then unwrapped by the cast below.
        ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.UpgradeUISelectMenu);

        if (contentInviteElement == null)
        {
            m_helpBookButton.SetActive(false);
            return;
        }

        ContentInviteElement element = (ContentInviteElement)contentInviteElement;

        if (!element.isEnable)
        {
            m_helpBookButton.SetActive(false);
            return;
        }

        m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.help_book_id);

        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// コンポーネントがクリックされたとき
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // A second click in the same frame is ignored, so two windows cannot be opened from one
        // menu.
        if (m_isClick)
            return;

        m_isClick = true;

        string name = component.name;

        switch (name)
        {
            case "EvolutionButton":
                ClickEvolution();
                break;
            case "UpgradeButton":
                ClickUpgrade();
                break;
            case "ArousaButton":
                ClickArousal();
                break;
            case "ElementGranrButton":
                gameObject.SetActive(false);
                // The menu is hidden instead of destroyed, so it can return when the element
                // window reports its result.
                ElementGranrWindow.Create((GameConstants.WindowResult res) => {
                    // A None result closes this menu as well; any other result returns to it.
                    if(res == GameConstants.WindowResult.None)
                    {
                        ClickClose();
                    }
                    gameObject.SetActive(true);
                });
                break;
            case "TypeEnhanceButton":
                ClickTypeEnhance();
                break;
            case "CloseButton":
                ClickClose();
                break;
            case "HelpBookButton":
                ClickHelpBook();
                break;
        }
    }

    void Update()
    {
        m_isClick = false;
    }

    /// <summary>
    /// Ignored while the release notice is open.
    /// </summary>
    public override void OnBackKey()
    {
        if(m_backKeyEnable)
        {
            ClickClose();
        }
    }

    /// <summary>
    /// 進化が押されたとき
    /// </summary>
    private void ClickEvolution()
    {
        // The new window is created before this menu is destroyed; the returned object is not used
        // afterward.
        GameObject windowObj = (GameObject)Instantiate(Resources.Load(GameConstants.PREFAB_EQUIP_EVOLUTION_MENU));
        Destroy(gameObject);
    }

    /// <summary>
    /// 強化が押されたとき
    /// </summary>
    private void ClickUpgrade()
    {
        GameObject windowObj = (GameObject)Instantiate(Resources.Load(GameConstants.PREFAB_EQUIP_UPGRADE_MENU));
        Destroy(gameObject);
    }

    /// <summary>
    /// 覚醒が押されたとき
    /// </summary>
    private void ClickArousal()
    {
        EquipArousalManager.Create();
        Destroy(gameObject);
    }

    /// <summary>
    /// タイプ強化が押されたとき
    /// </summary>
    private void ClickTypeEnhance()
    {
        EquipTypeEnhanceManager.Create();
        Destroy(gameObject);
    }

    /// <summary>
    /// 閉じるが押されたとき
    /// </summary>
    private void ClickClose()
    {
        // Undoes the flags set in Awake before the menu is removed.
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;

        Destroy(gameObject);
    }

    /// <summary>
    /// ヘルプメニューが押されたとき
    /// </summary>
    private void ClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        gameObject.SetActive(false);
        // The menu is hidden while the help content is shown and reactivated from its callback,
        // whatever the result.
        HelpContentExec helpContentExec = HelpContentExec.Create((bool res) => 
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /// <summary>
    /// 項目へのフォーカスをセットする
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// フォーカスするオブジェクトのリストを取得する
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusable_objects = new List<GameObject>();
        // The focus targets are the buttons that hold the labels, not the labels themselves; the
        // help button is not included.
        focusable_objects.Add(m_UpgradeButtonLabel.transform.parent.gameObject);
        focusable_objects.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
        focusable_objects.Add(m_ArousaButtonLabel.transform.parent.gameObject);
        focusable_objects.Add(m_ElementGranrButtonLabel.transform.parent.gameObject);
        focusable_objects.Add(m_TypeEnhanceButtonLabel.transform.parent.gameObject);
        focusable_objects.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return focusable_objects;
    }


    /// <summary>
    /// アイテムのボタンを解放する処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckEquipArousalRelease(Action dst)
    {
        ChrStatResponsePacket chrStatPacket = null;

        // Waits for the stats reply and keeps it for the level checks below.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ret) =>
        {
            chrStatPacket = ret;
        }, new ChrStatRequestPacket());

        ConstElement constValue = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.Value.EQUIPARO_HELP_BOOK_LEVEL);

        int helpBtnPermissionLv;
        // A missing constant or an empty first value falls back to the built-in threshold.
        if (constValue != null && !string.IsNullOrEmpty(constValue.value[0]))
        {
            helpBtnPermissionLv = int.Parse(constValue.value[0]);
        }
        else
        {
            helpBtnPermissionLv = 55;
        }

        // Either condition is enough: reaching the level threshold, or having reincarnated at
        // least once. For example, with the fallback of 55, a level 60 character qualifies, and so
        // does a level 10 character with one reincarnation.
        if (chrStatPacket.inBaseLv >= helpBtnPermissionLv || chrStatPacket.inReincarnationCount > 0)
        {
            int rebirthCount = 0;
            string countKey = RETURN_MENU + PlayerController.inst.fieldPlayer.playerNo;

            // -1 is returned only when the key has never been stored, which marks the notice as
            // not yet shown for this player.
            rebirthCount = PlayerPrefs.GetInt(countKey, -1);

            if (rebirthCount == -1)
            {
                m_backKeyEnable = false;
                var okwindow = OkWindowExec.CreateLabelScrollMenu(
                    (bool res) => { }, 
                    StringTable.GetStringTable(StringTable.TableData.IEBTN_AROUSAL),
                    StringTable.GetStringTable(StringTable.TableData.IEMESSE_RELEASE_SUB));
                // Polls once per frame until the notice window is gone.
                while (okwindow != null && okwindow.gameObject != null) {
                    yield return null;
                }

                m_backKeyEnable = true;
                // Stored after the notice closes, so it is not shown to this player again.
                PlayerPrefs.SetInt(countKey, 1);
            }
        }

        // Called on every path, so the menu's children are always shown again.
        dst();
    }
}
