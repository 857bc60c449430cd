/*
 * Button bar for the job change screen. It sets the back and okay labels from the string table,
 * then forwards clicks on the back, okay and help buttons to public UnityEvents that other code
 * subscribes to.
 */
using UnityEngine;
using UnityEngine.Events;

public class JobChangeButtonPanel : MonoBehaviour
{
    [SerializeField] private UILabel _backLabel;
    [SerializeField] private UILabel _okayLabel;
    [SerializeField] private GameObject _backButton;
    [SerializeField] private GameObject _okayButton;
    [SerializeField] private GameObject _helpButton;
    protected UILabel backLabel  => _backLabel;
    protected UILabel okayLabel  => _okayLabel;
    public GameObject backButton => _backButton;
    public GameObject okayButton => _okayButton;
    public GameObject helpButton => _helpButton;

    public UnityEvent onBackButtonClick { get; private set; }
    public UnityEvent onOkayButtonClick { get; private set; }
    public UnityEvent onHelpButtonClick { get; private set; }

    protected virtual void Awake()
    {
        backLabel.text = StringTable.GetStringTable( StringTable.TableData.JobChangeButtonPanel_Label_Back );
        okayLabel.text = StringTable.GetStringTable( StringTable.TableData.JobChangeButtonPanel_Label_Okay );
        // The events only exist once Awake has run, so listeners must subscribe after that, and an
        // override of Awake has to call this one.
        onBackButtonClick = new UnityEvent();
        onOkayButtonClick = new UnityEvent();
        onHelpButtonClick = new UnityEvent();

        // Adds a new UiDelegateComponent to each button; the lambdas read the event at click time,
        // so listeners added later still fire.
        backButton.AddComponent<UiDelegateComponent>().OnClickEvent += () => onBackButtonClick.Invoke();
        okayButton.AddComponent<UiDelegateComponent>().OnClickEvent += () => onOkayButtonClick.Invoke();
        helpButton.AddComponent<UiDelegateComponent>().OnClickEvent += () => onHelpButtonClick.Invoke();
    }
}
