/*
 * Sets up the title screen's menu list once, in Awake. It writes localised text onto each known
 * button and removes buttons that platform settings switch off. It then stacks the remaining
 * buttons vertically and stretches the background to fit. The name-to-text lookup is a static
 * dictionary, built by the first instance and shared by all later ones. Removed buttons stay in
 * m_Buttons as null slots, so both the layout pass and any caller of GetButtons have to skip
 * nulls.
 */
using System.Collections.Generic;

using UnityEngine;







public class TitleMenuListExec : MonoBehaviour
{
    /// <summary>
    /// NGUI inline colour markup, put in front of the Twitter link text so that only that label
    /// shows in this colour.
    /// </summary>
    const string LIGHTBLUE_COLOR = "[00FFFF]";

    [SerializeField]
    GameObject[] m_Buttons;
    [SerializeField]
    UISlicedSprite m_BackGround;

    /// <summary>
    /// Maps a button's GameObject name to a case number in the switch below. A name that is not in
    /// the table leaves that button's text unchanged.
    /// </summary>
    private static Dictionary<string, int> _buttonTxtTable;

    void Awake()
    {
        int index = 0;
        while (index < this.m_Buttons.Length)
        {
            string key = this.m_Buttons[index].name;
            if (key != null)
            {
                // The table is filled lazily on first use and never rebuilt. Its twelve entries
                // must stay in step with the case numbers 0 to 11 in the switch.
                if (_buttonTxtTable == null)
                {
                    _buttonTxtTable = new Dictionary<string, int>(12);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonOperationGuide", 0);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonBuyKarats", 1);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonInformation", 2);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonTermsOfUseExec", 3);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonTransition", 4);
                    _buttonTxtTable.Add("TitleMenuList/Menu/CouponLink", 5);
                    _buttonTxtTable.Add("TitleMenuList/Menu/URLCheckBonus", 6);
                    _buttonTxtTable.Add("TitleMenuList/Menu/RewardWindow", 7);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonAchievement_KaratBoard_1", 8);
                    _buttonTxtTable.Add("TitleMenuList/Menu/Ranking", 9);
                    _buttonTxtTable.Add("TitleMenuList/Menu/ButtonWorldBossExec", 10);
                    _buttonTxtTable.Add("TitleMenuList/Menu/TwitterLink", 11);
                }
                if (_buttonTxtTable.TryGetValue(key, out var value))
                {
                    switch (value)
                    {
                        case 0:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.MENU_TITLE_OPERATION_GUIDE));
                            break;
                        case 1:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_RELEASE_BUY_KARATS));
                            break;
                        case 2:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_INFORMATION));
                            break;
                        case 3:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_TERMSOFUSE));
                            break;
                        case 4:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_TRANSITION_ID));
                            break;
                        case 5:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_COUPON_SETTING));
                            break;
                        case 6:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_URLCHECKBONUS));
                            break;
                        case 7:
                            ButtonLabel_SetText(m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_REWARDS_HISTORY));
                            break;
                        case 8:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_ACHIEVEMENT_RANKING));
                            break;
                        case 9:
                            ButtonLabel_SetText(this.m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.BTN_RANKING));
                            break;
                        case 10:
                            ButtonLabel_SetText(m_Buttons[index], StringTable.GetStringTable(StringTable.TableData.WORLD_BOSS_TITLE));
                            break;
                        case 11:
                            // The colour tag is joined onto the text before it is set, so the
                            // label must have markup enabled for the tag to take effect.
                            ButtonLabel_SetText(this.m_Buttons[index], LIGHTBLUE_COLOR + StringTable.GetStringTable(StringTable.TableData.LINK_TWITTER));
                            break;
                    }
                }
            }
            index++;
        }

        // This second pass can destroy buttons, so it runs after the labelling pass. It matches
        // the names exactly, and each removal also depends on the
        // IgnoreTorrelixSettingIgnoreButton override being false.
        for (int i = 0; i < this.m_Buttons.Length; i++)
        {
            if (this.m_Buttons[i].name == null)
            {
                continue;
            }
            switch (this.m_Buttons[i].name)
            {
                case "ButtonTitleSetting/MenuButtons/ButtonFriendSerialCode/ButtonFriendSerialCode":
                    if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreFriendCode == true &&
                        TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == false)
                    {
                        Destroy(m_Buttons[i]);
                        // Destroy only takes effect at the end of the frame. Without nulling the
                        // slot here, the count below would still include this button.
                        m_Buttons[i] = null;
                    }
                    break;
                case "TitleMenuList/Menu/ButtonTransition":
                    // On iPhone the transition button is removed in every case. On other platforms
                    // it is removed only when the platform setting asks for it and the override is
                    // off.
                    if ((Application.platform == RuntimePlatform.IPhonePlayer) ||
                        (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreSerialCode == true &&
                        TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == false))
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "ButtonTitleSetting/MenuButtons/ButtonAffiliater/ButtonAffiliate":
                    if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreUserAffiliate == true &&
                        TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == false)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "ButtonTitleSettingGoldManager":
                    // Removed when either the platform setting or the shop manager's own flag says
                    // to ignore the shop.
                    if ((TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == true || AcShopManager.ignore_ac_shop) &&
                        TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == false)
                    {
                        Destroy(m_Buttons[i]);
                        m_Buttons[i] = null;
                    }
                    break;
                case "ButtonTradeExecAppBar":
                    ButtonLabel_SetText(this.m_Buttons[i], StringTable.GetStringTable(StringTable.TableData.BTN_TRADE));
                    break;
                case "ButtonLineCoupon":
                    // This button is removed on every platform, with no setting checked.
                    Destroy(m_Buttons[i]);
                    m_Buttons[i] = null;
                    break;
            }
        }

        // Counts only the surviving, non-null buttons, which sets both the row height and the
        // background size.
        int count = 0;
        foreach (GameObject button in this.m_Buttons)
        {
            if (button == null)
            {
                continue;
            }
            count++;
        }
        if (count > 0)
        {
            // Rows share a total height of 500, but each is at most 100 tall. Three buttons give
            // height 100 and margin 0, while eight give height 62.5 and margin 37.5.
            float height = 500f / Mathf.Max(5, count);
            float margin = 100f - height;
            int placed = 0;
            foreach (GameObject button in this.m_Buttons)
            {
                if (button == null)
                {
                    continue;
                }
                placed++;
                Vector3 position = button.transform.localPosition;
                // Buttons are placed top-down in array order, and the last one sits at y 0. With
                // three buttons the rows land at 200, 100 and 0.
                position.y = height * (count - placed);
                button.transform.localPosition = position;
            }
            Vector3 scale = this.m_BackGround.transform.localScale;
            // Three buttons give a background height of 300. Eight give 500 plus 37.5, which is
            // 537.5.
            scale.y = height * count + margin;
            this.m_BackGround.transform.localScale = scale;
        }
        else
        {
            // When every button was removed, the background sprite component is destroyed instead
            // of being resized.
            Destroy(this.m_BackGround);
        }
    }
    /// <summary>
    /// Searches only the direct children of the button for one named TEXT_BODY that carries a
    /// UILabel. It stops at the first such label, and if none is found the text is dropped.
    /// </summary>
    void ButtonLabel_SetText(GameObject _gameObject, string _text)
    {
        //子オブジェクトにTEXT_BODYというオブジェクトがあるか
        for (int i = 0; i < _gameObject.transform.childCount; i++)
        {
            Transform t = _gameObject.transform.GetChild(i);
            if (t.name == "TEXT_BODY")
            {
                UILabel label = t.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = _text;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the same array that Awake edited, so slots for removed buttons are null.
    /// </summary>
    public GameObject[] GetButtons()
    {
        return m_Buttons;
    }
}
