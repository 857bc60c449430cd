/*
 * Builds a preset selection screen: a scrolling list of job bars, a skill icon grid with a title
 * and description, and a window that ties these panels to an avatar preview and a top UI camera.
 * Bars and icons are made from Resources prefabs only when more are needed. Surplus ones are
 * hidden rather than destroyed, so later refills reuse them. Clicks on a bar or icon are forwarded
 * through panel-level UnityEvents, so callers subscribe once on the panel. Selection is marked by
 * comparing each row's element to the chosen one with ==.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// One row of the job list: its name comes from the preset, its frame sprite from the job id, and
/// its highlight from isSelect.
/// </summary>
public class PresetSelectBar : ScrollBarBase
{
	[SerializeField]
	private UISprite _frameSprite;
	private UISprite frameSprite
	{
		get
		{
			return this._frameSprite;
		}
	}

	[SerializeField]
	private UISprite _selectSprite;
	private UISprite selectSprite
	{
		get
		{
			return this._selectSprite;
		}
	}

	private PresetSelectPanel.JobSelectEvent _onClick = new PresetSelectPanel.JobSelectEvent();
	public PresetSelectPanel.JobSelectEvent onClick
	{
		get
		{
			return this._onClick;
		}
	}

	private JobElement _element;
	public JobElement element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
			if (this._element != null)
			{
				// The sprite name is built from the job id, so an id of 3 gives "ef_3"; assigning
				// null keeps whatever frame was shown before.
				this.frameSprite.spriteName = "ef_" + this._element.id;
			}
		}
	}

	private PresetPvPElement _preset;
	public PresetPvPElement preset
	{
		set
		{
			this._preset = value;
			// Value must not be null, because its preset_name is read straight into the inherited
			// name label.
			this.m_NameLabel.text = this._preset.preset_name;
		}
	}

	private bool _isSelect;
	public bool isSelect
	{
		get
		{
			return this._isSelect;
		}
		set
		{
			this._isSelect = value;
			if (value)
			{
				this.selectSprite.enabled = true;
			}
			else
			{
				this.selectSprite.enabled = false;
			}
		}
	}

	private void OnClick()
	{
		// Sends this bar's current element and preset; the owning PresetSelectPanel adds its
		// listener when it creates the bar.
		this.onClick.Invoke(this.element, this._preset);
	}

	private void OnDestroy()
	{
		this.frameSprite.atlas = null;
	}
}

public class PresetSelectPanel : MonoBehaviour
{
	[SerializeField]
	private UIDraggablePanel _dragPanel;
	private UIDraggablePanel dragPanel
	{
		get
		{
			return this._dragPanel;
		}
	}

	[SerializeField]
	private UIGrid _barRoot;
	private UIGrid barRoot
	{
		get
		{
			return this._barRoot;
		}
	}

	/// <summary>
	/// Created in Awake, so SetPresetList and SetSelect must not run before this panel has awoken.
	/// </summary>
	private List<PresetSelectBar> barList { get; set; }

	public GameObject[] barGameObjects
	{
		get
		{
			// Includes bars hidden by an earlier, longer list, since the pool is never shrunk.
			return Enumerable.ToArray<GameObject>(Enumerable.Select<PresetSelectBar, GameObject>(this.barList, (PresetSelectBar bar) => bar.gameObject));
		}
	}

	private PresetSelectBar barPrefab { get; set; }

	private void Awake()
	{
		this.barList = new List<PresetSelectBar>();
		this.barPrefab = Resources.Load<PresetSelectBar>("Prefabs/Menu/PcMenuPreset/CharaselectScrollParts");
	}

	private PresetSelectPanel.JobSelectEvent _onSelectJob = new PresetSelectPanel.JobSelectEvent();
	public PresetSelectPanel.JobSelectEvent onSelectJob
	{
		get
		{
			return this._onSelectJob;
		}
	}

	/// <summary>
	/// presets is read at the same indexes as elements, so it must be at least as long. For
	/// example, with 5 pooled bars and 3 elements the shortfall is -2: bars 3 and 4 are hidden and
	/// bars 0 to 2 are refilled. With 0 bars and 2 elements, two new bars are created.
	/// </summary>
	public void SetPresetList(JobElement[] elements, PresetPvPElement[] presets)
	{
		int barShortfall = elements.Length - this.barList.Count;
		if (barShortfall > 0)
		{
			for (int i = 0; i < barShortfall; i++)
			{
				PresetSelectBar presetSelectBar = UnityEngine.Object.Instantiate<PresetSelectBar>(this.barPrefab);
				presetSelectBar.transform.SetParent(this.barRoot.transform, false);
				presetSelectBar.onClick.AddListener(new UnityAction<JobElement, PresetPvPElement>(this.OnSelectJob));
				this.barList.Add(presetSelectBar);
			}
		}
		if (barShortfall < 0)
		{
			for (int j = elements.Length; j < this.barList.Count; j++)
			{
				this.barList[j].gameObject.SetActive(false);
			}
		}
		// barIndex moves in step with k, so element k always goes to bar k.
		int barIndex = 0;
		for (int k = 0; k < elements.Length; k++)
		{
			PresetSelectBar presetSelectBar2 = this.barList[barIndex];
			JobElement element = elements[k];
			PresetPvPElement preset = presets[k];
			presetSelectBar2.gameObject.SetActive(true);
			presetSelectBar2.element = element;
			presetSelectBar2.preset = preset;
			// Every refilled bar starts unselected; the caller marks one afterwards with
			// SetSelect.
			presetSelectBar2.isSelect = false;
			barIndex++;
		}
		// Asks the grid to lay out its children again, because bars may have been added, hidden or
		// shown.
		this.barRoot.repositionNow = true;
	}

	private void OnSelectJob(JobElement element, PresetPvPElement preset)
	{
		this.onSelectJob.Invoke(element, preset);
	}

	public void SetSelect(JobElement element)
	{
		int i = 0;
		while (i < this.barList.Count)
		{
			// Hidden bars are compared too, since they still hold the element from an earlier
			// fill.
			this.barList[i].isSelect = (this.barList[i].element == element);
			i++;
		}
	}

	public class JobSelectEvent : UnityEvent<JobElement, PresetPvPElement>
	{
	}
}

/// <summary>
/// Shows a grid of skill icons plus the title and description of the selected skill. Refilling the
/// grid selects its first skill.
/// </summary>
public class PresetSkillSelectPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel _titleLabel;
	private UILabel titleLabel
	{
		get
		{
			return this._titleLabel;
		}
	}

	[SerializeField]
	private UILabel _descriptionLabel;
	private UILabel descriptionLabel
	{
		get
		{
			return this._descriptionLabel;
		}
	}

	[SerializeField]
	private UIDraggablePanel _iconDragPanel;
	private UIDraggablePanel iconDragPanel
	{
		get
		{
			return this._iconDragPanel;
		}
	}

	[SerializeField]
	private UIDraggablePanel _descriptionDragPanel;
	private UIDraggablePanel descriptionDragPanel
	{
		get
		{
			return this._descriptionDragPanel;
		}
	}

	[SerializeField]
	private UIGrid _iconRoot;
	private UIGrid iconRoot
	{
		get
		{
			return this._iconRoot;
		}
	}

	private List<PresetChangeSkillIconBar> iconList { get; set; }

	public GameObject[] iconObjects
	{
		get
		{
			return Enumerable.ToArray<GameObject>(Enumerable.Select<PresetChangeSkillIconBar, GameObject>(this.iconList, (PresetChangeSkillIconBar icon) => icon.gameObject));
		}
	}

	private PresetChangeSkillIconBar iconPrefab { get; set; }

	/// <summary>
	/// Null after SetSkills receives an empty list; otherwise it is the last element passed to
	/// SetSelect.
	/// </summary>
	public SkillItemElement selectedSkillElement { get; private set; }

	public PresetSkillSelectPanel.SkillClickEvent onClickSkillIcon { get; private set; }

	private void Awake()
	{
		this.onClickSkillIcon = new PresetSkillSelectPanel.SkillClickEvent();
		this.iconList = new List<PresetChangeSkillIconBar>();
		this.iconPrefab = Resources.Load<PresetChangeSkillIconBar>("Prefabs/Menu/PcMenuPreset/CharaSkillScrollParts");
	}

	/// <summary>
	/// Only forwards the click; the highlight changes when a listener calls SetSelect.
	/// </summary>
	private void OnClickIcon(SkillItemElement element)
	{
		this.onClickSkillIcon.Invoke(element);
	}

	/// <summary>
	/// element must not be null, because its japanese_name and description are read. The
	/// description scroll is reset so a new text starts at the top.
	/// </summary>
	public void SetSelect(SkillItemElement element)
	{
		this.selectedSkillElement = element;
		SkillDescription skillDescription = new SkillDescription(element);
		for (int i = 0; i < this.iconList.Count; i++)
		{
			bool isSelect = this.iconList[i].element == element;
			this.iconList[i].isSelect = isSelect;
		}
		this.titleLabel.text = element.japanese_name;
		this.descriptionLabel.text = skillDescription.GetDescriptionText();
		this.descriptionDragPanel.ResetPosition();
	}

	public void SetSkills(List<SkillItemElement> skillList)
	{
		// Same pooling as PresetSelectPanel.SetPresetList: create the missing icons, hide surplus
		// ones, then refill from index 0.
		int iconShortfall = skillList.Count - this.iconList.Count;
		if (iconShortfall > 0)
		{
			for (int i = 0; i < iconShortfall; i++)
			{
				PresetChangeSkillIconBar presetChangeSkillIconBar = UnityEngine.Object.Instantiate<PresetChangeSkillIconBar>(this.iconPrefab);
				presetChangeSkillIconBar.transform.SetParent(this.iconRoot.transform, false);
				presetChangeSkillIconBar.onClick.AddListener(new UnityAction<SkillItemElement>(this.OnClickIcon));
				this.iconList.Add(presetChangeSkillIconBar);
			}
		}
		if (iconShortfall < 0)
		{
			for (int j = skillList.Count; j < this.iconList.Count; j++)
			{
				this.iconList[j].gameObject.SetActive(false);
			}
		}
		int iconIndex = 0;
		PresetChangeSkillIconBar presetChangeSkillIconBar2 = null;
		SkillItemElement element = null;
		for (int k = 0; k < skillList.Count; k++)
		{
			presetChangeSkillIconBar2 = this.iconList[iconIndex];
			element = skillList[k];
			presetChangeSkillIconBar2.gameObject.SetActive(true);
			presetChangeSkillIconBar2.element = element;
			presetChangeSkillIconBar2.isSelect = false;
			iconIndex++;
		}
		this.iconRoot.repositionNow = true;
		this.iconDragPanel.ResetPosition();
		this.descriptionDragPanel.ResetPosition();
		// After the loop, iconList[0].element is skillList[0], so the first skill is selected by
		// default. An empty list clears the selection and both labels.
		if (skillList.Count > 0)
		{
			this.SetSelect(this.iconList[0].element);
		}
		else
		{
			this.selectedSkillElement = null;
			this.titleLabel.text = string.Empty;
			this.descriptionLabel.text = string.Empty;
		}
	}

	public class SkillClickEvent : UnityEvent<SkillItemElement>
	{
	}
}

/// <summary>
/// Window that combines the job list, skill panel, description and button panels with a 3D avatar
/// preview. It also fits the top UI camera to the screen shape.
/// </summary>
public class PreviewPresetWindow : UiPanelControl
{
	private const float targetSize4to3 = 1.2f;
	private const float ratio4to3 = 0.75f;
	private const float adjustStartRatio = 0.625f;

	protected override void Awake()
	{
		base.Awake();
		this.avatarPreview.isTouchEnabled = true;
		// Height over width of the UI root; ratios above 0.75 are clamped to 0.75. At 16:9
		// (0.5625) the camera size is left unchanged. At 16:10 (0.625) t is 0, giving size 1. A
		// ratio of 0.7 gives t = 0.6 and a size of about 1.12. A 4:3 screen or a taller one gives
		// t = 1 and a size of about 1.2.
		float num = GameSystemBase.UIRootHeight / GameSystemBase.UIRootWidth;
		if (num > 0.75f)
		{
			num = 0.75f;
		}
		if (num >= 0.625f)
		{
			float t = (num - 0.625f) / 0.125f;
			this._topUiCamera.orthographicSize = 1f + 0.20000005f * t;
		}
		this.cautionLabel.text = StringTable.GetStringTable(StringTable.TableData.SEGMENT);
	}

	public void SetFocus()
	{
		// Focus candidates are the skill icons, then the job bars, then the okay button; hidden
		// pooled icons and bars are included.
		List<GameObject> list = new List<GameObject>();
		list.AddRange(this.skillPanel.iconObjects);
		list.AddRange(this.selectPanel.barGameObjects);
		list.Add(this.buttonPanel.okayButton);
		UIFocusableComponent uifocusableComponent = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	private UnityEvent _onBackKey = new UnityEvent();
	private bool _previewVisible = true;
	public override void OnBackKey()
	{
		// Only relays the back key; what happens next is up to the subscribers of onBackKey.
		this.onBackKey.Invoke();
	}

	[SerializeField]
	private SkillAvatarPreview _avatarPreview;
	[SerializeField]
	private PresetButtonPanel _buttonPanel;
	[SerializeField]
	private PresetSkillSelectPanel _skillPanel;
	[SerializeField]
	private JobDescriptionPanel _descriptionPanel;
	[SerializeField]
	private PresetSelectPanel _selectPanel;
	[SerializeField]
	private Camera _topUiCamera;
	[SerializeField]
	private GameObject _topUiObject;
	[SerializeField]
	private UILabel _cautionLabel;
	public SkillAvatarPreview avatarPreview
	{
		get
		{
			return this._avatarPreview;
		}
	}

	public PresetButtonPanel buttonPanel
	{
		get
		{
			return this._buttonPanel;
		}
	}

	public PresetSkillSelectPanel skillPanel
	{
		get
		{
			return this._skillPanel;
		}
	}

	public JobDescriptionPanel descriptionPanel
	{
		get
		{
			return this._descriptionPanel;
		}
	}

	public PresetSelectPanel selectPanel
	{
		get
		{
			return this._selectPanel;
		}
	}

	public Camera topUiCamera
	{
		get
		{
			return this._topUiCamera;
		}
	}

	private GameObject topUiObject
	{
		get
		{
			return this._topUiObject;
		}
	}

	private UILabel cautionLabel
	{
		get
		{
			return this._cautionLabel;
		}
	}

	public UnityEvent onBackKey
	{
		get
		{
			return this._onBackKey;
		}
	}

	/// <summary>
	/// The preview camera runs only while the window is active and previewVisible is also true.
	/// </summary>
	public bool visible
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
			this.avatarPreview.CameraActive = this.previewVisible && value;
		}
	}

	public bool previewVisible
	{
		get
		{
			return this._previewVisible;
		}
		// The flag is stored even while the window is hidden, so showing the window later applies
		// it.
		set
		{
			this._previewVisible = value;
			this.avatarPreview.CameraActive = this.visible && value;
		}
	}

	public bool topUiVisible
	{
		get
		{
			// Uses activeInHierarchy, so it reports false when a parent of the top UI object is
			// inactive, even if the object itself is active.
			return this.topUiCamera.enabled && this.topUiObject.activeInHierarchy;
		}
		set
		{
			this.topUiCamera.enabled = value;
			this.topUiObject.SetActive(value);
			// Touch on the avatar preview follows the top UI: hiding the top UI turns touch off.
			this.avatarPreview.isTouchEnabled = value;
		}
	}
}
