/*
 * A yes/no dialog made from a UI prefab under the UI root. Create stores the caller's bool
 * callback, Awake fills the labels with default texts from the string table and moves focus onto
 * the two buttons, and SetText can replace those texts later. A Yes click reports true, and a No
 * click or the back key reports false; the window then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ACShopMoneyLessWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_YesLabel;
    [SerializeField]
    private UILabel m_NoLabel;
    [SerializeField]
    private UILabel m_MsgLabel;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UISprite m_ModalBack;
    System.Action<bool> m_Func;

    //サイズ設定用
    public UISprite ModalBack { get { return m_ModalBack; } }
    //結果渡し用
    public System.Action<bool> ResultFunc { get { return m_Func; } set { m_Func = value; } }

    public static ACShopMoneyLessWindow Create(System.Action<bool> dst)
    {
        var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, StringTable.UI_COMMON_SET_M_ACSHOP_MONEY_LESS_WINDOW);
        var instance = go.GetComponent<ACShopMoneyLessWindow>();
        // Clicks and the back key call the callback with no null check, so dst must not be null.
        instance.ResultFunc = dst;
        return instance;
    }
    protected override void Awake()
    {
        base.Awake();
        m_YesLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_GACHA_CONFIRM_YES);
        m_NoLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_GACHA_CONFIRM_NO);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.PARSER_ACSHOP_CONFIRM_M_BACK_SHOP_MSG);
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_GACHA_CHIP);
        SetFocus();
    }
    //外部より設定
    public void SetText(string title, string msg, string yestext, string notext)
    {
        m_TitleLabel.text = title;
        m_MsgLabel.text = msg;
        m_YesLabel.text = yestext;
        m_NoLabel.text = notext;
    }

    public override void OnChildClick(GameObject component)
    {
        // Buttons are told apart only by their GameObject name, so clicks on any other child do
        // nothing.
        var ActionName = component.name;
        if (ActionName != null)
        {
            if (string.Equals(ActionName, VALUE.COMMON_BUTTION_NAME_NO))
            {
                // The callback runs before Destroy, so it can still reach this window during the
                // call.
                m_Func(false);
                Destroy(gameObject);
            }
            else if (string.Equals(ActionName, VALUE.COMMON_BUTTION_NAME_YES))
            {
                m_Func(true);
                Destroy(gameObject);
            }
        }
    }

    void SetFocus()
    {
        List<GameObject> list = new List<GameObject>();

        // The focus targets are the labels' parent objects, which are the buttons themselves.
        list.Add(m_YesLabel.transform.parent.gameObject);
        list.Add(m_NoLabel.transform.parent.gameObject);

        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
    public override void OnBackKey()
    {
        // The back key counts as No and reports false.
        m_Func(false);
        Destroy(gameObject);
    }
}
