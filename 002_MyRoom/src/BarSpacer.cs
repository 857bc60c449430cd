/*
 * Treats the transform's local scale as a spacer's size. Width and Height edit x and y of a cached
 * copy and write it back. When enabled, the object hides itself if either axis is zero or
 * negative.
 */
using UnityEngine;

/// <summary>
/// BarPageControlにて、表示スペースを調整する際に使用する
/// </summary>
public class BarSpacer : MonoBehaviour
{
	#region Field

	private Vector3 spaceScale;

	private Transform chacedTransform;

	#endregion



	#region Method

	#region MonoBehaviourMethod

	private void Awake()
	{
		chacedTransform = transform;
		// Because the copy starts from the scene scale, the setters keep z and the untouched axis.
		spaceScale = chacedTransform.localScale;
	}



	#endregion

	#endregion



	#region Accessor

	/// <summary>
	/// 幅属性
	/// </summary>
	public float Width
	{
		get
		{
			return spaceScale.x;
		}
		set
		{
			spaceScale.x = value;
			CalcurateSize();
		}
	}

	/// <summary>
	/// 高さ属性
	/// </summary>
	public float Height
	{
		get
		{
			return spaceScale.y;
		}
		set
		{
			spaceScale.y = value;
			CalcurateSize();
		}
	}

	/// <summary>
	/// 幅と高さの計算
	/// </summary>
	private void CalcurateSize()
	{
		chacedTransform.localScale = spaceScale;
	}



	#endregion

	#region OnEnableMethod

	/// <summary>
	/// 横縦どちらかの幅が設定されていない場合、非表示にする
	/// </summary>
	private void OnEnable()
	{
		var localScale = chacedTransform.localScale;
		// For example, a scale of (0, 5, 1) fails the first test, so the object is deactivated.
		// Setting Width afterwards does not re-enable it.
		if (!(localScale.x > 0) || !(chacedTransform.localScale.y > 0))
		{
			this.gameObject.SetActive(false);
		}
	}
	#endregion
}
