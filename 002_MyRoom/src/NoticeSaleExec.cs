/*
 * Checks, when a paid-boss field is entered, whether the shop revision calls for a sale notice
 * and, if so, shows a beginner sale icon in the main UI's sale grid. CheckNoticeSale filters on
 * field type and state, then starts a coroutine that fetches the shop revision, asks the manager
 * whether it qualifies, and fetches the gacha list. The coroutine stores that list and its
 * beginner subset on the manager before building the icon. isExecNow blocks overlapping runs and
 * is cleared on every exit path. Update then refreshes the icon's countdown once a minute and
 * destroys the icon when its limit passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class NoticeSaleExec : MonoBehaviour
{
	/// <summary>
	/// Holds the revision check, the fetched gacha lists and the current icon; a non-null saleIcon
	/// is what lets Update run.
	/// </summary>
	public readonly NoticeSaleManager manager = new NoticeSaleManager();

	/// <summary>
	/// Seconds between countdown refreshes in Update.
	/// </summary>
	private readonly float updateInterval = 60.0f;

	private float updateTimer;

    public bool isExecNow { get; private set; }

	/// <summary>
	/// Returns at once while a check is running, so a second call before the coroutine ends starts
	/// nothing.
	/// </summary>
	public void CheckNoticeSale(FieldElement checkField)
	{
		if (isExecNow)
        {
			return;
        }

		if (CheckField(checkField) == false)
        {
			return;
        }

		StartCoroutine(CheckNoticeSaleExec());
	}

	/// <summary>
	/// True only for a PAID_BOSS field when room editing is off and PickupEventListExec reports the
	/// field as created.
	/// </summary>
	private bool CheckField(FieldElement checkField)
	{
		if (checkField.field_type != FieldType.PAID_BOSS)
		{
			return false;
		}

        if (SceneManager.inst.isRoomEdit == true || PickupEventListExec.IsCreateField() == false)
        {
			return false;
        }

		return true;
	}

	private IEnumerator CheckNoticeSaleExec()
    {
		isExecNow = true;

		string nowRivision = string.Empty;

		bool isGetRivisinResult = false;

		yield return PaidShop.PaidShopUtil.GetShopRevision((rivisionInfo, result) =>
        {
			nowRivision = rivisionInfo;
			isGetRivisinResult = result;
		});

		// Each early exit clears isExecNow so a later field entry can check again.
		if (isGetRivisinResult == false)
        {
			isExecNow = false;

			yield break;
		}

		if (manager.CheckRivision(nowRivision) == false)
        {
			isExecNow = false;
			yield break;
		}

		bool isGetGachaInfo = false;

		List<PaidShop.GachaDetailInfo> gachaList = null;

		yield return PaidShop.PaidShopUtil.GetGachaDetailList((list, result) =>
        {
			isGetGachaInfo = result;
			gachaList = list;
		}, string.Empty, string.Empty, 0, this);

		if (isGetGachaInfo == false || gachaList == null)
        {
			isExecNow = false;

			yield break;
		}

		manager.allGachaInfoList = gachaList;
		// The beginner subset is kept beside the full list on the manager.
		manager.beginnerGachaInfoList = gachaList.FindAll(info => PaidShop.PaidShopWindow.GetGachaCategory(info) == PaidShop.PaidShopCategory.Beginner);

		CreateNoticeIconExec();

		// The field entry waits for the check to end (NetManager's LoginTask) before it goes on.
		isExecNow = false;
	}

	/// <summary>
	/// Reports (false, empty) on a load error or an empty body, otherwise (true, body text).
	/// </summary>
	private IEnumerator GetGachaRivisionInfo(Action<bool, string> dst)
	{
		string url = GachaWindowManager.GetGachaRevisionPath();

		string error = string.Empty;

		string rivisionInfo = string.Empty;

		yield return StartCoroutine(WWWUtil.LoadWWW((err, text) =>
		{
			error = err;
			rivisionInfo = text;
		}, url, new byte[] { 0 }, new Dictionary<string, string>()
		{
			{ "Pragma", "no-cache"}
		}, 30f, 6));

		if (string.IsNullOrEmpty(error) == false)
        {
			dst(false, string.Empty);
			yield break;
		}

		if (string.IsNullOrEmpty(rivisionInfo))
        {
			dst(false, string.Empty);
			yield break;
		}

		dst(true, rivisionInfo);
	}

	private void CreateNoticeIconExec()
    {
		DateTime? limitTime = null;

		// The callback hands back the limit time; the icon is built only when the manager returns
		// true, and limitTime can still be null then.
		bool checkBeginnerResult = manager.GetBeginnerCategoryLimitTime((time) =>
        {
			limitTime = time;
		});

		if (checkBeginnerResult)
		{
			NoticeSaleIcon beginnerIcon = CreateBeginnerIcon(ref limitTime);
			beginnerIcon.clickEvent.AddListener(ClickBeginnerIcon);
			manager.saleIcon = beginnerIcon;
		}
	}

	private NoticeSaleIcon CreateIcon(string spriteName, ref DateTime? limitTime, NoticeSaleManager.NoticeType noticeType)
	{
		NoticeSaleIcon icon = NoticeSaleIcon.Create();

		// Fills the label from the current server time right away instead of waiting for the first
		// one-minute tick in Update.
		AtlasResources.inst.SetMainSpriteAtlas(icon.iconSprite, spriteName);

		icon.limitTime = limitTime;
		icon.UpdateLabel(SceneManager.serverTimeManager.SeverTime);

		icon.type = noticeType;

		UIManager.inst.mainUI.RegistEventIcon(EventIconGridType.Sale, icon.gameObject);

		return icon;
	}

	private NoticeSaleIcon CreateBeginnerIcon(ref DateTime? limitTime)
    {
		return CreateIcon("UI/StoreList/shop_new_player.png", ref limitTime, NoticeSaleManager.NoticeType.BEGINNER);
	}

	private void ClickBeginnerIcon()
	{
		if (UIManager.MainUIVisible == false)
        {
			return;
        }

		AcShopManager.Create(_acShopClose, AcShopTopWindow.AcShopCategory.BEGINNER_ID);
	}

	private static void _acShopClose(GameConstants.WindowResult res)
	{
	}

	public void NoticeSaleIconVisible(bool isVisible)
    {
		if (manager.saleIcon == null)
        {
			return;
        }

		manager.saleIcon.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Uses Unity's bool conversion of the icon, so a destroyed icon also counts as not created.
	/// </summary>
	public bool IsIconCreated()
	{
		if (manager != null)
        {
			return manager.saleIcon;
        }

		return false;
	}

	/// <summary>
	/// Example: after about 60 s of frames the timer resets to 0 and the label refreshes; when
	/// UpdateLabel returns false because the limit has passed, the icon is destroyed.
	/// </summary>
	void Update()
    {
		if (manager.saleIcon == null)
        {
			return;
		}

		updateTimer += Time.deltaTime;

        if (updateTimer < updateInterval)
        {
			return;
        }

		updateTimer = 0.0f;

		if (manager.saleIcon.UpdateLabel(SceneManager.serverTimeManager.SeverTime))
        {
			return;
        }

		ResetIcon();
    }

	/// <summary>
	/// Destroys the icon object and clears the reference, which also stops Update's timer from
	/// advancing.
	/// </summary>
	public void ResetIcon()
    {
		if (manager.saleIcon != null)
        {
			GameObject.Destroy(manager.saleIcon.gameObject);
        }

		manager.saleIcon = null;
	}
}
