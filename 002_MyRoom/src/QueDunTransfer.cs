/*
 * On start, opens a yes/no dialog. A yes while NetManager.inst exists sends a transfer to the
 * quest dungeon reception entrance, stores the channel field number and shop number in
 * PlayerPrefs, and destroys the object. A yes without NetManager.inst sends a different command
 * with the reception field id and a zero position, and the object stays. A no destroys the object.
 */
using UnityEngine;
using UGUI;

//【危険】ワールド転移コンポーネント

public class QueDunTransfer : MonoBehaviour
{
	/// <summary>
	/// Defaults to 0 unless ShopNo is set before the player answers yes.
	/// </summary>
	private int m_shop_no = 0;

    public int ShopNo
    {
        set
        {
            m_shop_no = value;
        }
    }

    void Start()
    {
		YesNoExec.Create((_res) =>
		{
			if (_res)
			{
				if (NetManager.inst != null)
				{
					var fieldEntranceElement = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(FieldSpecialInfo.SystemFieldQueDunReception.fieldId, 0);

					// If no entrance is found, no transfer is sent, but the settings below are
					// still saved.
					if (fieldEntranceElement != null)
					{
						//クエストダンジョン受付に帰るための入口へ転送コマンド送信
						GameCommandApi.RequestCommand(Module.gxm<string>(1440401534u), fieldEntranceElement.field_no, fieldEntranceElement.position_x, fieldEntranceElement.position_y, fieldEntranceElement.position_z, fieldEntranceElement.angle);
					}

					// Both keys end in the player number, so each player on the device keeps
					// separate values.
					SetPlayerPrefsMySetting(Module.gxl<string>(2872017371u) + NetManager.inst.mainPlayer.playerNo, NetManager.inst.channelFieldNo);
					SetPlayerPrefsMySetting(Module.gxn<string>(2466597697u) + NetManager.inst.mainPlayer.playerNo, m_shop_no);

					GameObject.Destroy(gameObject);
				}
				else
				{
					//ワールド接続状態で無い場合、ワールドへの移動を促す
					GameCommandApi.RequestCommand(Module.gxl<string>(1583885823u), FieldSpecialInfo.SystemFieldQueDunReception.fieldId, 0f, 0f, 0f, 0f);
				}
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}, StringTable.GetStringTable(StringTable.TableData.WK_PVP_TRANSFER_TO_FIELD_MAIN_DIAG_TITLE)
		 , StringTable.GetStringTable(StringTable.TableData.WK_PVP_TRANSFER_TO_FIELD_MAIN_DIAG_MESSAGE))
		 .SetHelpBookElement(UiWindowNameEnum.QueDunTransfer);
    }

	// ローカル設定保存
	void SetPlayerPrefsMySetting(string keyName, int saveData)
	{
		// Unity writes this immediately only to memory, and it reaches disk on PlayerPrefs.Save or
		// application quit.
		PlayerPrefs.SetInt(keyName, saveData);
	}
}
