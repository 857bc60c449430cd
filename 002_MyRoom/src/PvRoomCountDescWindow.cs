/*
 * Shows a one-time explanation window with a checkbox, and its collider is sized to the whole UI
 * root. Awake registers vertical focus over the checkbox and the close-back child. Start positions
 * the window and fills the title, message and checkbox texts from text dictionary entries 19 to
 * 21. Closing the window with the box checked stores 1 in PlayerPrefs under a per-player key, then
 * destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回数判定説明をするプリザンター初回表示
/// ランキング更新によるゲームカウント不正防止のための回数指定機能の実装にあたって確認とオプション機能をならばせたUIクラス
/// </summary>
public class PvRoomCountDescWindow : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel = null;
    [SerializeField]
    UILabel m_MessageLbel = null;
    [SerializeField]
    BoxCollider m_Collider = null;
    [SerializeField]
    UICheckbox m_CheckBox = null;
    [SerializeField]
    UILabel m_CheckBoxLabel = null;

    // -------------
    // Unityメソッド
    // -------------
    void Awake()
    {
        base.Awake();

        // フォーカスを設定する
        SetFocus();
    }

    void Start()
    {
        var pvuiinst = PvRoomWindowManager.inst;
        // コライダーのサイズを画面いっぱいに設定
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1);

        // ウィンドウの自身の位置を調節
        this.transform.localPosition = new Vector3(0, 0, -600);

        // テキストを代入
        m_TitleLabel.text = pvuiinst.m_TextDict[19];
        m_MessageLbel.text = pvuiinst.m_TextDict[20];
        m_CheckBoxLabel.text = pvuiinst.m_TextDict[21];
    }

    // ----------------
    // UiPanelControll
    // ----------------
    public override void OnChildClick(GameObject component)
    {
        // Only "button_close" is handled; clicks on any other child fall through the switch and do
        // nothing.
        if (component.name == null) return;

        switch (component.name)
        {
            //閉じるボタン選択時
            case "button_close":
                //チェックが入っていたらプレイヤープレファレンスにチェックの保存
                if (m_CheckBox.isChecked)
                {
                    // The key is the enum's integer value as text followed by the player number.
                    // If the enum value were 3 and the player number 1234, the key would be
                    // "31234", so each player on the device keeps a separate setting.
                    PlayerPrefs.SetInt(
                        ((int)PvRoomWindowManager.PlayerPrefsKey.FIRST_COUNT_WINDOE_SHOW_CHECK).ToString()
                        + NetManager.inst.mainPlayer.playerNo,
                        1);

                }

                // ウィンドウを破棄する
                Object.Destroy(this.gameObject);
                // When the box is unchecked, nothing is saved and the window is only destroyed.
                break;
        }
    }

    // -------
    // private
    // -------
    private void SetFocus()
    {
        List<GameObject> focusObjects = new List<GameObject>();

        // 項目を追加する
        focusObjects.Add(m_CheckBox.gameObject);
        // The prefab needs a direct child whose name matches CLOSE_BACK. If Find returns null,
        // reading .gameObject throws.
        focusObjects.Add(this.transform.Find(PvRoomWindowManager.UIObjName.CLOSE_BACK.ToString()).gameObject);

        // 上下移動でフォーカスを設定する
        UIFocusableComponent.CreateAndSetFocus(focusObjects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
    }
}
