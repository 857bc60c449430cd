/*
 * Holds the one shown connecting dialog in the static Inst, which CommonUtilBase sets when
 * creating it and Destroy clears, and blocks touches beneath it with a screen-sized BoxCollider.
 */
using UnityEngine;

/// <summary>
/// 通信中ダイアログの基底. 出ている間は Inst が自分を指す.
/// </summary>
public class ConnectingDialogBase : MonoBehaviour
{
	/// <summary>出ている通信中ダイアログ.</summary>
	public static ConnectingDialogBase Inst { get; set; }

	/// <summary>通信中ダイアログが出ているかどうか.</summary>
	public static bool IsExist
	{
		get { return Inst != null; }
	}

	/// <summary>表示する文言.</summary>
	protected virtual string labelText { get; set; }

	/// <summary>消す.</summary>
	public virtual void Destroy()
	{
		// Cleared first, since Object.Destroy takes effect only at the end of the frame and
		// IsExist would otherwise stay true until then.
		Inst = null;
		Object.Destroy(gameObject);
	}

	/// <summary>下の UI に触れないよう、画面全体を覆う.</summary>
	public virtual void SetModal()
	{
		var collider = gameObject.GetComponent<BoxCollider>();
		if (collider == null)
		{
			collider = gameObject.AddComponent<BoxCollider>();
		}
		collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);
	}
}
