/*
 * Shows a scrollable list of defense elements as bars, shows the details of one element, and
 * passes button and bar clicks on to listeners through four UnityEvent properties. Awake fills the
 * fixed labels and connects the create, close and scale buttons. SetElements grows a pool of bar
 * instances made from a Resources prefab, hides any spare bars, resets the scroll and rebuilds the
 * focus order. SetCategory, SetDetail and SetSelect only change what is displayed; which element
 * is selected is decided by whoever listens to the events. Awake must run before SetElements,
 * because it creates barList, which SetSelect and the focus helpers also read.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefenseCreateWindow : UiPanelControl
{
	/// <summary>
	/// Raised with the DefenseElement of the bar that was clicked.
	/// </summary>
	public class BarClickEvent : UnityEngine.Events.UnityEvent<DefenseElement>
	{
		public BarClickEvent() {}
	}
	public class ClickEvent : UnityEngine.Events.UnityEvent
	{
		public ClickEvent() {}
	}

#pragma warning disable 649
    [SerializeField]
    private UILabel _leftTitleLabel;
    private UILabel leftTitleLabel
    {
        get{ return _leftTitleLabel; }
    }
    [SerializeField]
    private UILabel _rightTitleLabel;
    private UILabel rightTitleLabel
    {
        get{ return _rightTitleLabel; }
    }
    [SerializeField]
    private UILabel _scaleButtonLabel;
    private UILabel scaleButtonLabel
    {
        get{ return _scaleButtonLabel; }
    }
    [SerializeField]
    private UILabel _closeButtonLabel;
    private UILabel closeButtonLabel
    {
        get{ return _closeButtonLabel; }
    }
    [SerializeField]
    private UILabel _createButtonLabel;
    private UILabel createButtonLabel
    {
        get{ return _createButtonLabel; }
    }
    [SerializeField]
    private UILabel _scaleLabel;
    private UILabel scaleLabel
    {
        get{ return _scaleLabel; }
    }
    [SerializeField]
    private UILabel _descriptionLabel;
    private UILabel descriptionLabel
    {
        get{ return _descriptionLabel; }
    }
    [SerializeField]
    private UILabel _memberLabel;
    private UILabel memberLabel
    {
        get{ return _memberLabel; }
    }
    [SerializeField]
    private UILabel _memberValueLabel;
    private UILabel memberValueLabel
    {
        get{ return _memberValueLabel; }
    }
    [SerializeField]
    private UILabel _playTimeLabel;
    private UILabel playTimeLabel
    {
        get{ return _playTimeLabel; }
    }
    [SerializeField]
    private UILabel _playTimeValueLabel;
    private UILabel playTimeValueLabel
    {
        get{ return _playTimeValueLabel; }
    }
    [SerializeField]
    private UILabel _inspectionLabel;
    private UILabel inspectionLabel
    {
        get{ return _inspectionLabel; }
    }
    [SerializeField]
    private UILabel _inspectionValueLabel;
    private UILabel inspectionValueLabel
    {
        get{ return _inspectionValueLabel; }
    }
    [SerializeField]
    private UILabel _needItemLabel;
    private UILabel needItemLabel
    {
        get{ return _needItemLabel; }
    }
    [SerializeField]
    private UILabel _needItemValueLabel;
    private UILabel needItemValueLabel
    {
        get{ return _needItemValueLabel; }
    }
    [SerializeField]
    private GameObject _createButton;
    private GameObject createButton
    {
        get{ return _createButton; }
    }
    [SerializeField]
    private GameObject _closeButton;
    private GameObject closeButton
    {
        get{ return _closeButton; }
    }
    [SerializeField]
    private GameObject _scaleButton;
    private GameObject scaleButton
    {
        get{ return _scaleButton; }
    }
	/// <summary>
	/// The events are created by field initializers, so listeners can subscribe before Awake has
	/// run.
	/// </summary>
	public BarClickEvent onClickBar
    {
        get{ return _onClickBar; }
    }
    public ClickEvent onClickCreate
    {
        get{ return _onClickCreate; }
    }
    public ClickEvent onClickScale
    {
        get{ return _onClickScale; }
    }
    public ClickEvent onClickClose
    {
        get{ return _onClickClose; }
    }
	[SerializeField]
    private GameObject _needItemPanelRoot;
    private GameObject needItemPanelRoot
    {
        get{ return _needItemPanelRoot; }
    }
    [SerializeField]
    private UIGrid _barRoot;
    private UIGrid barRoot
    {
        get{ return _barRoot; }
    }
    
    [SerializeField]
    private UIDraggablePanel _dragPanel;
    private UIDraggablePanel dragPanel
    {
        get{ return _dragPanel; }
    }
#pragma warning restore 649
	
    private BarClickEvent _onClickBar = new BarClickEvent();
    private ClickEvent _onClickCreate = new ClickEvent();
    private ClickEvent _onClickScale = new ClickEvent();
    private ClickEvent _onClickClose = new ClickEvent();
    /// <summary>
    /// Pool of bar instances. Bars are never destroyed; SetElements only deactivates the spare ones
    /// and reuses them on later calls.
    /// </summary>
    private List<DefenseKindBar> barList{ get; set; }
    protected override void Awake()
    {
        base.Awake();
        barList = new List<DefenseKindBar>();

        leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5661);
        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5667);
        memberLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5668);
        playTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5669);
        inspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5738);
        scaleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5662);
        needItemLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5673);
        createButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5674);
        closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1);

        // Each button gets a new UiDelegateComponent whose click calls Invoke on the matching
        // event, so every listener subscribed at click time is notified.
        createButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickCreate.Invoke;
        closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
        scaleButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickScale.Invoke;
    }
    /// <summary>
    /// The back key works the same as pressing the close button.
    /// </summary>
    public override void OnBackKey()
    {
        onClickClose.Invoke();
    }
    public void SetElements(DefenseElement[] elements)
    {
        var template = Resources.Load("GUI/DefenseCreateWindow/DefenseKindBar") as GameObject;
        // Only creates bars when the pool is too small. With 5 elements and 3 bars, diff is 2 and
        // two bars are added. With 2 elements and 3 bars, diff is -1, nothing is created, and the
        // loop below hides the third bar.
        var diff = elements.Length - barList.Count;
        while (0 < diff)
        {
            var go = Instantiate(template);
            // Passing false keeps the prefab's local position, rotation and scale under the grid.
            go.transform.SetParent(barRoot.transform, false);
            var bar = go.GetComponent<DefenseKindBar>();
            // The listener is added once, when the bar is created, so reused bars never get
            // duplicate listeners.
            bar.onClick.AddListener(onClickBar.Invoke);
            barList.Add(bar);
            --diff;
        }

        for (var i = 0; i < barList.Count; ++i)
        {
            // Pool entries past the end of elements are hidden but keep their previous element.
            if (elements.Length <= i)
            {
                barList[i].gameObject.SetActive(false);
                continue;
            }
            barList[i].element = elements[i];
            barList[i].gameObject.SetActive(true);
            // Every shown bar starts unselected; the caller must call SetSelect to highlight one.
            barList[i].NonSelect();
        }
        // Asks the grid to lay out its children again, because bars may have been shown, hidden or
        // added.
        barRoot.repositionNow = true;
        dragPanel.SetDragAmount(0,0,false);
        // The bar set may have changed, so the focus list is rebuilt.
        SetFocus();
    }
    public void SetCategory(DefenseElement.Category cate)
    {
        // Any category other than the three scale values leaves the scale button label as it is.
        switch(cate)
        {
        case DefenseElement.Category.SCALE_SMALL:
            scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5663);
            break;
        case DefenseElement.Category.SCALE_MIDDLE:
            scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5664);
            break;
        case DefenseElement.Category.SCALE_LARGE:
            scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_5665);
            break;
        }
    }
    public void SetDetail(DefenseElement element)
    {
        if(element != null)
        {
            // Uses the same two-argument format string as the power range below, here to show a
            // member count from 1 to join_num.
            memberValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_5696), 1, element.join_num);
            descriptionLabel.text = element.description;
            // Converts the time limit from seconds to minutes, for example 300 gives 5.
            playTimeValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_5714), element.limit_time_sec / 60);//分
            inspectionValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_5696),
                element.LimitPowerMin, element.LimitPowerMax
            );

            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(element.key_item);
            
            // A key_item of 0 means no item is needed, and the required-item panel is hidden.
            if(element.key_item != 0)
            {
                needItemValueLabel.text = item.jpName;
                needItemPanelRoot.SetActive(true);
            }
            else{
                needItemPanelRoot.SetActive(false);
            }
        }
        else
        {
            // Passing null clears the detail texts and hides the item panel. The scale label and
            // the bar selection are not changed.
            memberValueLabel.text = string.Empty;
            descriptionLabel.text = string.Empty;
            playTimeValueLabel.text = string.Empty;
            inspectionValueLabel.text = string.Empty;
            needItemPanelRoot.SetActive(false);
        }
        
    }
    public void SetSelect(DefenseElement element)
    {
        // Every pooled bar is compared with ==, hidden ones included. A hidden bar that still
        // holds the same element is also given Select().
        for(var i = 0; i < barList.Count; ++i)
        {
            if(barList[i].element == element)
            {
                barList[i].Select();
            }
            else
            {
                barList[i].NonSelect();
            }
        }
    }
    /// <summary>
    /// Created on the first SetFocus call and reused after that.
    /// </summary>
    private UIFocusableComponent currentFocusCom{ get; set; }
    private void SetFocus()
    {
        // Unity's bool conversion is false when the component is null or destroyed, so in that
        // case a new one is created.
        if (currentFocusCom)
        {
            currentFocusCom.SetParts(GetFocusObjList(), false);
            // When the component is reused, its parts are replaced and the close button is
            // selected. When it is first created, the starting selection is left to
            // CreateAndSetFocus.
            currentFocusCom.SelectObject(closeButton, false);
        }
        else
        {
            currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        }
    }
    /// <summary>
    /// The order of this list sets the focus order: scale button, then every pooled bar (hidden
    /// ones included), then close, then create.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var objs = new List<GameObject>();
        objs.Add(scaleButton);
        objs.AddRange(barList.ConvertAll(bar => bar.gameObject));
        objs.Add(closeButton);
        objs.Add(createButton);

        return objs;
    }
}
