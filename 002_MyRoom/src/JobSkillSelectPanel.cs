/*
 * Lists a job's skills as a pooled row of icons and shows the selected skill's name and
 * description. SetSkills resizes the pool in the same way as the job list, reassigns the elements,
 * and then either selects the first skill or blanks the labels when the list is empty. Icon clicks
 * only raise onClickSkillIcon; the highlight and the text change only when SetSelect is called.
 * Awake creates the event, the list and the prefab, so it has to run before either setter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class JobSkillSelectPanel : MonoBehaviour
{
    [SerializeField]  private UILabel _titleLabel;
    [SerializeField]  private UILabel _descriptionLabel;
    [SerializeField]  private UIDraggablePanel _iconDragPanel;
    [SerializeField]  private UIDraggablePanel _descriptionDragPanel;
    [SerializeField] private UIGrid _iconRoot;

    private UILabel titleLabel             { get { return _titleLabel; } }
    private UILabel descriptionLabel   { get { return _descriptionLabel; } }
    private UIDraggablePanel iconDragPanel { get { return _iconDragPanel; } }
    private UIDraggablePanel descriptionDragPanel { get { return _descriptionDragPanel; } }
    private UIGrid iconRoot { get { return _iconRoot; } }

    // スクロールバー
    private List<JobChangeSkillIconBar> iconList { get; set; }
    public GameObject[] iconObjects
    {
        get
        {
            return iconList.ConvertAll(icon => icon.gameObject).ToArray();
        }
    }
    private JobChangeSkillIconBar iconPrefab { get; set; }

    /// <summary>
    /// Holds the last element passed to SetSelect, or null after SetSkills gets an empty list.
    /// </summary>
    public SkillTreeNodeElement selectedSkillElement { get; private set; }
    public SkillClickEvent onClickSkillIcon { get; private set; }

    void Awake()
    {
        this.onClickSkillIcon = new SkillClickEvent();
        this.iconList = new List<JobChangeSkillIconBar>();
        this.iconPrefab = Resources.Load<JobChangeSkillIconBar>("UI/Prefabs/Job/JobChangeSkillIconBar");
    }

    private void OnClickIcon(SkillTreeNodeElement element)
    {
        this.onClickSkillIcon.Invoke(element);
    }

    public void SetSelect(SkillTreeNodeElement element)
    {
        this.selectedSkillElement = element;
        // The description text is built from the skill item by SkillDescription, while the title
        // comes straight from japanese_name.
        SkillDescription descriptionConverter = new SkillDescription(element.skillItem);
        this.titleLabel.text = element.skillItem.japanese_name;
        this.descriptionLabel.text = descriptionConverter.GetDescriptionText();
        for (int i = 0; i < this.iconList.Count; ++i)
        {
            this.iconList[i].isSelect = (this.iconList[i].element == element);
        }
        this.descriptionDragPanel.ResetPosition();
    }

    public void SetSkills(List<SkillTreeNodeElement> skillList)
    {
        // For 4 skills and 6 icons, reqNum is -2 and the icons at index 4 and 5 are hidden; their
        // old elements stay assigned.
        var reqNum = skillList.Count - this.iconList.Count;
        if (1 <= reqNum)
        {
            for (int i = 0; i < reqNum; ++i)
            {
                var newIcon = UnityEngine.Object.Instantiate(iconPrefab);
                newIcon.onClick.AddListener(this.OnClickIcon);
                this.iconList.Add(newIcon);
                newIcon.transform.SetParent(this.iconRoot.transform, false);
            }
        }
        else if (reqNum < 0)
        {
            for (int i = skillList.Count; i < this.iconList.Count; ++i)
            {
                this.iconList[i].gameObject.SetActive(false);
            }
        }

        var max = skillList.Count;
        for (int i = 0; i < max; ++i)
        {
            var icon = this.iconList[i];
            var element = skillList[i];
            // Setting element reloads the icon sprite; isSelect is cleared here and set again by
            // SetSelect below.
            icon.gameObject.SetActive(true);
            icon.element = element;
            icon.isSelect = false;
        }
        this.iconRoot.repositionNow = true;
        if (skillList.Count > 0)
        {
            // Reads the element back from the first icon, which was just set to skillList[0].
            SetSelect(this.iconList[0].element);
        }
        else
        {
            this.selectedSkillElement = null;
            this.titleLabel.text = string.Empty;
            this.descriptionLabel.text = string.Empty;
        }
        // Both scroll areas return to their start whenever the skill set changes.
        this.iconDragPanel.ResetPosition();
        this.descriptionDragPanel.ResetPosition();
    }


    public class SkillClickEvent : UnityEvent<SkillTreeNodeElement>
    {
    }
}
