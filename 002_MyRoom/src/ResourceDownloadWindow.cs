/*
 * Drives a resource download progress panel. Awake fills the fixed texts from the string table;
 * after that, an outside caller pushes stage changes through UpdateState and progress values
 * through UpdateCheckProgress or UpdateDownloadProgress. The stored state is shared with Update,
 * which shows a second bar each frame. That bar shows the asset bundle manager's summed progress,
 * but only while downloading with bundles still loading. Clicking the close button or pressing
 * back raises onCloseClicked for listeners to handle.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResourceDownloadWindow : UiPanelControl
{
	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _descriptionLabel;

	[SerializeField]
	private UILabel _cautionLabel;

	[SerializeField]
	private UILabel _buttonLabel;

	[SerializeField]
	private UILabel _progressLabel;

	[SerializeField]
	private UILabel _subProgressLabel;

	[SerializeField]
	private UISprite _progressSprite;

	[SerializeField]
	private UISprite _subProgressSprite;

	[SerializeField]
	private GameObject _subProgressRoot;

	[SerializeField]
	private Collider _closeButtonCollider;

	/// <summary>
	/// Parameterless event created at construction, so onCloseClicked never returns null.
	/// </summary>
	private CloseClickEvent _onCloseClicked = new CloseClickEvent();

	/// <summary>
	/// Virtual so a subclass can supply a manager other than the shared instance.
	/// </summary>
	protected virtual AssetBundleManager assetBundleManager
	{
		get { return AssetBundleManager.inst; }
	}

	private UILabel titleLabel
	{
		get
		{
			return _titleLabel;
		}
	}

	private UILabel descriptionLabel
	{
		get
		{
			return _descriptionLabel;
		}
	}

	private UILabel cautionLabel
	{
		get
		{
			return _cautionLabel;
		}
	}

	private UILabel buttonLabel
	{
		get
		{
			return _buttonLabel;
		}
	}

	private UILabel progressLabel
	{
		get
		{
			return _progressLabel;
		}
	}

	private UILabel subProgressLabel
	{
		get
		{
			return _subProgressLabel;
		}
	}

	private UISprite progressSprite
	{
		get
		{
			return _progressSprite;
		}
	}

	private UISprite subProgressSprite
	{
		get
		{
			return _subProgressSprite;
		}
	}

	private GameObject subProgressRoot
	{
		get
		{
			return _subProgressRoot;
		}
	}

	private Collider closeButtonCollider
	{
		get
		{
			return _closeButtonCollider;
		}
	}

	/// <summary>
	/// Last stage passed to UpdateState; Update reads it every frame to decide whether the
	/// sub-progress bar is visible.
	/// </summary>
	private ResourceDownload.State state { get; set; }

	public virtual CloseClickEvent onCloseClicked
	{
		get { return _onCloseClicked; }
	}

	protected override void Awake()
	{
		base.Awake();
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_DOWNLOAD);
		descriptionLabel.text = string.Empty;
		cautionLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_DOWNLOAD_CAUTION);
		buttonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_CANCEL);
		UpdateProgressBar(0f);
		// Registers the close button as the only focusable element of this panel.
		UIFocusableComponent.CreateAndSetFocus(new GameObject[1] { closeButtonCollider.gameObject }, UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	private void Update()
	{
		// Outside the Download stage, or with nothing loading, the sub bar is hidden every frame;
		// inside it, this re-shows the bar that UpdateState hid.
		if (state == ResourceDownload.State.Download && assetBundleManager.countOfLoading() > 0)
		{
			subProgressRoot.SetActive(true);
			UpdateSubProgressBar(assetBundleManager.getSumProgress());
		}
		else
		{
			subProgressRoot.SetActive(false);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		switch (name)
		{
		// Only a child named exactly Button_CloseButton reacts; other clicks are ignored.
		case "Button_CloseButton":
			onCloseClicked.Invoke();
			break;
		}
	}

	public override void OnBackKey()
	{
		// Raises the close event whether or not the close collider has been disabled.
		onCloseClicked.Invoke();
	}

	public void UpdateCheckProgress(float progress)
	{
		UpdateProgressBar(progress);
	}

	public void UpdateDownloadProgress(float progress)
	{
		UpdateProgressBar(progress);
	}

	private void UpdateProgressBar(float progress)
	{
		progressSprite.fillAmount = progress;
		// The percentage is read back from the sprite and truncated, so 0.457 shows as 45%.
		progressLabel.text = (int)(progressSprite.fillAmount * 100f) + "%";
	}

	private void UpdateSubProgressBar(float progress)
	{
		subProgressSprite.fillAmount = progress;
		subProgressLabel.text = (int)(subProgressSprite.fillAmount * 100f) + "%";
	}

	public void UpdateState(ResourceDownload.State newState)
	{
		state = newState;
		switch (state)
		{
		case ResourceDownload.State.Init:
			UpdateProgressBar(0f);
			subProgressRoot.SetActive(false);
			break;
		case ResourceDownload.State.PrevLoad:
			descriptionLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_DOWNLOAD_PREV_LOAD);
			UpdateProgressBar(0f);
			subProgressRoot.SetActive(false);
			break;
		case ResourceDownload.State.PathCheck:
			descriptionLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_DOWNLOAD_CHECK_PATH);
			UpdateProgressBar(0f);
			subProgressRoot.SetActive(false);
			break;
		// The main bar is not reset here, so the previous stage's value stays until
		// UpdateDownloadProgress is called.
		case ResourceDownload.State.Download:
			descriptionLabel.text = StringTable.GetStringTable(StringTable.TableData.TEXT_DOWNLOAD_START);
			subProgressRoot.SetActive(false);
			break;
		// Disabling the collider stops further close clicks, and the bar is forced to 100%.
		case ResourceDownload.State.Success:
			closeButtonCollider.enabled = false;
			UpdateProgressBar(1f);
			subProgressRoot.SetActive(false);
			break;
		// Failure and Cancelled share one branch and leave the bar at its last value.
		case ResourceDownload.State.Failure:
		case ResourceDownload.State.Cancelled:
			closeButtonCollider.enabled = false;
			subProgressRoot.SetActive(false);
			break;
		}
	}

	public class CloseClickEvent : UnityEvent
	{
	}
}
