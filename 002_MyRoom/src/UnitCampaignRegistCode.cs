/*
 * Shows a dialog for typing a code, prefilled with the registAddress passed to Create, and hands
 * the typed text to onClickRegist. Awake sets the labels and starts with OK disabled. OnSubmit
 * enables OK only when the text is not empty and differs from the stored registAddress. Cancel and
 * the back key destroy the dialog's GameObject, while register leaves it open for the handler to
 * deal with.
 */
using System;
using UnityEngine;

public class UnitCampaignRegistCode : UiPanelControl
{
	[SerializeField] private UILabel _titleLabel;

	protected virtual UILabel titleLabel { get { return _titleLabel; } }

	[SerializeField] private UILabel _descLabel;

	protected virtual UILabel descLabel { get { return _descLabel; } }

	[SerializeField] private UIInput _codeInput;

	protected virtual UIInput codeInput { get { return _codeInput; } }

	[SerializeField] private UILabel _okButtonLabel;

	protected virtual UILabel okButtonLabel { get { return _okButtonLabel; } }

	[SerializeField] private Collider _okButtonCollider;

	protected virtual Collider okButtonCollider { get { return _okButtonCollider; } }

	[SerializeField] private UISprite _okButtonBackground;

	protected virtual UISprite okButtonBackground { get { return _okButtonBackground; } }

	[SerializeField] private UILabel _cancelButtonLabel;

	protected virtual UILabel cancelButtonLabel { get { return _cancelButtonLabel; } }

	public virtual Action<string> onClickRegist { get; set; }
	public virtual Action onClickCancel { get; set; }

	/// <summary>
	/// Keeps the value Create received so OnSubmit can tell whether the input has been changed.
	/// </summary>
	protected virtual string registAddress { get; set; }

	public static UnitCampaignRegistCode Create(string registAddress)
	{
		UnitCampaignRegistCode unitCampaignRegist = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefabs/Dialog/UnitCampaignRegistCode", true).GetComponent<UnitCampaignRegistCode>();

		// Stored in both places so that unchanged input can be detected.
		unitCampaignRegist.codeInput.text = registAddress;
		unitCampaignRegist.registAddress = registAddress;

		return unitCampaignRegist;
	}

	protected override void Awake()
	{
		base.Awake();
        titleLabel.text = StringTable.GetStringTable((StringTable.TableData)5798);
        descLabel.text = StringTable.GetStringTable((StringTable.TableData)5801);
        codeInput.defaultText = StringTable.GetStringTable((StringTable.TableData)5799);
        okButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5800);
        cancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
        // OK starts disabled and grayed out.
        okButtonCollider.enabled = false;
        okButtonBackground.color = Color.gray;
    }

	public override void OnChildClick(GameObject component)
	{
        var name = component.name;

        if (name != null)
        {
            if (name == "Button_Cancel")
            {
                //キャンセルボタン
                OnBackKey();
            }
            else if (name == "Button_Regist")
            {
                //登録ボタン
                if (onClickRegist != null)
                {
                    // Passes the text as typed, with no check here; the disabled collider is the
                    // only thing blocking a click on unchanged or empty input.
                    onClickRegist(codeInput.text);
                }
            }
        }
	}

	public override void OnBackKey()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	private void OnSubmit()
	{
		// For example, with a registAddress of "abc", input "abc" or "" disables OK, while "abd"
		// enables it.
		if (string.IsNullOrEmpty(codeInput.text) || registAddress == this.codeInput.text)
		{
			okButtonCollider.enabled = false;
			okButtonBackground.color = Color.gray;
		}
		else
		{
			okButtonCollider.enabled = true;
			okButtonBackground.color = Color.white;
		}
	}
}
