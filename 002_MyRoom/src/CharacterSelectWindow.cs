using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-----------------------------------
// キャラクター選択画面
// One bar per held character, then one "new character" bar per free slot. The selected
// character logs in, is deleted (confirm, countdown, name typed back) or a new one is made.
//-----------------------------------
public class CharacterSelectWindow : UiPanelControl
{
	/// <summary>
	/// What a bar of the list stands for.
	/// </summary>
	public enum ChrSelectBarType
	{
		Player,		// 作成済みキャラクター
		Empty,		// 空き枠（新規作成）
	}

	/// <summary>
	/// A listed character as the login and the previews need it.
	/// </summary>
	public struct LoginCharaInfo
	{
		public PlayerInfo info;
	}

	/// <summary>
	/// The character list last received from the server; the other screens read it.
	/// </summary>
	public static ChrListResponsePacket m_ChrListResPacket = null;

	const string CHARACTER_CREATE_SCENE_NAME = "CharacterCreate";
	const string TITLE_SCENE_NAME = "GameStart";

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_LoginButtonLabel;
	[SerializeField]
	private UILabel m_DeleteButtonLabel;
	[SerializeField]
	private UILabel m_TitleButtonLabel;
	[SerializeField]
	private GameObject m_BarRoot;
	[SerializeField]
	private GameObject m_BarPrefab;
	[SerializeField]
	private CharacterDeleteCountWindow m_DeleteCountWindow;

	private CharacterSelectWindowManager m_Mane;
	private List<CharacterSelectBar> m_BarList = new List<CharacterSelectBar>();
	private CharacterSelectBar m_SelectBar;
	private bool m_IsBusy = false;

	/// <summary>
	/// Returns the listed character with that number, or an empty entry (number 0, no name) when
	/// it is not in the list.
	/// </summary>
	public static ChrListResponsePacket.LoginCharacterInfo FindCharacter(int charaNo)
	{
		if (m_ChrListResPacket != null)
		{
			foreach (var info in m_ChrListResPacket.inCharaInfo)
			{
				if (info.inCharaNo == charaNo)
				{
					return info;
				}
			}
		}
		return default(ChrListResponsePacket.LoginCharacterInfo);
	}

	/// <summary>
	/// Keeps the held list in step with a rename done in the game.
	/// </summary>
	public static void UpdateCharacterName(int playerNo, string name)
	{
		if (m_ChrListResPacket == null)
		{
			return;
		}
		var infos = m_ChrListResPacket.inCharaInfo;
		for (int i = 0; i < infos.Length; i++)
		{
			if (infos[i].inCharaNo == playerNo)
			{
				infos[i].inCharaName = name;
				infos[i].need_rename = false;
			}
		}
	}

	public void SetMane(CharacterSelectWindowManager in_Mane)
	{
		m_Mane = in_Mane;
		// The window holds no focus: the back key reaches it by its inputEvent.
		inputEvent += BackEvent;
		SetLabel();
		StartCoroutine(ListTask());
	}

	/// <summary>
	/// Lists the characters as the server holds them when the screen opens, so that one made in
	/// character making since the title's list is shown.
	/// </summary>
	IEnumerator ListTask()
	{
		m_IsBusy = true;
		yield return NetManager.inst.StartAuth();
		yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(res => m_ChrListResPacket = res, new ChrListRequestPacket());
		NetManager.inst.EndAuth();
		CreateBars();
		m_IsBusy = false;
	}

	void SetLabel()
	{
		var text = m_Mane.m_TextDict;
		m_TitleLabel.text = text[(int)CharacterSelectWindowManager.TEXT_KEY.CHR_SELECT_TITLE];
		m_LoginButtonLabel.text = text[(int)CharacterSelectWindowManager.TEXT_KEY.LOGIN_BUTTON];
		m_DeleteButtonLabel.text = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_BUTTON];
		m_TitleButtonLabel.text = text[(int)CharacterSelectWindowManager.TEXT_KEY.TITLE_BUTTON];
		m_DeleteCountWindow.SetText(text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE], text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CANCEL_BUTTON]);
		m_DeleteCountWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the list from m_ChrListResPacket and selects the character that logged in last,
	/// else the first one.
	/// </summary>
	void CreateBars()
	{
		DeleteCharacterObj();
		var res = m_ChrListResPacket;
		int chrNum = (res != null) ? res.inChrNum : 0;
		int chrMax = (res != null) ? Mathf.Max(res.inChrMax, chrNum) : 0;
		for (int i = 0; i < chrMax; i++)
		{
			GameObject obj = Instantiate(m_BarPrefab, m_BarRoot.transform);
			obj.name = "CharacterSelectBar" + i;
			AddRedirectComponentToChild(obj);
			var bar = obj.GetComponent<CharacterSelectBar>();
			bar.BarNo = i;
			if (i < chrNum)
			{
				var info = res.inCharaInfo[i];
				bar.BarType = ChrSelectBarType.Player;
				bar.PlayerNo = info.inCharaNo;
				bar.NameLabel = info.inCharaName;
				bar.SetReincarnationNum(info.reincarnationCount);
				string playerNoText = string.Format(StringTable.GetStringTable(StringTable.TableData.BarletText), info.inCharaNo);
				bar.InfoInputLabel = string.Format("{0}  {1}{2}", playerNoText, info.inLv, GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(info.inJobNo));
			}
			else
			{
				bar.BarType = ChrSelectBarType.Empty;
				bar.NotPlayerInfo();
				bar.NameLabel = m_Mane.m_TextDict[(int)CharacterSelectWindowManager.TEXT_KEY.NEW_CREATE_BAR_NAME];
			}
			bar.NotSelect();
			m_BarList.Add(bar);
		}

		CharacterSelectBar first = null;
		if (chrNum > 0)
		{
			first = m_BarList.Find(bar => bar.BarType == ChrSelectBarType.Player && bar.PlayerNo == res.inLastLoginCharacterNo) ?? m_BarList[0];
		}
		SelectBar(first);
	}

	void SelectBar(CharacterSelectBar bar)
	{
		if (m_SelectBar != null)
		{
			m_SelectBar.NotSelect();
		}
		m_SelectBar = bar;
		if (bar != null)
		{
			bar.Select();
		}
	}

	/// <summary>
	/// Destroys the per-character bars of the list.
	/// </summary>
	public void DeleteCharacterObj()
	{
		foreach (var bar in m_BarList)
		{
			if (bar != null)
			{
				DestroyImmediate(bar.gameObject);
			}
		}
		m_BarList.Clear();
		m_SelectBar = null;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsBusy)
		{
			return;
		}
		var bar = component.GetComponent<CharacterSelectBar>();
		if (bar != null)
		{
			if (bar.BarType == ChrSelectBarType.Empty)
			{
				CommonUtilBase.StartCoroutine(ChangeSceneTask(CHARACTER_CREATE_SCENE_NAME));
			}
			else
			{
				SelectBar(bar);
			}
			return;
		}
		switch (component.name)
		{
			case "LoginButton":
				if (m_SelectBar != null)
				{
					CommonUtilBase.StartCoroutine(LoginTask(m_SelectBar.PlayerNo));
				}
				break;
			case "DeleteButton":
				if (m_SelectBar != null)
				{
					StartCoroutine(DeleteTask(FindCharacter(m_SelectBar.PlayerNo)));
				}
				break;
			case "TitleButton":
				StartCoroutine(ReturnTitleTask());
				break;
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsBusy)
		{
			StartCoroutine(ReturnTitleTask());
		}
	}

	IEnumerator ChangeSceneTask(string sceneName)
	{
		m_IsBusy = true;
		yield return UGUI.FadeView.instance.FadeOutTask(0.5f);
		m_Mane.CloseAll();
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}

	IEnumerator ReturnTitleTask()
	{
		m_IsBusy = true;
		bool isYes = false;
		yield return YesNoTask(res => isYes = res,
			m_Mane.m_TextDict[(int)CharacterSelectWindowManager.TEXT_KEY.TITLE_TITLE],
			m_Mane.m_TextDict[(int)CharacterSelectWindowManager.TEXT_KEY.TITLE_SHIFT]);
		if (isYes)
		{
			CommonUtilBase.StartCoroutine(ChangeSceneTask(TITLE_SCENE_NAME));
			yield break;
		}
		m_IsBusy = false;
	}

	IEnumerator YesNoTask(System.Action<bool> result, string title, string message)
	{
		YesNoWindow yesNo = YesNoWindow.Create();
		yesNo.SetText(title, message);
		yesNo.SetButtonText(m_Mane.m_TextDict[(int)CharacterSelectWindowManager.TEXT_KEY.YES], m_Mane.m_TextDict[(int)CharacterSelectWindowManager.TEXT_KEY.NO]);
		yesNo.SetModal();
		while (yesNo.gameObject.activeSelf)
		{
			yield return null;
		}
		result(yesNo.m_result);
		Destroy(yesNo.gameObject);
	}

	/// <summary>
	/// Deletes only after the player confirms, lets the countdown run out without cancelling, and
	/// types the character's name back exactly; then the list is fetched again.
	/// </summary>
	IEnumerator DeleteTask(ChrListResponsePacket.LoginCharacterInfo info)
	{
		m_IsBusy = true;
		var text = m_Mane.m_TextDict;
		bool isYes = false;
		yield return YesNoTask(res => isYes = res,
			text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE],
			string.Format(text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CONP], info.inCharaName));
		if (!isYes)
		{
			m_IsBusy = false;
			yield break;
		}

		m_DeleteCountWindow.m_isCountZERO = false;
		m_DeleteCountWindow.gameObject.SetActive(true);
		while (m_DeleteCountWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		if (!m_DeleteCountWindow.m_isCountZERO)
		{
			m_IsBusy = false;
			yield break;
		}

		string inputName = null;
		bool isClosed = false;
		InputWindowExec input = InputWindowExec.Create();
		input.titleLabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE];
		input.desc1LabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CONFIRM_A];
		input.desc2LabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CONFIRM_B] + text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CONFIRM_C];
		input.desc3LabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CONFIRM_D];
		input.leftButtonLabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_BUTTON];
		input.rightButtonLabelText = text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_CANCEL_BUTTON];
		input.leftButtonAction = str => { inputName = str; isClosed = true; };
		input.rightButtonAction = str => isClosed = true;
		input.backKeyAction = str => isClosed = true;
		while (!isClosed)
		{
			yield return null;
		}
		Destroy(input.gameObject);
		if (inputName != info.inCharaName)
		{
			m_IsBusy = false;
			yield break;
		}

		PacketResult result = 0;
		yield return NetManager.inst.StartAuth();
		yield return CommonApi.DeletePlayerStart(res => result = res, info.inCharaNo);
		yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(res => m_ChrListResPacket = res, new ChrListRequestPacket());
		NetManager.inst.EndAuth();

		if (result != PacketResult.SUCCESS)
		{
			OkWindowExec ok = OkWindowExec.Create(res => { }, text[(int)CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE], result.ToString(), true, false);
			while (ok)
			{
				yield return null;
			}
		}

		if (m_ChrListResPacket == null || m_ChrListResPacket.inChrNum <= 0)
		{
			CommonUtilBase.StartCoroutine(ChangeSceneTask(CHARACTER_CREATE_SCENE_NAME));
			yield break;
		}
		CreateBars();
		m_IsBusy = false;
	}

	/// <summary>
	/// Fetches the list again to get the character's appearance packet, then opens the channel
	/// select, which logs in with it on the channel chosen.
	/// </summary>
	IEnumerator LoginTask(int charaNo)
	{
		m_IsBusy = true;
		NetManager netManager = NetManager.inst;
		PlayerInfo playerInfo = default(PlayerInfo);
		bool isAvatarLoaded = false;

		yield return netManager.StartAuth();
		PacketRecieveHandler avatarHandler = delegate(PacketType paketType, ResponsePacket packet) {
			if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2 && ((ChrAvatar2ResponsePacket)packet).inCharactorNumber == charaNo)
			{
				playerInfo.SetInfo((ChrAvatar2ResponsePacket)packet);
				isAvatarLoaded = true;
			}
		};
		netManager.packetRecieveEvent += avatarHandler;
		yield return netManager.ExchangePacket<ChrListResponsePacket>(res => m_ChrListResPacket = res, new ChrListRequestPacket(), 15f, 3);
		float limit = Time.time + 15f;
		while (!isAvatarLoaded && Time.time < limit)
		{
			yield return null;
		}
		netManager.packetRecieveEvent -= avatarHandler;
		netManager.EndAuth();

		var info = FindCharacter(charaNo);
		if (!isAvatarLoaded || info.inCharaNo != charaNo)
		{
			m_IsBusy = false;
			yield break;
		}
		playerInfo.SetInfo(info);
		ChannelSelectWindow channelSelect = ChannelSelectWindow.CreateFromTitle();
		channelSelect.CharaInfo = info;
		channelSelect.PlayerInfo = playerInfo;
		// Only the channel select answers taps while it shows; its cancel gives them back here.
		while (channelSelect)
		{
			yield return null;
		}
		m_IsBusy = false;
	}
}
