/*
 * Shows the hair salon makeup stone purchase dialog and hands the confirm step to
 * HairSalonMakeupStoneBuyEnterWindow. Create instantiates the prefab and must run Init before use,
 * because Init sets the result callback, reads the item number from constant data, marks the hair
 * salon product situation and starts InfoUpdate. When ItemBuyEnterExec runs, this dialog hides
 * itself and opens the enter window with its current product. Whatever comes back is passed on
 * through m_Result as OK, Close or Back, and the dialog then destroys itself.
 */
using UnityEngine;


public class HairSalonMakeupStoneBuyDialog : IndividualWebItemBuyDialog
{
    public HairSalonMakeupStoneBuyDialog()
    {

    }


    /// <summary>
	/// 作成.
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="res">Res.</param>
	public static HairSalonMakeupStoneBuyDialog Create(System.Action<GameConstants.WindowResult> res)
    {
        var component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxl<string>(3737574026u)).GetComponent<HairSalonMakeupStoneBuyDialog>();

        component.Init(res);

        return component;
    }


    /// <summary>
	/// 初期化
	/// </summary>
	/// <param name="res"></param>
	protected void Init(System.Action<GameConstants.WindowResult> res)
    {

        this.m_Result = res;

        this.transform.localPosition = new Vector3(0, 0, -5f);


        // アイテムNoの読み込み.
        var const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.HAIR_SALON_MAKEUP_STONE_NO);
        // If the constant is missing, m_ItemNo is left unchanged; a non-numeric first value makes
        // int.Parse throw.
        if (const_element != null)
        {
            this.m_ItemNo = int.Parse(const_element.value[0]);
        }

        // カテゴリーの読み込み
        this.SetStuetion(IndividualWebItemBuyDialog.ProductSituationCodeType.hair_salon);


        //購入してるかどうかチェック
        this.StartCoroutine(InfoUpdate());
    }


    /// <summary>
    /// アイテム購入入口専用ダイアログチェック画面を呼び出し専用メソッド
    /// </summary>
    protected override void ItemBuyEnterExec()
    {

        // The dialog is only hidden here, so the callback below can still report through it and
        // destroy it.
        this.gameObject.SetActive(false);
        HairSalonMakeupStoneBuyEnterWindow.Create((GameConstants.WindowResult res) =>
        {

            if (res == GameConstants.WindowResult.OK)
            {
                this.m_Result(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);

            }
            else if (res == GameConstants.WindowResult.Close)
            {
                this.m_Result(GameConstants.WindowResult.Close);
                GameObject.Destroy(this.gameObject);

            }
            else
            {
                // Every other result, such as the Cancel sent when no item could be received, is
                // reported as Back.
                this.m_Result(GameConstants.WindowResult.Back);
                GameObject.Destroy(this.gameObject);

            }

        }, m_ProductItem.product_id, m_ProductItem.game_id, m_ProductItem);

    }
}
