/*
 * Shows a menu with register, apply and close buttons and passes each click to an Action set by
 * the caller. Create builds it from a prefab and sets its text, with isRegisterd choosing which of
 * two strings labels the register button. When an Action is unset, its click does nothing.
 */
using System;
using UnityEngine;

public class UnitCampaignMenu : UiPanelControl
{
	[SerializeField] private UILabel _titleLabel;

	/// <summary>
	/// Virtual accessors let a subclass supply different labels without changing the serialized
	/// fields.
	/// </summary>
	protected virtual UILabel titleLabel { get { return _titleLabel; } }

	[SerializeField] private UILabel _registButtonLabel;

	protected virtual UILabel registButtonLabel { get { return _registButtonLabel; } }

	[SerializeField] private UILabel _applyButtonLabel;

	protected virtual UILabel applyButtonLabel { get { return _applyButtonLabel; } }

	[SerializeField] private UILabel _closeButtonLabel;

	protected virtual UILabel closeButtonLabel { get { return _closeButtonLabel; } }

	public virtual Action onClickRegistCode { get; set; }
	public virtual Action onClickApplyCode { get; set; }
	public virtual Action onClickCloseCode { get; set; }

	public static UnitCampaignMenu Create(bool isRegisterd)
	{
		UnitCampaignMenu unitCampaignMenu = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "Prefabs/Dialog/UnitCampaignMenu", true).GetComponent<UnitCampaignMenu>();
		unitCampaignMenu.SetText(isRegisterd);
		return unitCampaignMenu;
	}

	public virtual void SetText(bool isRegisterd)
	{
		titleLabel.text = StringTable.GetStringTable((StringTable.TableData)5794);
		// True selects string 5795 and false selects 5796.
		registButtonLabel.text = ((!isRegisterd) ? StringTable.GetStringTable((StringTable.TableData)5796) : StringTable.GetStringTable((StringTable.TableData)5795));
		applyButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5797);
		closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
	}

	public override void OnChildClick(GameObject component)
	{
        var name = component.name;

        // Clicks on objects with other names are ignored.
        if (name != null)
        {
            if (name == "Button_Regist")
            {
                //機密コード登録ボタン
                if (onClickRegistCode != null)
                {
                    onClickRegistCode();
                }
            }
            else if (name == "Button_Apply")
            {
                //機密コード申請ボタン
                if (onClickApplyCode != null)
                {
                    onClickApplyCode();
                }
            }
            else if (name == "Button_Close")
            {
                //閉じるボタン
				OnBackKey();
            }
        }
	}

	/// <summary>
	/// The close button also comes here, so both routes run onClickCloseCode. Nothing here destroys
	/// the menu; that is left to the handler.
	/// </summary>
	public override void OnBackKey()
	{
		if (onClickCloseCode != null)
		{
			onClickCloseCode();
		}
	}
}
