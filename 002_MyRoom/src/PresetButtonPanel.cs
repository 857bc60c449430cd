/*
 * Wraps an okay button and a cancel button, filling their labels from the string table and passing
 * their clicks on through two UnityEvents that other code subscribes to. Awake creates both events
 * before it hooks the buttons. Until Awake has run, the event properties are null, so listeners
 * must be added after it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PresetButtonPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel _okayLabel;

    [SerializeField]
    private GameObject _okayButton;

    [SerializeField]
    private UILabel _cancelLabel;

    [SerializeField]
    private GameObject _cancelButton;

    /// <summary>
    /// Subclasses reach the labels through these protected accessors, while the buttons are public.
    /// </summary>
    protected UILabel okayLabel => _okayLabel;
    public GameObject okayButton => _okayButton;

    protected UILabel cancelLabel => _cancelLabel;
    public GameObject cancelButton => _cancelButton;

    public UnityEvent onOkayButtonClick { get; private set; }
    public UnityEvent onCancelButtonClick { get; private set; }

    protected virtual void Awake()
    {
        // 表示テキストの生成.
        okayLabel.text  = StringTable.GetStringTable(StringTable.TableData.PRESET_BUTTONS);
        cancelLabel.text= StringTable.GetStringTable(StringTable.TableData.PRESET_CANCEL);

        // UIイベントの取得.
        onOkayButtonClick   = new UnityEvent();
        onCancelButtonClick = new UnityEvent();

        // UIボタン追加.
        okayButton.AddComponent<UiDelegateComponent>().OnClickEvent +=()=>
        {
            // イベントコール.
            onOkayButtonClick.Invoke();
        };
        cancelButton.AddComponent<UiDelegateComponent>().OnClickEvent +=()=>
        {
            // イベントコール.
            onCancelButtonClick.Invoke();
        };
    }
}
