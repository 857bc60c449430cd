/*
 * Adds min and max buttons to a counter input. Each click is dispatched by the child object's
 * name: up and down go to base helpers, while min and max jump NowCnt straight to MinCnt or
 * MaxCnt. After every click, both bound buttons are refreshed, so a button sitting at its limit is
 * grayed and has its collider disabled. The focus list wraps the base list with the min button
 * first and the max button last.
 */
using UnityEngine;

/// <summary>
/// 数値入力rangeクラス
/// 最大値と最小値ボタン機能付き
/// </summary>
public class CountInputAddMinMax : CountInput
{
	// 参照
	[SerializeField] private UISprite maxBtnSprite;		// 最大ボタンスプライト
	[SerializeField] private UISprite minBtnSprite;		// 最小ボタンスプライト
	[SerializeField] private BoxCollider maxBtnCol;		// 最大ボタンコリジョン
	[SerializeField] private BoxCollider minBtnCol;		// 最小ボタンコリジョン

	#region publicメソッド

	/// <summary>
	/// ボタンクリック処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// ボタン押下判定
		string objName = component.name;

		// Names are matched exactly; any other name changes nothing, yet the bound-button refresh
		// below still runs for every click.
		if (objName != null)
		{
			if (objName == "ButtonUp")
			{// 上ボタン押下
				ClickUpButton();
			}
			else if (objName == "ButtonDown")
			{// 下ボタン押下
				ClickDownButton();
			}
			else if (objName == "MaxButton")
			{// 最大値ボタン押下
				ClickMaxButton();
			}
			else if (objName == "MinButton")
			{// 最小値ボタン押下
				ClickMinButton();
			}
		}

		// ボタンの色を確定する
		ConfirmMax();
		ConfirmMin();
	}

	#endregion publicメソッド

	/// <summary>
	/// 最大値ボタンが押下された
	/// </summary>
	void ClickMaxButton()
	{
		NowCnt = MaxCnt;	// 数値を最大にする
	}

	/// <summary>
	/// 最小値ボタンが押下された
	/// </summary>
	void ClickMinButton()
	{
		NowCnt = MinCnt;	// 数値を最小にする
	}

	/// <summary>
	/// 表示の更新
	/// </summary>
	public void ConfirmInput()
	{
		ConfirmMax();
		ConfirmMin();
	}

	/// <summary>
	/// MAXボタンの色を確定する
	/// </summary>
	protected override void ConfirmMax()
	{
		// The base refresh runs first, then this class updates its own max button from the same
		// NowCnt.
		base.ConfirmMax();

		// Only exact equality with the bound grays the button and disables its collider, so it
		// cannot be clicked again; any other value restores white and clickability.
		if (NowCnt == MaxCnt)
		{// 最大値の場合
			maxBtnSprite.color = Color.gray;
			maxBtnCol.enabled = false;
		}
		else
		{
			maxBtnSprite.color = Color.white;
			maxBtnCol.enabled = true;
		}
	}

	/// <summary>
	/// MINボタンの色を確定する
	/// </summary>
	protected override void ConfirmMin()
	{
		base.ConfirmMin();

		// Mirrors ConfirmMax for the lower bound.
		if (NowCnt == MinCnt)
		{// 最小値の場合
			minBtnSprite.color = Color.gray;
			minBtnCol.enabled = false;
		}
		else
		{
			minBtnSprite.color = Color.white;
			minBtnCol.enabled = true;
		}
	}

	/// <summary>
	/// このボタンに含まれるフォーカス可能なコンポーネントを取得する
	/// </summary>
	/// <returns>フォーカス対象のコンポーネントリスト</returns>
	public override System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> list = base.GetFocusObjList();
		// Min is inserted ahead of the base's objects and max is appended after them, so focus
		// runs min, base order, then max.
		list.Insert(0, minBtnCol.gameObject);
		list.Add(maxBtnCol.gameObject);
		return list;
	}
}
