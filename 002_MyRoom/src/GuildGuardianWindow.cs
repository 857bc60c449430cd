/*
 * Runs a Unity panel that shows the guild's current guardian, either as a 3D model or as a text
 * status sheet, and opens three sub-windows from its buttons. On start, ReloadGuardianInfo fetches
 * the guardian list from the server, and the facility list when a guardian is found. It uses these
 * to build the cage count, the model and the status text. A click runs OnClickTask, which either
 * switches view mode or hides this panel until the opened sub-window is destroyed and then reloads
 * everything. m_IsClickDisable blocks clicks and the back key while loading or while a click is
 * being handled. The public static helpers compute the status sheet and facility bonuses from the
 * global data tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ギルドガーディアン・メインウィンドウ
/// </summary>
public class GuildGuardianWindow : UiPanelControl
{
	// ▼雇用
	[SerializeField] UILabel m_LeftTitleLabel = default;
	// ▲雇用

	// ▼ガーディアン名
	[SerializeField] UILabel m_RightTitleLabel = default;
	// ▲ガーディアン名

	// ▼ガーディアン雇用
	[SerializeField] UILabel m_EmployButtonLabel = default;
	// ▲ガーディアン雇用

	// ▼牢獄
	[SerializeField] UILabel m_CageButtonLabel = default;
	// ▲牢獄

	// ▼施設
	[SerializeField] UILabel m_FacilitiesButtonLabel = default;
	// ▲施設

	// ▼戻る
	[SerializeField] UILabel m_CloseButtonLabel = default;
	// ▲戻る

	// ▼進化プレビュー
	[SerializeField] UILabel m_PreviewButtonLabel = default;
	// ▲進化プレビュー

	// ▼ステータス
	[SerializeField] UILabel m_StatusButtonLabel = default;
	// ▲ステータス

	// ▼ガーディアン3Dビューア
	[SerializeField] MonsterViewer m_PetViewer = default;
	// ▲ガーディアン3Dビューア

	// ▼ステータス
	[SerializeField] ItemDescPanel m_StateDescPanel = default;
	// ▲ステータス

	// ボタン操作
	[SerializeField] UISprite m_PreviewButtonBack = default;
	[SerializeField] UISprite m_StatusButtonBack = default;
	// ボタン操作


	// 選択中のコマンド
	private PetManageWindow.WindowMode m_SelectMode;

	// リクエスト中の制御
	private bool m_IsClickDisable = false;

	// 画面コールバック
	private Action<bool> m_Result;

	// ガーディアン数
	private int m_GuardianNum = 0;

	// フォーカス
	private UIFocusableComponent m_Focus;

	/// <summary>
	/// Sprite names and the tint that SetWindowMode swaps between the preview and status button
	/// backgrounds to mark the selected one.
	/// </summary>
	readonly string NON_SELECT_SPRITE = "name003";
	readonly string SELECT_SPRITE = "name032";
	readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Instantiates the prefab under the UI root and stores the callback. Delete invokes m_Result
	/// without a null check, so instances are expected to come from here.
	/// </summary>
	public static GuildGuardianWindow Create(Action<bool> result)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SubWindowGuardianDamage").GetComponent<GuildGuardianWindow>();
		window.m_Result = result;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SubWindow_GuardianDamage_Hire);
		this.m_EmployButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_HireButton);
		this.m_CageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_CageButton);
		this.m_FacilitiesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_FacilitiesButton);
		this.m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SubWindow_Close);

		// 進化プレビュー
		this.m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_EvolutionButton);
		// ステータス
		this.m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_StatusButton);

		// Input stays blocked until Start has loaded the guardian info and attached the button
		// handlers.
		this.m_IsClickDisable = true;

		// Focus is built during Awake, before Start's asynchronous loading begins.
		this.SetFocus();
	}

	/// <summary>
	/// Reports false to the creator's callback, releases the 3D model, then destroys the whole
	/// panel.
	/// </summary>
	private void Delete()
	{
		m_Result.Invoke(false);
		this.m_PetViewer.DestroyModel();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Unity runs this coroutine after Awake. Each label's parent is the clickable button, so a
	/// UiComponentControl linked to this panel is added to each one. This happens only after the
	/// first load, and input is then re-enabled.
	/// </summary>
	private IEnumerator Start()
	{
		yield return this.ReloadGuardianInfo();

		this.m_EmployButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_CageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_FacilitiesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		this.m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		this.m_IsClickDisable = false;
	}

	public override void OnBackKey()
	{
		if (this.m_IsClickDisable == true)
			return;

		this.Delete();
	}

	public override void OnChildClick(GameObject component)
	{
		if (this.m_IsClickDisable == true)
			return;
		// Runs through CommonUtilBase rather than this component. NextWindowExec deactivates this
		// GameObject while it waits, and in Unity that stops coroutines owned by its components.
		CommonUtilBase.StartCoroutine(this.OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name. A name matching no branch just re-enables input.
	/// For the three sub-window buttons, input stays blocked until the sub-window closes and the
	/// reload finishes.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		this.m_IsClickDisable = true;

		var nextWindowName = component.name;
		if (nextWindowName == "Label_Hire")
		{
			yield return CommonUtilBase.StartCoroutine(this.NextWindowExec(GuildGuardianEmployWindow.Create().gameObject));
		}
		else if (nextWindowName == "Label_Cage")
		{
			yield return CommonUtilBase.StartCoroutine(this.NextWindowExec(GuildGuardianCageWindow.Create().gameObject));
		}
		else if (nextWindowName == "Label_Facilities")
		{
			yield return CommonUtilBase.StartCoroutine(this.NextWindowExec(GuildGuardianFacilitiesWindow.Create().gameObject));
		}
		else if (nextWindowName == "Label_Close")
		{
			this.Delete();
		}
		else if (nextWindowName == "Label_Preview")
		{
			this.SetWindowMode(PetManageWindow.WindowMode.Preview);
		}
		else if (nextWindowName == "Label_Status")
		{
			this.SetWindowMode(PetManageWindow.WindowMode.Status);
		}

		this.m_IsClickDisable = false;
	}

	/// <summary>
	/// The connect dialog stays up for the whole reload and is removed on both exit paths: no
	/// guardian found, or the end of the method.
	/// </summary>
	private IEnumerator ReloadGuardianInfo()
	{
		CommonUtilBase.CreateConnectDialog();

		// Cleared first so an old status sheet is not left behind when no guardian is found.
		this.m_StateDescPanel.DescText = string.Empty;

		// 雇用中のガーディアンを調べます.
		System.Nullable<GuardianData> guardianData = null;
		yield return CommonApi.GuildGuardianGetInfo((GuardianData[] data) =>
		{
			if (data != null)
			{
				// m_GuardianNum is assigned inside the loop, so an empty array leaves it at its
				// previous value. The guardian shown is the last element with a nonzero
				// taking_state. For example, with states [0,1,0,2], index 3 is chosen.
				for (int i = 0; i < data.Length; i++)
				{
					this.m_GuardianNum = data.Length;

					if ((data[i]).taking_state == 0)
						continue;

					guardianData = data[i];
				}
			}
		});

		// 牢獄の数（初期値）
		int cageNum = GuildGuardianWindow.GetCageDefaultNum();

		// Facility info is fetched only when a guardian was selected, so otherwise the cage count
		// stays at the default. Type-6 facility values are added to it: a default of 3 plus values
		// 1 and 2 gives 6. facilityDatas is also passed to the status sheet below.
		FacilityData[] facilityDatas = null;
		if (guardianData.HasValue)
		{
			// 施設情報を取得します.
			yield return CommonApi.GuildGuardianGetFacilityInfo((FacilityData[] datas) =>
			{
				facilityDatas = datas;
				foreach (var data in datas)
				{
					var facilityData = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
					if (facilityData == null)
						continue;
					// 牢獄追加施設
					if (facilityData.type != 6)
						continue;

					cageNum += facilityData.value;
				}
			});
		}

		this.m_CageButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardian_CageButton) + "　"
									+ this.m_GuardianNum.ToString() + "/" + cageNum; // ガーディアンの数/牢獄の数

		// まだ、雇用していない（まだガーディアンデータがない）
		if (guardianData.HasValue == false)
		{
			CommonUtilBase.DeleteConnectDialog();
			yield break;
		}

		// prefab stays null when the mob number is not in the monster table. The folder and file
		// names are both msh_name: RESOURCE_PATH_MOB + name + slash + name.
		string prefab = null;
		var monsterData = GlobalResources.GLOBAL_RESOURCES.monsterData.find(guardianData.Value.mob_no);
		if (monsterData == null)
		{
			this.m_RightTitleLabel.text = string.Empty;
		}
		else
		{
			this.m_RightTitleLabel.text = monsterData.monster_jname; // ガーディアンの名前
			prefab = GameConstants.RESOURCE_PATH_MOB + monsterData.msh_name + GameConstants.RESOURCE_PATH_SLASH + monsterData.msh_name;
		}

		// The model is loaded only when the guardian info entry exists, because its scale and
		// vertical offset come from that entry.
		var guardianInfoData = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(guardianData.Value.mob_no);
		// ガーディアンの情報
		if (guardianInfoData != null)
		{
			this.m_PetViewer.SetScale(guardianInfoData.scale);
			this.m_PetViewer.SetYCorrection(guardianInfoData.y_correction);
			yield return this.m_PetViewer.InitTask(prefab);
		}

		// Uses the short overload, so no change arrows appear on this screen.
		this.m_StateDescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString(guardianData.Value.status_text, guardianData.Value.mob_no, guardianData.Value.exp,
			guardianData.Value.mhp, guardianData.Value.atk, guardianData.Value.matk, guardianData.Value.def, guardianData.Value.mdef, guardianData.Value.cri,
			facilityDatas);

		// After NextWindowExec resets m_SelectMode to Non, this call re-applies the preview
		// visuals instead of returning early.
		this.SetWindowMode(PetManageWindow.WindowMode.Preview);

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ウィンドウモードを切り替える
	/// </summary>
	/// <param name="mode">モード</param>
	private void SetWindowMode(PetManageWindow.WindowMode mode)
	{
		// すでに選択しているモードなら何もしない
		if (this.m_SelectMode == mode)
			return;

		// ガーディアンViewer/情報ウインドウ有効/無効化
		if (mode == PetManageWindow.WindowMode.Preview)
		{
			// 進化プレビュー
			this.m_PetViewer.gameObject.SetActive(true);
			this.m_PetViewer.EnableModel = true;
			this.m_StateDescPanel.gameObject.SetActive(false);
			this.m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			this.m_StatusButtonBack.color = Color.white;

			this.m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			this.m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else
		{
			// ステータス
			this.m_PetViewer.gameObject.SetActive(false);
			this.m_PetViewer.EnableModel = false;
			this.m_StateDescPanel.gameObject.SetActive(true);
			this.m_PreviewButtonBack.color = Color.white;
			this.m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			this.m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			this.m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}

		this.m_SelectMode = mode;
	}

	/// <summary>
	/// ガーディアン・ステータスの文字列を整形して返す.
	/// 通常のガーディアンステータスの場合は xxxPrev 系の引数に xxx 系の引数と同じものを入れてください.
	/// 比較表示の場合は、xxxPrev 系の引数に比較元の値を入れると、値の異なる項目に印が付きます.
	/// </summary>
	/// <param name="proxy_text">指定されている場合は、そのまま返します</param>
	/// <param name="mobNo">ガーディアンの番号</param>
	/// <param name="exp">ガーディアンの累積経験値</param>
	/// <param name="hpPoint">拡張ポイント(HP)</param>
	/// <param name="atkPoint">拡張ポイント(物理攻撃力)</param>
	/// <param name="matkPoint">拡張ポイント(魔法攻撃力)</param>
	/// <param name="defPoint">拡張ポイント(物理防御力)</param>
	/// <param name="mdefPoint">拡張ポイント(魔法防御力)</param>
	/// <param name="criPoint">拡張ポイント(加護率)</param>
	/// <param name="datas">施設情報の配列</param>
	/// <param name="hpPointPrev">比較元の拡張ポイント(HP)</param>
	/// <param name="atkPointPrev">比較元の拡張ポイント(物理攻撃力)</param>
	/// <param name="matkPointPrev">比較元の拡張ポイント(魔法攻撃力)</param>
	/// <param name="defPointPrev">比較元の拡張ポイント(物理防御力)</param>
	/// <param name="mdefPointPrev">比較元の拡張ポイント(魔法防御力)</param>
	/// <param name="criPointPrev">比較元の拡張ポイント(加護率)</param>
	public static string GetGuardianStatusString(string proxy_text, int mobNo, int exp,
		int hpPoint, int atkPoint, int matkPoint, int defPoint, int mdefPoint, int criPoint, FacilityData[] datas,
		int hpPointPrev, int atkPointPrev, int matkPointPrev, int defPointPrev, int mdefPointPrev, int criPointPrev)
	{
		// Returns proxy_text verbatim when it is non-empty. Otherwise it returns an empty string
		// if the monster, guardian info or level lookup fails. Only when all three succeed is the
		// level line, GP line and six stat lines built.
		string result;
		// 基本テキスト
		if (!string.IsNullOrEmpty(proxy_text))
		{
			return proxy_text;
		}
		else
		{
			result = string.Empty;
		}

		// ガーディアン基礎ステータスを取得
		Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(mobNo);
		if (monster == null)
		{
			return string.Empty;
		}

		// 拡張ポイントの倍率を取得
		GuildGuardianInfoListElement guardianInfoData = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(mobNo);
		if (guardianInfoData == null)
		{
			return string.Empty;
		}

		// 経験値からレベルを取得
		GuardianLevelsElement guardianLevelsData = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(exp);
		if (guardianLevelsData == null)
		{
			return string.Empty;
		}

		GuildGuardianWindow.FacilityBuffStatus facilityBuff = GuildGuardianWindow.GetFacilityBuffStatus(datas);
		result = result + "Lv : " + guardianLevelsData.level.ToString() + "\n";

		int leftGP = 0;
		// GP left is the next level's required exp minus current exp. At level 5 with 1000 exp and
		// level 6 at 1200, it shows 200. With no level above, it shows 0.
		GuardianLevelsElement nextElement = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.findFromLevel(guardianLevelsData.level + 1);

		// 次のレベルがある場合
		if (nextElement != null)
		{
			leftGP = nextElement.exp - exp;
		}

		result = result + "　"
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_GPStatus) + CommonUtil.GetTextOfMoneyAmount(leftGP, false) + "\n";
		result = result + "\n";

		const string arrowUp = "▲";
		string prefix = string.Empty;

		// Each stat is base + points × per-point multiplier + facility bonus. For example, base HP
		// 500, 3 points × 20 and a bonus of 40 give 620. The min and max attack values get the
		// same addition. The last stat uses the monster's status_dex as its base.
		int hp = monster.status_mhp + hpPoint * guardianInfoData.hp + facilityBuff.hp;
		int atkMin = monster.weapon_min_atk + atkPoint * guardianInfoData.atk + facilityBuff.atk;
		int atkMax = monster.weapon_max_atk + atkPoint * guardianInfoData.atk + facilityBuff.atk;
		int matkMin = monster.weapon_min_magatk + matkPoint * guardianInfoData.matk + facilityBuff.matk;
		int matkMax = monster.weapon_max_magatk + matkPoint * guardianInfoData.matk + facilityBuff.matk;
		int def = monster.protector_phydef + defPoint * guardianInfoData.def + facilityBuff.def;
		int mdef = monster.protector_magdef + mdefPoint * guardianInfoData.mdef + facilityBuff.mdef;
		int cri = monster.status_dex + criPoint * guardianInfoData.cri + facilityBuff.cri;

		// The arrow is prepended whenever the point value differs from its comparison value, in
		// either direction.
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_HpStatus) + " : "
			+ (hpPoint != hpPointPrev ? arrowUp : string.Empty)
			+ hp.ToString() + prefix + "\n";
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_Strength) + " : "
			+ (atkPoint != atkPointPrev ? arrowUp : string.Empty)
			+ atkMin.ToString() + " - " + atkMax.ToString() + prefix + "\n";
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_MagicStrength) + " : "
			+ (matkPoint != matkPointPrev ? arrowUp : string.Empty)
			+ matkMin.ToString() + " - " + matkMax.ToString() + prefix + "\n";
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_Defense) + " : "
			+ (defPoint != defPointPrev ? arrowUp : string.Empty)
			+ def.ToString() + prefix + "\n";
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_MagicIsDefenced) + " : "
			+ (mdefPoint != mdefPointPrev ? arrowUp : string.Empty)
			+ mdef.ToString() + prefix + "\n";
		result = result
			+ StringTable.GetStringTable(StringTable.TableData.GuildGuardian_Dex) + " : "
			+ (criPoint != criPointPrev ? arrowUp : string.Empty)
			+ cri.ToString() + prefix + "\n";

		return result;
	}
	/// <summary>
	/// This overload passes the current points as the comparison values, so no arrows appear. A
	/// non-empty proxy_text is shown in place of the computed sheet, as in the full overload.
	/// </summary>
	public static string GetGuardianStatusString(string proxy_text, int mobNo, int exp,
		int hpPoint, int atkPoint, int matkPoint, int defPoint, int mdefPoint, int criPoint, FacilityData[] datas)
	{
		string result = string.Empty;
		// Delegates with each point value as its own comparison value.
		result = GetGuardianStatusString(proxy_text, mobNo, exp,
			hpPoint, atkPoint, matkPoint, defPoint, mdefPoint, criPoint, datas,
			hpPoint, atkPoint, matkPoint, defPoint, mdefPoint, criPoint);
		return result;
	}

	/// <summary>
	/// Per-stat facility bonuses plus cage and revival GP values. All start at zero, so a missing
	/// or empty facility list yields no bonus.
	/// </summary>
	public class FacilityBuffStatus
	{
		public int hp;
		public int atk;
		public int matk;
		public int def;
		public int mdef;
		public int cri;
		public int cage;
		public int revival_gp;

		public FacilityBuffStatus()
		{
			this.hp = 0;
			this.atk = 0;
			this.matk = 0;
			this.def = 0;
			this.mdef = 0;
			this.cri = 0;
			this.cage = 0;
			this.revival_gp = 0;
		}
	}

	/// <summary>
	/// A null array returns all zeros, and facility numbers missing from the table are skipped.
	/// Types 0–5 are summed into their stat. Types 6 and 7 are assigned, so the last matching
	/// facility's value is kept. Other types are ignored.
	/// </summary>
	public static FacilityBuffStatus GetFacilityBuffStatus(FacilityData[] datas)
	{
		GuildGuardianWindow.FacilityBuffStatus result = new GuildGuardianWindow.FacilityBuffStatus();
		if (datas != null)
		{
			for (int i = 0; i < datas.Length; i++)
			{
				FacilityData data = datas[i];
				var facilityData = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
				if (facilityData == null)
					continue;

				if (facilityData.type == 0)
				{
					// HP増加施設
					result.hp += facilityData.value;
				}
				else if (facilityData.type == 1)
				{
					// 物理攻撃力増加施設
					result.atk += facilityData.value;
				}
				else if (facilityData.type == 2)
				{
					// 魔法攻撃力増加施設
					result.matk += facilityData.value;
				}
				else if (facilityData.type == 3)
				{
					// 物理防御力増加施設
					result.def += facilityData.value;
				}
				else if (facilityData.type == 4)
				{
					// 魔法防御力増加施設
					result.mdef += facilityData.value;
				}
				else if (facilityData.type == 5)
				{
					// 加護率増加施設
					result.cri += facilityData.value;
				}
				else if (facilityData.type == 6)
				{
					// 牢獄追加施設
					result.cage = facilityData.value;
				}
				else if (facilityData.type == 7)
				{
					// ガーディアン復活時必要GP減少施設
					result.revival_gp = facilityData.value;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// デフォルトの牢獄数を取得します.
	/// </summary>
	public static int GetCageDefaultNum()
	{
		// Parses the first string of the constant entry as the base cage count. It returns 0 when
		// the entry is missing, and int.Parse throws if the string is not an integer.
		int result = 0;
		ConstElement data = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_GUARDIAN_CAGE_COUNT);
		if (data != null)
		{
			result = int.Parse(data.value[0]);
		}
		return result;
	}

	/// <summary>
	/// Hides this panel and polls once per frame. Unity's overloaded == reports a destroyed object
	/// as null, so the loop ends when the sub-window is destroyed. The model is then released and
	/// the mode reset so that ReloadGuardianInfo rebuilds both from fresh data.
	/// </summary>
	private IEnumerator NextWindowExec(GameObject nextWnd)
	{
		// 自分を消す （削除したらコルーチンストップしちゃうので、オフで！
		this.gameObject.SetActive(false);

		// 次のウィンドウが閉じられるまで待つ
		while (nextWnd != null)
		{
			yield return null;
		}

		this.m_PetViewer.DestroyModel();
		this.m_SelectMode = PetManageWindow.WindowMode.Non;

		this.gameObject.SetActive(true);
		yield return CommonUtilBase.StartCoroutine(this.ReloadGuardianInfo());
	}

	private void SetFocus()
	{
		// The cancel key moves focus to the close button rather than closing. Closing is left to
		// OnBackKey or a click.
		this.m_Focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		this.m_Focus.onCancelKeyAction = () => this.m_Focus.SelectObject(this.m_CloseButtonLabel.transform.parent.gameObject, false);
	}

	private List<GameObject> GetFocusObjList()
	{
		// The same six button objects that Start wires up for clicks.
		List<GameObject> result = new List<GameObject>();
		result.Add(this.m_EmployButtonLabel.transform.parent.gameObject);
		result.Add(this.m_CageButtonLabel.transform.parent.gameObject);
		result.Add(this.m_FacilitiesButtonLabel.transform.parent.gameObject);
		result.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
		result.Add(this.m_PreviewButtonLabel.transform.parent.gameObject);
		result.Add(this.m_StatusButtonLabel.transform.parent.gameObject);
		return result;
	}
}
