/*
 * Opens the purchase dialog for the dungeon piggy bank's repair item and reports the outcome to
 * the caller. Create instantiates the prefab and runs Init. Init stores the callback, targets the
 * platform's repair item ID and the dp_repair situation, and starts the InfoUpdate coroutine. When
 * the purchase is confirmed, ItemBuyEnterExec hides this dialog and opens the confirmation window.
 * That window's result is forwarded to the stored callback, and then the dialog is destroyed.
 */
using UnityEngine;



//ダンジョン貯金箱の修復アイテム購入ダイアログクラス
public class DungeonRepairItemBuyDialog : IndividualWebItemBuyDialog
{

    //ウィンドウの生成
    public static DungeonRepairItemBuyDialog Create(System.Action<GameConstants.WindowResult> res)
    {
        //ダンジョン貯金箱購入画面ダイアログのプレハブを生成する
        var Obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,
                                     "Reprot/DungeonRepairItemBuyDialog");

        //生成されたダンジョン貯金箱購入画面ダイアログのコンポーネントを取得する
        var Script = Obj.GetComponent<DungeonRepairItemBuyDialog>();

        //取得したコンポーネントの初期化を行う
        Script.Init(res);

        return Script;
    }


    //ダンジョン貯金箱修復アイテム購入画面ウィンドウの生成
    protected void Init(System.Action<GameConstants.WindowResult> res)
    {
        // Stored first because the confirmation window's callback in ItemBuyEnterExec invokes it
        // later.
        m_Result = res;

        //位置をずらしてみる
        transform.localPosition = new Vector3(0, 0, -5);

        //ダンジョン貯金箱の修復アイテムのIDを取得する
        m_ItemNo = TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;

        //修復アイテムの購入画面に設定する
        SetStuetion(IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair);

        //商品情報(客観情報)の更新処理へ
        this.StartCoroutine(this.InfoUpdate());
    }

    protected override void ItemBuyEnterExec()
    {
        // The dialog is hidden rather than destroyed so that m_Result and m_ProductItem stay
        // usable until the confirmation window answers.
        this.gameObject.SetActive(false);

        //SecondJobChangeUnlockItemBuyEnterWindow のオープン
        SecondJobChangeUnlockItemBuyEnterWindow.Create(
            (GameConstants.WindowResult res) =>
        {
            // Only COMPLETE is passed through; FAILURE and every other result are reported to the
            // caller as FAILURE, and the dialog is destroyed in each case.
            if (res == GameConstants.WindowResult.COMPLETE)
            {
                //指定の結果処理を呼ぶ
                m_Result(GameConstants.WindowResult.COMPLETE);
                Destroy(this.gameObject);
            }
            else if (res == GameConstants.WindowResult.FAILURE)
            {
                //指定の結果処理を呼ぶ
                m_Result(GameConstants.WindowResult.FAILURE);
                Destroy(this.gameObject);
            }
            else
            {
                //指定の結果処理を呼ぶ
                m_Result(GameConstants.WindowResult.FAILURE);
                Destroy(this.gameObject);
            }
        },
            m_ProductItem.product_id,
            m_ProductItem.game_id,
            m_ProductItem
        );

    }   //ItemBuyEnterExec()


}   //public class DungeonRepairItemBuyDialog : IndividualWebItemBuyDialog
