/*
 * Plays a UI sound when the attached object is clicked, replacing Yes/No with the menu-select
 * sound unless the static flag allows Yes/No.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISoundButton : MonoBehaviour, IPointerClickHandler
{
	public static bool enableYesNoSound      = false;

	[SerializeField]
	private UISoundManager.SoundType _soundType = UISoundManager.SoundType.MenuSelect;
	public  UISoundManager.SoundType soundType { get { return this._soundType; } set { this._soundType = value; } }

	void OnClick()
	{
		if(enabled)
		{
			// Yes/No音が無効ならメニュー選択音に置き換える
			if(soundType == UISoundManager.SoundType.Yes || soundType == UISoundManager.SoundType.No)
			{
				if(!enableYesNoSound)
				{
					// The replacement is written back to the field, so this button plays
					// MenuSelect on every later click.
					soundType = UISoundManager.SoundType.MenuSelect;
				}
			}

			UISoundManager.PlaySound(soundType);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnClick();
	}
}
