/// <summary>
/// A tutorial menu panel: a child click maps the clicked object's name to a ButtonKind, stores it,
/// and deactivates the panel, which tells the polling caller the choice is ready.
/// </summary>
public class TutorialSelectWindow : UiPanelControl
{

    public enum ButtonKind
    {
        MOVE,
        ATTACK,
        SHORTCUT,
        NEXT
    }

    public ButtonKind m_ButtoKind;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnChildClick(UnityEngine.GameObject component)
    {
        var name = component.name;

        if (name == Consts.buttonMove)
        {
            m_ButtoKind = ButtonKind.MOVE;
        }
        else if (name == Consts.buttonAttack)
        {
            m_ButtoKind = ButtonKind.ATTACK;
        }
        else if (name == Consts.buttonShortcut)
        {
            m_ButtoKind = ButtonKind.SHORTCUT;
        }
        else if (name == Consts.buttonNext)
        {
            m_ButtoKind = ButtonKind.NEXT;
        }

        // A click whose name matches no button still closes the panel, leaving the previous kind
        // in place.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);
    }
}
