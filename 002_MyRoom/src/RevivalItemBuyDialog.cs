/*
 * Revival-item variant of the web item buy dialog. Create spawns the prefab and Init picks the
 * item number from constant data. Confirming hands off to a second window whose result is passed
 * back through m_Result.
 */
using UnityEngine;

public class RevivalItemBuyDialog : IndividualWebItemBuyDialog
{
	public static new RevivalItemBuyDialog Create( System.Action<GameConstants.WindowResult> res )
	{
		RevivalItemBuyDialog comp = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "popup.itembuy.revival" )
			.GetComponent<RevivalItemBuyDialog>();
		
		comp.Init( res );
		return comp;
	}
	
	protected new void Init( System.Action<GameConstants.WindowResult> res )
	{
		m_Result = res;
		// If the constant is missing, m_ItemNo keeps its existing value; otherwise the first value
		// string is parsed as an int.
		ConstElement conste = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REVIVAL_ITEM_NO);
		if(conste != null) {
			m_ItemNo = int.Parse(conste.value[0]);
		}
		this.transform.localPosition = new Vector3(0,0,-5);
		StartCoroutine(InfoUpdate());
		
	}
	
	protected override void ItemBuyEnterExec()
	{
		// The dialog is only hidden while the confirm window is open; each branch below forwards a
		// result and then destroys it.
		this.gameObject.SetActive(false);
		RevivalItemBuyEnterWindow.Create( ( GameConstants.WindowResult res ) =>
		{
			if(res == GameConstants.WindowResult.YES)//ok
			{
				m_Result.Invoke(GameConstants.WindowResult.YES);
				Destroy(this.gameObject);
			}
			else if(res == GameConstants.WindowResult.RUNNING)//dialog起動中
			{
				m_Result.Invoke(GameConstants.WindowResult.RUNNING);
				Destroy(this.gameObject);
			}
			else//キャンセル
			{
				m_Result.Invoke(GameConstants.WindowResult.NO);
				Destroy(this.gameObject);
			}
		},
		m_ProductItem.product_id,m_ProductItem.game_id,m_ProductItem);//ok/ng/OBJ
		
	}
}
