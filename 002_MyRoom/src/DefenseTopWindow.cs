/*
 * Runs the defense lobby top window. It builds a fixed pool of ten room bars once, filters the
 * room list it is given by whether each room has a password, and pages the filtered rooms into
 * those bars. SetRoomInfos stores the full list and applies the password checkbox filter. Toggling
 * the checkbox reruns that filter, and the page control is handed the page renderer as its update
 * callback. Button presses, the back key and room bar clicks are not acted on here; they are
 * re-raised as public UnityEvents for an owner to subscribe to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DefenseTopWindow : UiPanelControl
{
	/// <summary>
	/// Size of the bar pool and also the number of rooms shown per page.
	/// </summary>
	private const int MaxBarCount = 10;
    [SerializeField]
    private UILabel _leftTitleLabel;
    private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

    [SerializeField]
    private UILabel _rightTitleLabel;
    private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

    [SerializeField]
    private UILabel _joinTicketLabel;
    private UILabel joinTicketLabel { get { return _joinTicketLabel; } }

    [SerializeField]
    private UILabel _joinTicketTimeLabel;
    private UILabel joinTicketTimeLabel { get { return _joinTicketTimeLabel; } }

    [SerializeField]
    private UILabel _joinTicketDescLabel;
    private UILabel joinTicketDescLabel { get { return _joinTicketDescLabel; } }

    [SerializeField]
    private UILabel _ticketButtonLabel;
    private UILabel ticketButtonLabel { get { return _ticketButtonLabel; } }

    [SerializeField]
    private UILabel _createButtonLabel;
    private UILabel createButtonLabel { get { return _createButtonLabel; } }

    [SerializeField]
    private UILabel _rankingButtonLabel;
    private UILabel rankingButtonLabel { get { return _rankingButtonLabel; } }

    [SerializeField]
    private UILabel _closeButtonLabel;
    private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    [SerializeField]
    private UILabel _updateButtonLabel;
    private UILabel updateButtonLabel { get { return _updateButtonLabel; } }

    [SerializeField]
    private GameObject _helpBookButton;
    private GameObject helpBookButton { get { return _helpBookButton; } }

    [SerializeField]
    private GameObject _ticketButton;
    private GameObject ticketButton { get { return _ticketButton; } }

    [SerializeField]
    private GameObject _createButton;
    private GameObject createButton { get { return _createButton; } }

    [SerializeField]
    private GameObject _rankingButton;
    private GameObject rankingButton { get { return _rankingButton; } }

    [SerializeField]
    private GameObject _updateButton;
    private GameObject updateButton { get { return _updateButton; } }

    [SerializeField]
    private GameObject _closeButton;
    private GameObject closeButton { get { return _closeButton; } }

    [SerializeField]
    private BarPageControl _barPageControl;
    private BarPageControl barPageControl { get { return _barPageControl; } }

    [SerializeField]
    private UIGrid _barRoot;
    private UIGrid barRoot { get { return _barRoot; } }

    [SerializeField]
    private UIDraggablePanel _dragPanel;
    private UIDraggablePanel dragPanel
    {
        get { return _dragPanel; }
    }

    [SerializeField]
    private UICheckbox _passRoomCheckBox;
    private UICheckbox passRoomCheckBox
    {
        get { return _passRoomCheckBox; }
    }

    /// <summary>
    /// Pooled bars created once in CreateBar and reused for every page; they are never destroyed or
    /// added to.
    /// </summary>
    private DefenseRoomBar[] roomBars { get; set; }
    /// <summary>
    /// Unfiltered list last passed to SetRoomInfos; null until then.
    /// </summary>
    private PvpRoomInfo[] allRoomInfos { get; set; }
    /// <summary>
    /// Subset of allRoomInfos matching the checkbox state. Null means no list has been received
    /// yet, which is a different case from an empty filter result.
    /// </summary>
    private PvpRoomInfo[] dispRoomInfos { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Must run before SetFocus, because GetFocusObjList reads roomBars.
        CreateBar();

        // The checkbox and the page control both end in UpdateRoomInfoPage, so any change of
        // filter or page redraws the bars.
        passRoomCheckBox.onStateChange += UpdateCheckBox;
        barPageControl.UpdateFunc = UpdateRoomInfoPage;

        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadListTitle);
        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyCreateRoomTitle);
        joinTicketLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadRequiredReward);
        joinTicketDescLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadAttendReward);
        ticketButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadPurchaseReward);
        createButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyCreateRoom);
        rankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadRanking);

        updateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DefenseLobbyDefenseSquadRename);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ExitWindow);
        // Runs last so the focus list sees the bars just created.
        SetFocus();
    }

    /// <summary>
    /// Matches the clicked child against each serialized button and raises that button's event. A
    /// child that matches none is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if( component == createButton )
        {
            onClickCreate.Invoke();
        }
        else if (component == rankingButton)
        {
            onClickRanking.Invoke();
        }
        else if (component == closeButton)
        {
            onClickClose.Invoke();
        }
        else if (component == updateButton)
        {
            onClickUpdate.Invoke();
        }
        else if(component == helpBookButton)
        { 
            onClickHelpbook.Invoke();
        }
        else if(component == ticketButton)
        { 
            onClickTicket.Invoke();
        }
    }

    /// <summary>
    /// The back key behaves exactly like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        onClickClose.Invoke();
    }
    
    /// <summary>
    /// Instantiates MaxBarCount copies of the bar prefab under the grid, hidden until a page fills
    /// them. Each bar's click is forwarded to onClickRoom, so subscribers get the room from
    /// whichever bar was pressed.
    /// </summary>
    private void CreateBar()
    {
        GameObject barObj = (GameObject)Resources.Load(Bundles.UI.DefenseRoomBar.PrefabPath);
        roomBars = new DefenseRoomBar[MaxBarCount];
        for (int i = 0; i < MaxBarCount; i++)
        {
            roomBars[i] = CommonApiBase.CreatePreUI(barObj, barRoot.transform).GetComponent<DefenseRoomBar>();
            roomBars[i].gameObject.SetActive(false);
            roomBars[i].onClick.AddListener(onClickRoom.Invoke);
        }
    }

    /// <summary>
    /// Inserts remainCount into the localized time-left format string.
    /// </summary>
    public void SetStamina(int remainCount)
    {
        joinTicketTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DefenseLobbyTimeLeft), remainCount);
    }
    
    public ClickEvent onClickCreate { get { return _onClickCreate; } }
    private ClickEvent _onClickCreate = new ClickEvent();
    
    public ClickEvent onClickRanking { get { return _onClickRanking; } }
    private ClickEvent _onClickRanking = new ClickEvent();

    public ClickEvent onClickClose { get { return _onClickClose; } }
    private ClickEvent _onClickClose = new ClickEvent();

    public ClickEvent onClickUpdate { get { return _onClickUpdate; } }
    private ClickEvent _onClickUpdate = new ClickEvent();

    public ClickEvent onClickHelpbook { get { return _onClickHelpbook; } }
    private ClickEvent _onClickHelpbook = new ClickEvent();

    public ClickEvent onClickTicket { get { return _onClickTicket; } }
    private ClickEvent _onClickTicket = new ClickEvent();

    /// <summary>
    /// Raised with the room of the clicked bar; subscribe to this rather than to individual bars.
    /// </summary>
    public RoomClickEvent onClickRoom { get { return _onClickRoom; } }
    private RoomClickEvent _onClickRoom = new RoomClickEvent();

    public class ClickEvent : UnityEngine.Events.UnityEvent { }
    public class RoomClickEvent : UnityEngine.Events.UnityEvent<PvpRoomInfo> { }
    public class PassCheckBoxClickEvent : UnityEngine.Events.UnityEvent<bool> { }

    /// <summary>
    /// Replaces the full list and refilters it using the checkbox's current state, so a caller can
    /// pass null to return to the "no list" display.
    /// </summary>
    public void SetRoomInfos( PvpRoomInfo[] infos )
    {
        allRoomInfos = infos;
        UpdateCheckBox(passRoomCheckBox.isChecked);
    }

    /// <summary>
    /// pageIdx is 1-based. Each bar gets one room, or is cleared and hidden, and then the grid is
    /// laid out again.
    /// </summary>
    private void UpdateRoomInfoPage(int pageIdx)
    {
        // No list yet: only the first bar is shown, in its no-label state, and the rest are
        // cleared.
        if( dispRoomInfos == null )
        {
            roomBars[0].gameObject.SetActive(true);
            roomBars[0].SetNonLabel();

            for( int i = 1; i < MaxBarCount; ++i )
            {
                roomBars[i].element = null;
                roomBars[i].gameObject.SetActive(false);
            }
        }
        else if( dispRoomInfos.Length == 0 )
        {
            // A list exists but no room matches the filter: every bar is hidden.
            for( int i = 0; i < MaxBarCount; ++i )
            {
                roomBars[i].element = null;
                roomBars[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Example: with 23 filtered rooms, page 2 starts at 10 and fills all ten bars with
            // rooms 10 to 19. Page 3 starts at 20 and fills bars 0 to 2 with rooms 20 to 22.
            int startIdx = (pageIdx - 1) * MaxBarCount;
            int num = 0;

            for( int i = startIdx; i < dispRoomInfos.Length; ++i,++num )
            {
                // Stops once all ten bars are filled, even if more rooms remain.
                if( num >= MaxBarCount )
                {
                    break;
                }

                roomBars[num].element = dispRoomInfos[ i ];
                roomBars[num].gameObject.SetActive(true);
            }

            // Clears whichever bars were not reached. In the page 3 example above, these are bars
            // 3 to 9.
            for( int i = num; i < MaxBarCount; ++i )
            {
                roomBars[i].element = null;
                roomBars[i].gameObject.SetActive(false);
            }
        }

        // Re-lays out only the active bars, then drags the list back to the top so a new page
        // starts at its first row.
        barRoot.Reposition();
        dragPanel.SetDragAmount(0f, 0f, false);
    }

    /// <summary>
    /// Keeps only the rooms whose has_password equals the checkbox state, so a checked box lists
    /// only password rooms. The page count is then recomputed, and the current page is redrawn.
    /// </summary>
    private void UpdateCheckBox( bool isChecked )
    {
        if( allRoomInfos == null )
        {
            dispRoomInfos = null;
            // The page is reset to 1 only when there is no list; a filter change keeps NowPage as
            // it is.
            barPageControl.NowPage = 1;
        }
        else
        {
            dispRoomInfos = Array.FindAll(allRoomInfos, info => info.has_password == isChecked);
        }

        // A null list counts as zero rooms when working out the page count.
        barPageControl.CalcMaxPage((dispRoomInfos == null) ? 0 : dispRoomInfos.Length, MaxBarCount);
        UpdateRoomInfoPage(barPageControl.NowPage);
    }

    public void SetHelpButtonActive(bool isActive)
    {
        helpBookButton.SetActive(isActive);
    }

    /// <summary>
    /// Registers the focus order and starts the selection on the close button.
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent obj = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray() ,UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        obj.SelectObject(closeButton, false);
    }

    /// <summary>
    /// The order of this list is the focus order. It includes all ten bars, whether or not they are
    /// active, followed by the page control's own focus targets.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // 右ウィンドウボタン
        list.Add(helpBookButton);
        list.Add(ticketButton);
        list.Add(createButton);
        // Header部分
        list.Add(rankingButton);
        list.Add(closeButton);
        // 左ウィンドウユーティリティボタン
        list.Add(passRoomCheckBox.gameObject);
        // 左ウィンドウ上部ボタン
        list.Add(updateButton);
        // 左ウィンドウ部屋一覧
        list.AddRange(Array.ConvertAll(roomBars, (bar) => bar.gameObject));
        list.AddRange(barPageControl.GetFocusObjList().ToArray());
        return list;
    }
}
