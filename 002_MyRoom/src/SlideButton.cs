/*
 * Cycles an integer index left or right when the child sprites named LeftButtonSprite or
 * RightButtonSprite are clicked, wrapping within the bounds set through MinIndex and MaxIndex. It
 * then hands the new index and the label to the callback assigned through OnPushFunc, which
 * decides what the label shows.
 */
using UnityEngine;
using System;

public class SlideButton : UiPanelControl
{
    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private UISprite m_leftButtonSprite;

    [SerializeField]
    private UISprite m_rightButtonSprite;

    public UISprite LeftButtonSprite
    {
        get
        {
            return m_leftButtonSprite;
        }
    }

    public UISprite RightButtonSprite
    {
        get
        {
            return m_rightButtonSprite;
        }
    }

    /// <summary>
    /// Starts as a no-op, so clicks before a callback is assigned do not throw.
    /// </summary>
    private Action<int, UILabel> m_onPushFunc = ( arg, label ) =>
    {
    };

    public Action<int, UILabel> OnPushFunc
    {
        set
        {
            m_onPushFunc = value;
        }
    }

    // スライドボタンが切り替える際の最小値
    private int m_minIndex = -1;

    /// <summary>
    /// Both bounds are exclusive: a click keeps the index between m_minIndex + 1 and m_maxIndex -
    /// 1, so the defaults -1 and 1 hold it at 0.
    /// </summary>
    public int MinIndex
    {
      set
      {
          m_minIndex = value;
      }      
    }

    // スライドボタンが切り替える際の最大値
    private int m_maxIndex = 1;

    public int MaxIndex
    {
        set
        {
            m_maxIndex = value;
        }
    }

    // 現在のボタンのインデックス
    private int m_index;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Init()
    {
        m_onPushFunc( m_index, m_label );
    }

    /// <summary>
    /// Stores the index without checking it against the bounds and without calling the callback.
    /// </summary>
    public void Reset( int index )
    {
        m_index = index;
    }

    public void Reset( int index, string labelText )
    {
        m_index = index;
        m_label.text = labelText;
    }

    /// <summary>
    /// Any other child name leaves the index unchanged but still runs the callback. With min -1 and
    /// max 3: left from 0 gives -1, which wraps to 2, and right from 2 gives 3, which wraps to 0.
    /// </summary>
    public override void OnChildClick( GameObject component )
    {
        string componentName = component.name;
        if ( componentName != null )
        {
            if ( componentName == "LeftButtonSprite" )
            {
                // 一を引くとボタンの表示数よりも少なくなる
                m_index--;
                // もし少なくなったらボタンの表示数を適用する
                m_index = m_index <= m_minIndex ? m_maxIndex - 1 : m_index;
            }
            else if ( componentName == "RightButtonSprite" )
            {
                // 一を足すとボタンの表示数よりも多くなる
                m_index++;
                // もし多くなったらボタンの表示数を適用する
                m_index = m_index >= m_maxIndex ?  m_minIndex + 1 : m_index;
            }
        }

        m_onPushFunc( m_index, m_label);
    }
}
