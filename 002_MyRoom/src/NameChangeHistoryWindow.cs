/*
 * Fills a scrollable window with a player's name changes, oldest first. Create instantiates the UI
 * and starts the InitializeInternal coroutine. That coroutine sets the title, back label and
 * original name, then adds one bar per entry, one per frame, before repositioning the grid.
 * OnChildClick deactivates the window whatever the target, and the back key routes there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 名前変更履歴ウィンドウ
/// </summary>
public class NameChangeHistoryWindow : UiPanelControl
{
    // ラベル
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _baseNameLabel;
    [SerializeField]
    private UILabel _backButtonLabel;

    // スクロールリスト
    [SerializeField]
    private ScrollBarPanel_lambda _scrollBarPanel;

    // バーのプレハブ
    [SerializeField]
    private GameObject _barPrefab;

    // 戻るボタン
    [SerializeField]
    private GameObject _backButton;

    protected virtual UILabel titleLabel { get { return _titleLabel; } }
    protected virtual UILabel baseNameLabel { get { return _baseNameLabel; } }
    protected virtual UILabel backButtonLabel { get { return _backButtonLabel; } }
    protected virtual ScrollBarPanel_lambda scrollBarPanel { get { return _scrollBarPanel; } }
    protected virtual GameObject barPrefab { get { return _barPrefab; } }
    protected virtual GameObject backButton{ get { return _backButton; } }

    /// <summary>生成して起動/// </summary>
    public static NameChangeHistoryWindow Create(ChangeNameGetHistoryResponse response)
    {
        // Create returns as soon as the coroutine starts, so bars may still be arriving when the
        // caller begins waiting.
        GameObject gameObject = CommonApiBase.CreateUi(null, Module.gxl<string>(1494779923u));
        NameChangeHistoryWindow component = gameObject.GetComponent<NameChangeHistoryWindow>();
        component.Initialize(response);
        return component;
    }

    protected virtual Coroutine Initialize(ChangeNameGetHistoryResponse response)
    {
        return StartCoroutine(InitializeInternal(response));
    }

    protected virtual IEnumerator InitializeInternal(ChangeNameGetHistoryResponse response)
    {
        NameChangeHistoryBar item = null;

        //名前変更履歴の長さ
        if (response.count > 0)
        {
            //タイトル
            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_HISTORY_TITLE);

            //戻るボタン
            backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_HISTORY_BACK);

            // items refers to the same array as response.name_histroy, so the in-place sort also
            // reorders the entries read in the loop below.
            var items = response.name_histroy;

            //時系列に並び替え
            Array.Sort(items, (ChangeNameGetHistoryResponse.NameHistory item1, ChangeNameGetHistoryResponse.NameHistory item2) =>
            {
                // This sorts ascending by timestamp. For timestamps 300 and 100 the result is 200,
                // which is positive, so the entry at 100 sorts first and items[0] holds the
                // earliest change, whose old_name is the original name.
                return item1.timestamp - item2.timestamp;
            });

            //元の名前
            baseNameLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_HISTORY_BASE_NAME), items[0].old_name);

            //変更後の名前
            string central_name_string = StringTable.GetStringTable(StringTable.TableData.CHANGE_NAME_HISTORY_CENTRAL_NAME);

            //履歴数に応じてグリッドを渡す
            for (int response_it = 0; response_it < items.Length; response_it++)
            {
                var data = response.name_histroy[response_it];

                item = CommonApiBase.CreatePreUI(barPrefab, scrollBarPanel.BarRoot.transform).GetComponent<NameChangeHistoryBar>();
                item.dateSeconds = data.timestamp;
                item.nameText = string.Format(central_name_string, data.new_name);
                item.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = scrollBarPanel.draggablePanel;

                scrollBarPanel.AddBar(item.gameObject);

                // Yielding after each bar spreads creation over frames, one bar per frame.
                yield return null;
            }
        }

        //リポジション
        scrollBarPanel.BarRoot.Reposition();
    }

    protected override void Awake()
    {
        AddRedirectComponentToAllChild(gameObject);
        inputEvent += () =>
        {
            BackEvent();
        };
    }

    public override void OnBackKey()
    {
        OnChildClick(backButton);
    }

    public override void OnChildClick(GameObject target)
    {
        // Hiding rather than destroying lets the waiting NameChangeHistory coroutine see
        // activeSelf turn false and destroy the window itself.
        gameObject.SetActive(false);
    }
}
