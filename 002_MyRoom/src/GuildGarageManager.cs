/*
 * Runs the guild storage screen. Awake creates the deposit, withdrawal and input panels, loads an
 * error-window prefab and publishes the instance through m_inst. GarageWindowMove and
 * InputWindowMove switch between the two list panels and the input panel. MessageCreate shows an
 * error window that Update removes on the next key press. GarageChangeTask either clears
 * isGarageTouch or refreshes the withdrawal panel through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ギルド倉庫管理クラス
public class GuildGarageManager : MonoBehaviour
{
	private		GameObject			m_messagePre		= null;
	private		UILabel				m_messageLabel		= null;
	private		GameObject			m_message			= null;
	/// <summary>
	/// True while an error window is open; Update polls it so the window closes on any key.
	/// </summary>
	private		bool				m_messageFlag		= false;
	public		bool				isGarageTouch		= false;
	public		GuildGarageDepositExec 	garageDeposit		= null;
	public		GuildGarageDrawerExec 	garageDrawer		= null;
	public		GuildGarageInputExec 	garageInput			= null;

	// 装備データ構造体
	public static	GuildGarageManager	m_inst				= null;
	public	EquipElementData[]			m_equipElementData;
	public ItemBagUIManager.EquipStatus m_equipStatus		= new ItemBagUIManager.EquipStatus();

	private void	Awake()
	{
		// 静的代入
		m_inst	= this;

		// 各UI情報
		garageDeposit		= CommonApiBase.CreateUi("Prefab/GuildGarage/GarageDeposit",	"GuildGarageDeposit").GetComponent<GuildGarageDepositExec>();
		garageDrawer		= CommonApiBase.CreateUi("Prefab/GuildGarage/GarageDrawer",		"GuildGarageDrawer").GetComponent<GuildGarageDrawerExec>();
		garageInput			= CommonApiBase.CreateUi("Prefab/GuildGarage/GarageInput",		"GuildGarageInput").GetComponent<GuildGarageInputExec>();
		m_messagePre		= Resources.Load("Prefab/GuildGarage/UI_pamikimaker_ErrorWindow") as GameObject;
		// The label belongs to the loaded prefab, not to an instance, so MessageCreate sets its
		// text before creating each window.
		m_messageLabel		= m_messagePre.transform.Find("Title2Label").GetComponent<UILabel>();

	}
	
	// Update is called once per frame
	void Update()
	{
		// メッセージ更新
		if (m_messageFlag)
		{
			if(Input.anyKey)
			{
				// Any held key closes the window on the first frame the flag is set.
				DestroyImmediate(m_message);
				m_messageFlag	= false;
			}
		}
	}


	// 削除時呼ばれる関数
	public void AllDelete()
	{
		DestroyImmediate(garageDeposit.gameObject);
		DestroyImmediate(garageDrawer.gameObject);
		DestroyImmediate(garageInput.gameObject);
		// The three panels are separate objects, so they are destroyed before this object.
		DestroyImmediate(this.gameObject);
	}

	// 各UI情報を動かす
	public void GarageWindowMove()
	{
		garageDeposit.Exec(true);
		garageDrawer.Exec(true);
		CommonUtilBase.SetActiveRecursively(garageInput.gameObject, false);
	}

	// 各UI情報を動かす
	public void InputWindowMove(GuildGarageInputExec.GarageKind in_kind, ItemInfo in_itemInfo, string in_detailText, string in_itemEffect)
	{
		float	pos = 0;
		if(in_kind == GuildGarageInputExec.GarageKind.Drawer)
		{
			// The panel's centre sits 225 units inside the screen edge; with UIRootWidth 1280, 640
			// - 225 gives -415 (left) for Drawer and +415 otherwise.
			pos	= -((GameSystemBase.UIRootWidth * 0.5f) - 225f);
		}
		else
		{
			pos	= (GameSystemBase.UIRootWidth * 0.5f) - 225f;
		}

		garageInput.transform.localPosition	= new Vector3(pos, this.transform.localPosition.y, this.transform.localPosition.z);
		CommonUtilBase.SetActiveRecursively(garageInput.gameObject, true);

		garageInput.SetInfo(in_kind, in_itemInfo, in_detailText, in_itemEffect);
		garageDeposit.Exec(false);
		garageDrawer.Exec(false);
	}

	public void MessageCreate(string in_errorMessage)
	{
		m_messageLabel.text	= in_errorMessage;

		m_message	= CommonApiBase.CreatePreUI(m_messagePre, this.transform);
		m_messageFlag	= true;
	}

	// 所持アイテムの描画設定 使用、装備可能かの判定込み
	public void BarParentInit()
	{
		garageDeposit.BarParentInit();
		garageDrawer.BarParentInit();
	}

	public void GarageChangeTask()
	{
		// A set flag only consumes itself; the OK window and the drawer refresh run only when it
		// is false.
		if(isGarageTouch)
		{
			isGarageTouch	= false;
		}
		else
		{
			GuildManager.m_inst.createOkWindowTask("はんにゃ相手のしてた操作の反応なし", "もやいの言う通り、開き直って、強引に実装");
			GuildGarageManager.m_inst.GarageUpdate();
		}
	}

	private Coroutine GarageUpdate()
	{
		return StartCoroutine(garageUpdate());
	}

	private IEnumerator garageUpdate()
	{
		if(garageDrawer != null)
		{
			// The coroutine waits for the drawer's update; with no drawer it ends at once.
			yield return garageDrawer.InfoUpdate();
		}
	}
}
