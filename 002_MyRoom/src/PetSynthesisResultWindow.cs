/*
 * Displays the outcome of a pet synthesis, comparing the pet before and after. Create loads the
 * prefab and calls Init. Init stores the caller's callback, starts filling both pet bars, sets the
 * title from the success flag and the OK label, and gives focus to the OK button. Pressing OK or
 * the back key reports WindowResult.OK and then destroys the window.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameConstants;

public class PetSynthesisResultWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_OkButtonLabel;

    [SerializeField]
    private ResultPetBar m_BasePetBar;

    [SerializeField]
    private ResultPetBar m_ResultPetBar;

    [SerializeField]
    private UISprite m_LvUpIcon;

	private Action<WindowResult> m_Result;
	private UIFocusableComponent m_FocusCom;

	// 生成
	public static PetSynthesisResultWindow Create(Action<WindowResult> result, PetData base_data, PetData after_data, bool is_gSuccess)
	{
		PetSynthesisResultWindow window = CommonApiBase.CreateUi("AchieveWindow/AchieveSynthesis/PetSynthesisResultWindow", "PetSynthesisResultWindow").GetComponent<PetSynthesisResultWindow>();
		window.Init(result, base_data, after_data, is_gSuccess);
		return window;
	}

	private void Init(Action<WindowResult> result, PetData base_data, PetData after_data, bool is_gSuccess)
	{
		m_Result = result;
        // The coroutine waits for the base bar to finish before filling the result bar, which
        // receives both records. The labels and focus below are set right away, without waiting
        // for the bars.
        StartCoroutine(Init(base_data, after_data));
        // ID4000 is shown when is_gSuccess is true, and ID3999 otherwise.
        m_TitleLabel.text = is_gSuccess ? StringTable.GetStringTable(StringTable.TableData.ID4000) : StringTable.GetStringTable(StringTable.TableData.ID3999);
        m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID10);
		// フォーカス設定
		SetFocus();
	}

    private IEnumerator Init(PetData base_data, PetData after_data)
	{
        yield return m_BasePetBar.SetBasePetData(base_data);
        yield return m_ResultPetBar.SetResultPetData(after_data, base_data);
	}

	//! 子コンポーネントのクリックイベント
	public override void OnChildClick(GameObject component)
	{
        // Only a child named "OkButton" closes the window. The callback runs before Destroy, so
        // the window still exists while the caller reacts.
        string str = component.name;
        if (str != null)
        {
            if (str == "OkButton")
            {
                m_Result(WindowResult.OK);
                GameObject.Destroy(this.gameObject);
            }
        }
	}

	//! 戻るボタンを押した時に呼ばれる
	public override void OnBackKey()
	{
		// While an overlay panel exists, the back key is ignored, so this window stays open
		// beneath it.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(WindowResult.OK);
		GameObject.Destroy(this.gameObject);
	}

	//! フォーカス可能コンポーネントにフォーカスを設定
	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			gameObject
		);
	}

	//! フォーカス可能リストを取得
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		// The focus list has a single entry: the parent of the OK label, which is used as the
		// button object.
		focusObjList.Add(m_OkButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}
}
