/*
 * Panel for the pickup event icon. Create instantiates the prefab, sets its sprite from the main
 * atlas and fills the label from the string table. Clicks are exposed through OnCllickFunc, the
 * button's onClick event, to which callers add listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class PickupEventListIcon : UiPanelControl
{
    [SerializeField]
    private AtlasImage _iconSprite;
    public AtlasImage iconSprite
    {
        get { return _iconSprite; }
    }

    [SerializeField]
    private Text _limitTimeLabel;
    public Text limitTimeLabel
    {
        get { return _limitTimeLabel; }
    }

    [SerializeField]
    private Button _button;
    private Button button
    {
        get { return _button; }
    }

    public Button.ButtonClickedEvent OnCllickFunc
    {
        get
        {
            return button.onClick;
        }
    }

    public static PickupEventListIcon Create()
    {
        var ins = UIUtil.CreateUI<PickupEventListIcon>(Module.gxn<string>(262047406u), null);
        AtlasResources.inst.SetMainSpriteAtlas(ins.iconSprite, Module.gxl<string>(1010776689u));

        ins.limitTimeLabel.text = StringTable.GetStringTable((StringTable.TableData)5844);
        return ins;
    }

}
