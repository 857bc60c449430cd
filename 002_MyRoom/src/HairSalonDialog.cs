/*
 * Runs the hair salon flow as a coroutine. When the server check returns 0, it shows an OK notice
 * and waits for it to close before setting a PlayerPrefs flag. It then creates the salon manager,
 * waits until that manager is destroyed, and destroys its own object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ヘアサロンダイアログ
/// </summary>
public class HairSalonDialog : MonoBehaviour
{
	/// <summary>
	/// 生成
	/// </summary>
	public static HairSalonDialog Create()
	{
		HairSalonDialog hairSalonDialog = new GameObject("HairSalonDialog").AddComponent<HairSalonDialog>();

		return hairSalonDialog;
	}

	/// <summary>
	/// 起動
	/// </summary>
	private IEnumerator Start()
	{
		bool isChecked = false;

		CommonUtilBase.CreateConnectDialog();
		// The connect dialog stays up only for this call, and a result of 0 is the only case that
		// shows the notice.
		if (CommonApi.LoadSalonIsFirst() == 0)
		{
			isChecked = true;
		}
		CommonUtilBase.DeleteConnectDialog();

		if (isChecked)
		{
			OkWindowExec window = OkWindowExec.Create
			(
				new System.Action<bool>(
					(bool res) => { }
				),
				StringTable.GetStringTable(StringTable.TableData.HAIR_SALON),
				StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MSG)
			);
			// A destroyed Unity object compares as false, so this loop ends once the window
			// closes.
			while (window)
			{
				yield return null;
			}

			PlayerPrefs.SetInt("EXPORT_SHORTCUT_23", 1);
		}

		HairSalonManager hairSalonManager = HairSalonManager.Create();
		while (hairSalonManager)
		{
			yield return null;
		}

		Destroy(this.gameObject);
	}
}
