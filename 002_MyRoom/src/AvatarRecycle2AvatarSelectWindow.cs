/*
 * Shows a paged scroll list of avatars with title, category, filter, page, select and back
 * controls. Callers set the label texts, register click callbacks keyed by child object name, and
 * fill the list, and OnChildClick sends each click to the matching callback. When a list change
 * leaves no bars, a placeholder bar is created and remembered so GetTopBarData can tell it apart
 * from real avatar bars. Removing an entry rebuilds the whole list without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AvatarRecycle2AvatarSelectWindow : UiPanelControl {
    //--------------------------------------- SerializeField
    //Inspectorで割り当てするプロパティの宣言
    [SerializeField]
    ScrollBarPagePanel m_list_box;

    [SerializeField]
    UILabel m_title_label;

    [SerializeField]
    UILabel m_category_label;

    [SerializeField]
    UILabel m_select_button_label;

    [SerializeField]
    UILabel m_back_button_label;

    [SerializeField]
    GameObject m_filter_button;

    [SerializeField]
    GameObject m_left_button;

    [SerializeField]
    GameObject m_right_button;

    //---------------------------------------


    CompactDictionary<string, Action> m_button_click_call_back;


    // 表示不可能なオブジェクト　アバター未所持のときに選択バーに表示しておく
    GameObject m_not_exit_bar;

    public AvatarRecycle2AvatarSelectWindow() : base()
    {
    }

    //---------------------------------------
    public string title_label_text
    {
        set
        {
            m_title_label.text = value;
        }
    }

    //---------------------------------------
    public string category_button_label_text
    {
        set
        {
            m_category_label.text = value;                
        }
    }

    //---------------------------------------
    public string select_button_label_text
    {
        set
        {
            m_select_button_label.text = value;
        }
    }

    //---------------------------------------
    public string back_button_label_text
    {
        set
        {
            m_back_button_label.text = value;
        }
    }

    public bool select_button_active_flag
    {
        get
        {
            // The select button is the label's parent object, and its collider state is what
            // counts as "active" here.
            return m_select_button_label.transform.parent.gameObject.GetComponent<BoxCollider>().enabled;
        }

        set
        {
            // Active moves the button to z 4 and inactive to z -2, keeping x and y, and the
            // collider is switched so clicks follow the flag.
            var base_pos = m_select_button_label.transform.parent.localPosition;
            float z = -2.0f;
            if(value == true)
            {
                z = 4.0f;
            }
            
            m_select_button_label.transform.parent.localPosition = new Vector3(base_pos.x, base_pos.y, z);
            m_select_button_label.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Created in Awake, so AddButtonClickCallBack and OnChildClick only work after Awake has
        // run.
        m_button_click_call_back = new CompactDictionary<string, Action>();

        m_list_box.GetScrollBarPanel().InvertSelctionFlag = false;
    }

    public void InitListBox(ScrollBarPagePanel.FilterInfo[] filters, AvatarRecycle2AvatarBar.BarMetaData[] meta_datas, Action list_change_event)
    {
        m_list_box.Init(filters, meta_datas);
        // A new handler is added on each call, and it runs after every list change.
        m_list_box.listChangeEvent += () =>
            {
                //未所持アバターを表示する
                if (m_list_box.GetScrollBarPanel().BarRoot.transform.childCount == 0)
                {
                    // Creates exactly one placeholder bar and keeps its object, which
                    // GetTopBarData later compares against the first bar.
                    m_list_box.GetScrollBarPanel().CreateAndSetBar<AvatarRecycle2NotExitBar>(
                                null,
                                (List<AvatarRecycle2NotExitBar> list)
                                =>
                                {
                                    m_not_exit_bar = list[0].gameObject;
                                },
                                1,
                                "aa",
                                this
                            );
                }

                // Called after the placeholder check, so the caller's handler already sees the
                // placeholder when the list is empty.
                list_change_event();
            };
    }

    public void AddButtonClickCallBack(string button_name, Action call_back)
    {
        // A name registered twice keeps its first callback and ignores the later one.
        if (m_button_click_call_back.ContainsKey(button_name))
        {
            return;
        }

        m_button_click_call_back.Add(button_name, call_back);
    }

    public override void OnChildClick(GameObject component)
    {
        // Keys are GameObject names, so a click on any child whose name was never registered does
        // nothing.
        if (m_button_click_call_back.ContainsKey(component.name))
        {
            m_button_click_call_back[component.name]();
        }
    }

    public GameObject[] GetForcusObjectList()
    {
        // Order is filter button, every bar, left, right, the select button only while active,
        // then back.
        List<GameObject> object_list = new List<GameObject>();
        object_list.Add(m_filter_button.gameObject);
        object_list.AddRange(m_list_box.GetScrollBarPanel().GetAllBarArray());
        object_list.Add(m_left_button);
        object_list.Add(m_right_button);
        if (this.select_button_active_flag == true)
        {
            object_list.Add(m_select_button_label.transform.parent.gameObject);
        }
        object_list.Add(m_back_button_label.transform.parent.gameObject);

        return object_list.ToArray();
    }

    public AvatarRecycle2AvatarBar.BarMetaData GetSelectBarData()
    {
        return m_list_box.GetSelectedBarData<AvatarRecycle2AvatarBar.BarMetaData>();
    }

    public void AddBar(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        var _list = new UiListlItemParam[] { new UiListlItemParam(null, meta_data)};
        m_list_box.AddDataSet(_list);
    }

    public void DestroyBar(AvatarRecycle2AvatarBar.BarMetaData meta_data)
    {
        // Example: data [A, B, C] with meta_data B resets the list and re-adds [A, C]; every entry
        // for which != is false is dropped, not only the first.
        List<UiListlItemParam> _list = new List<UiListlItemParam>();

        //指定したデータを弾いて新しいリストを作る
        AvatarRecycle2AvatarBar.BarMetaData[] _data = m_list_box.GetAllData<AvatarRecycle2AvatarBar.BarMetaData>();
        // Data is read before ResetAll, because the reset clears what GetAllData would return.
        m_list_box.ResetAll();
        for (int i = 0; i < _data.Length; i++)
        {
            if (_data[i] != meta_data)
            {
                _list.Add(new UiListlItemParam(null, _data[i]));
            }
        }

        m_list_box.AddDataSet(_list.ToArray());
    }

    public AvatarRecycle2AvatarBar.BarMetaData GetTopBarData()
    {
        // Returns null when either array is null or empty or when the first bar is the
        // placeholder; otherwise it returns the first data entry.
        var child_objs = m_list_box.GetScrollBarPanel().GetAllBarArray();

        var avatar_bars = m_list_box.GetScrollBarPanel().GetAllBarDataArray<AvatarRecycle2AvatarBar.BarMetaData>();

        if (avatar_bars == null)
        {
            return null;
        }

        if (child_objs == null)
        {
            return null;
        }

        // barの数
        if (child_objs.Length == 0)
        {
            return null;
        }

        // notExitAvatar
        if (child_objs[0] == m_not_exit_bar)
        {
            return null;
        }

        // avatarBarデータがない
        if(avatar_bars.Length == 0)
        {
            return null;
        }

        return avatar_bars[0];
    }

}
