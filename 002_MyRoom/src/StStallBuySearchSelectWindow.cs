/*
 * Drives the street-stall buy filter screen: it fills its labels from StreetStallManager's text
 * dictionary and the string table, seeds the price inputs with GameConstants.MONEY_MIN and
 * MONEY_MAX, and registers the buttons, checkboxes and inputs for focus navigation. Each search
 * button first copies the two checkbox states into StreetStallManager, then asks the manager to
 * switch to the new-arrivals list, category selection or name input. The price handlers write
 * entered bounds into the manager and reset a bound that crosses the other.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 露店購入絞り込み画面
/// </summary>
public class StStallBuySearchSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;
	//検索方法ボタン
	[SerializeField]
	private UILabel m_NewButtonLabel = null;								//新着ボタン
	[SerializeField]
	private UILabel m_CategoryButtonLabel = null;							//カテゴリボタン
	[SerializeField]
	private UILabel m_NameButtonLabel = null;								//名前ボタン
	[SerializeField]
	private UILabel m_BackButtonLabel = null;								//戻るボタン
	//チケット無しアイテム表示
	[SerializeField]
	private UICheckbox m_TicketIgnoreCheck = null;							//チケット無しのアイテムを表示しない
	[SerializeField]
	private UILabel m_TicketIgnoreText = null;

	//パスワード入力済みアイテム表示
	[SerializeField]
	private UICheckbox m_PasswordIgnoreCheck = null;						//パスワード入力済みのアイテムを表示しない
	[SerializeField]
	private UILabel m_PasswordIgnoreText = null;

	//オプション条件
	[SerializeField]
	private UILabel m_OptionTitleLabel = null;								//オプションタイトル
	[SerializeField]
	private UILabel m_PriceMinLabel = null;									//金額下限
	[SerializeField]
	private UILabel m_PriceMaxLabel = null;									//金額上限

	[SerializeField]
	private UIInput m_PriceMinKeyInput = null;								//金額下限
	[SerializeField]
	private UIInput m_PriceMaxKeyInput = null;								//金額上限

	/// <summary>テキストセット</summary>
	private void SetText()
	{
		// SetText runs from Start, so StreetStallManager.inst and its text must be set up by the
		// time this panel starts.
		StreetStallManager m_SSmanager = StreetStallManager.inst;

		m_TitleLabel.text = m_SSmanager.m_TextDict[67];

		m_NewButtonLabel.text = m_SSmanager.m_TextDict[68];
		m_CategoryButtonLabel.text = m_SSmanager.m_TextDict[69];
		m_NameButtonLabel.text = m_SSmanager.m_TextDict[70];
		m_BackButtonLabel.text = m_SSmanager.m_TextDict[133];

		//チケット無しアイテム表示
		m_TicketIgnoreText.text = StringTable.GetStringTable(StringTable.TableData.ST_STBUY_CHECKBOXTEXT_WITHOUT_TICKET);

		//パスワード入力済みアイテム表示
		m_PasswordIgnoreText.text = StringTable.GetStringTable(StringTable.TableData.ST_STBUY_CHECKBOXTEXT_PASSWORD_INPUTTED);

		//オプション条件
		m_OptionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_STBUY_CAPTION_OPTION);
		m_PriceMinLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_STBUY_CAPTION_PRICE_MIN);
		m_PriceMaxLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_STBUY_CAPTION_PRICE_MAX);

		return;
	}

	protected override void Awake()
	{
		base.Awake();

		// Inputs start at the widest range, MONEY_MIN to MONEY_MAX, before SetFocus builds a focus
		// list that includes them.
		m_PriceMinKeyInput.text = GameConstants.MONEY_MIN.ToString();
		m_PriceMaxKeyInput.text = GameConstants.MONEY_MAX.ToString();

		//フォーカス機能を追加して最初のフォーカスを指定
		SetFocus();

		return;
	}

	void Start()
	{
		SetText();

		CommonApiBase.AddDeleteUIObject(this.gameObject);	//UI破棄登録

		return;
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name, so renaming FPB_New, FPB_Category, FPB_Name
		// or Btn_Back in the scene breaks dispatch; any other name does nothing.
		string selectObjName = component.name;

		//"新着"ボタン押下
		if (selectObjName == "FPB_New")
		{
			ClickNew();
		}
		//"カテゴリ"ボタン押下
		else if (selectObjName == "FPB_Category")
		{
			ClickCategory();
		}
		//"名前"ボタン押下
		else if (selectObjName == "FPB_Name")
		{
			ClickName();
		}
		else if (selectObjName == "Btn_Back")		//"戻る"ボタン押下
		{
			StreetStallManager.inst.ChangeFirstSelect();
		}

		return;
	}
	public override void OnBackKey()
	{
		// The back key behaves exactly like Btn_Back.
		StreetStallManager.inst.ChangeFirstSelect();
		return;
	}

	//新着ボタン押下
	private void ClickNew()
	{
		//設定しておく
		SettingSearchOption();

		//いらないかもしれないけど設定しておこう。
		StreetStallManager.inst.m_NowBuySearch = StreetStallManager.SerachSelect.NEW;

		// 新着表示開始
		StreetStallManager.inst.ChangeBuySearch(true);
		return;
	}
	//カテゴリボタン押下
	private void ClickCategory()
	{
		// Checkbox states reach the manager before the screen change, as in ClickNew and
		// ClickName.
		SettingSearchOption();

		// カテゴリ選択画面へ
		StreetStallManager.inst.ChangeCategorySelect();
		return;
	}
	//名前ボタン押下
	private void ClickName()
	{
		SettingSearchOption();

		// 名前入力画面へ
		StreetStallManager.inst.ChangeNameInput();

		return;
	}



	//-------------------------------------------------
	//検索条件の設定
	//-------------------------------------------------
	private void SettingSearchOption()
	{
		// An unassigned checkbox leaves the manager's current flag as it was instead of clearing
		// it.
		if (m_TicketIgnoreCheck != null)
		{
			StreetStallManager.inst.IgnoreNeedTicketItem = m_TicketIgnoreCheck.isChecked;
		}

		//入力済みパスワードが存在すればそれを代入する
		if (m_PasswordIgnoreCheck != null)
		{
			StreetStallManager.inst.IgnoreSettingPassword = m_PasswordIgnoreCheck.isChecked;
		}

	}

	// 下限金額入力
	private void OnSubmitPriceMin()
	{
		// The text is parsed twice: int.Parse stores it as the new minimum, then long.TryParse
		// puts the same value into originalMax for the check. Example: with SearchMaxMoney 1000,
		// entering 5000 sets the minimum to 5000, finds 5000 > 1000, and resets the minimum and
		// the input to MONEY_MIN.
		long originalMax = StreetStallManager.inst.SearchMaxMoney;
		StreetStallManager.inst.SearchMinMoney = int.Parse(m_PriceMinKeyInput.text);

		string tSampleStr = m_PriceMinKeyInput.text;

		if (!string.IsNullOrEmpty(tSampleStr))
		{
			//数値じゃないのはありえない
			if (long.TryParse(tSampleStr, out originalMax) == true)	
			{
				//上限より大きいのは非常に良くない。ほんと良くない。
				if (originalMax > StreetStallManager.inst.SearchMaxMoney)
				{
					//下限値を最低値に戻す
					StreetStallManager.inst.SearchMinMoney = GameConstants.MONEY_MIN;
					m_PriceMinKeyInput.text = GameConstants.MONEY_MIN.ToString();
					return;
				}
			}
		}
	}
	// 上限金額入力
	private void OnSubmitPriceMax()
	{
		// Mirrors OnSubmitPriceMin: entering 50 against a SearchMinMoney of 100 stores 50, finds
		// 50 < 100, and resets the maximum and the input to MONEY_MAX.
		long originalMin = StreetStallManager.inst.SearchMinMoney;
		StreetStallManager.inst.SearchMaxMoney = int.Parse(m_PriceMaxKeyInput.text);

		string tSampleStr = m_PriceMaxKeyInput.text;

		if (!string.IsNullOrEmpty(tSampleStr))
		{
			if (long.TryParse(tSampleStr, out originalMin) == true)
			{
				//下限より小さかったらちょっとあり得ない
				if (originalMin < StreetStallManager.inst.SearchMinMoney)
				{
					//上限値を最大値に戻す
					StreetStallManager.inst.SearchMaxMoney = GameConstants.MONEY_MAX;
					m_PriceMaxKeyInput.text = GameConstants.MONEY_MAX.ToString();

				}
			}
		}
	}

	/// <summary>フォーカスを設定する</summary>
	void SetFocus()
	{
		// Built during Awake, so every serialized reference GetFoucsObjList reads must already be
		// assigned.
		UIFocusableComponent.CreateAndSetFocus(GetFoucsObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		return;
	}

	/// <summary>フォーカスを制御するボタンリストを取得する</summary>
	private List<GameObject> GetFoucsObjList()
	{
		List<GameObject> prizmObjs = new List<GameObject>();

		//ボタンリスト
		prizmObjs.Add(m_NewButtonLabel.transform.parent.gameObject);
		prizmObjs.Add(m_CategoryButtonLabel.transform.parent.gameObject);
		prizmObjs.Add(m_NameButtonLabel.transform.parent.gameObject);

		//チケット無しアイテム表示
		prizmObjs.Add(m_TicketIgnoreCheck.gameObject);

		//パスワード入力済みアイテム表示
		prizmObjs.Add(m_PasswordIgnoreCheck.gameObject);

		prizmObjs.Add(m_PriceMinKeyInput.transform.gameObject);
		prizmObjs.Add(m_PriceMaxKeyInput.transform.gameObject);

		prizmObjs.Add(m_BackButtonLabel.transform.parent.gameObject);

		return prizmObjs;
	}

}
