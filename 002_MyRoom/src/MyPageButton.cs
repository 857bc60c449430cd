/*
 * Sets the button label from the string table, and removes the whole button object if any of three
 * shop-ignore flags is set.
 */
using UnityEngine;

public class MyPageButton : MonoBehaviour
{
	[SerializeField] UILabel MypageLabel;

	private void Awake()
	{
		if (MypageLabel != null)
			MypageLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TABLE_SETTING_MAINTENANCE);

		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop == true
			|| AcShopManager.ignore_ac_shop == true
			|| TitleWindowExec.IgnoreTorrelixSettingIgnoreButton == true)
		{
			Destroy(this.gameObject);
		}
	}
}
