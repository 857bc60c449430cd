using Protocol;
using UnityEngine;

/// <summary>
/// Single on-screen icon tracked through the static inst, which Awake sets and IconDelete clears.
/// </summary>
public class RewardBoxIcon : MonoBehaviour
{
	public enum IconType
	{
		RewardBoxShow,
		RewardBoxUI,
	}

	private const float SHAKE_TIME = 0.6f;
	private float shakeStartTime;
	private IconType type = IconType.RewardBoxShow;

	public static RewardBoxIcon inst;

	[SerializeField] private UILabel _nameLabel;
	public UILabel nameLabel { get { return this._nameLabel; } }
	[SerializeField] private UISprite _iconSprite;
	public UISprite iconSprite { get { return this._iconSprite; } }
	[SerializeField] private UITweener _shakeTween;
	private UITweener shakeTween { get { return this._shakeTween; } }

	/// <summary>
	/// 宝箱UIアイコン作成（獲得条件表示アイコン）
	/// </summary>
	public static RewardBoxIcon IconCreate()
	{
		// An existing icon blocks a second one; callers get null in that case and must check for
		// it.
		if (inst)
		{
			return null;
		}

		// クエスト関連アイテム宝箱アイコンを生成する
		var iconOrg = Resources.Load("UI/Common/IconFramework/ItemIcon");
		var icon = GameObject.Instantiate(iconOrg) as GameObject;
		icon.transform.SetParent(UIManager.AnchorCenter.transform, false);
		// クエスト受付条件アイコンのスケール調整
		var scale = icon.GetComponent<RewardBoxIcon>().iconSprite.transform.localScale;
		// Places the icon's centre 20 units in from the left edge and 310 below the top, offset by
		// half the sprite scale, so its corner sits at that margin.
		icon.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + scale.x * 0.5f + 20.0f, GameSystemBase.UIRootHeight * 0.5f - scale.y * 0.5f - 310.0f, 30.0f);
		return icon.GetComponent<RewardBoxIcon>();
	}

	public static void IconDelete()
	{
		if (inst)
		{
			Destroy(inst.gameObject);
			inst = null;
		}
	}

	// Use this for initialization
	void Awake()
	{
		inst = this;
		shakeTween.enabled = false;
		type = IconType.RewardBoxShow;
		nameLabel.text = string.Empty;
	}

	private void OnClick()
	{
		TemporaryItemWindow.Create(res => { });

		ReturnHomePointDialog returnHomeDialog = NetManager.inst.returnHomeDialog;
		if (returnHomeDialog != null)
		{
			returnHomeDialog.SetDialogVisible(false);
		}
	}

	public static void IconOnOff(bool enable)
	{
		if (inst == null)
		{
			return;
		}

		inst.gameObject.SetActive(enable);
	}

	public void ShakeStart()
	{
		// A shake already in progress is not restarted or extended.
		if (shakeTween.enabled)
		{
			return;
		}
		// Despite its name this holds the end time: the shake runs for 0.6 seconds from now.
		shakeStartTime = Time.time + SHAKE_TIME;
		shakeTween.enabled = true;
	}

	void Update()
	{
		if (shakeTween.enabled)
		{
			if (Time.time > this.shakeStartTime)
			{
				this.shakeTween.enabled = false;
				// The tween leaves the icon tilted when stopped, so rotation is reset to upright.
				this.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
