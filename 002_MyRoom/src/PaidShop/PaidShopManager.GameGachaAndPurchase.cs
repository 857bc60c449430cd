/*
 * Runs two paid-shop flows as coroutines: spinning an in-game gacha paid with a time-limited
 * resource, and buying a product with gems. Each flow builds a confirmation message, shows a
 * yes/no dialog and waits until the dialog object evaluates false, which for a Unity object means
 * it has been destroyed. It then calls the server between connect dialogs and reports the outcome
 * with OK dialogs. The shared isBusy flag is set once work begins and cleared on every later exit
 * path. A spin ends by playing the gacha direction and refreshing time-limited resources, and a
 * purchase ends by refetching coin info.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SystemExtension.Text.StringBuilder;

namespace PaidShop
{
public partial class PaidShopManager : MonoBehaviour {
    /// <summary>
    /// Checks the player's balance of the gacha's time-limited resource, confirms the spin, then
    /// spins on the server. It loads and caches the prize list if needed, plays the direction,
    /// reports overflowed items and refreshes resources.
    /// </summary>
    IEnumerator DispGacha(GachaSpinData spinData)
    {
        // These locals are written by dialog and API callbacks and read after the matching yield
        // returns.
        var result = false;
        var spinResult = default(GameGachaDoResponse);
        System.Action<GameGachaDoResponse> onSpin = delegate(GameGachaDoResponse res){
         spinResult = res;
        };

        isBusy = true;
        // Looks up the held pack whose element id matches the time-limited resource this gacha
        // element costs.
        var resource = timeLimitResourceList.Find(
            delegate(TimeLimitResourcePack check)
            {
                return check.element.id == spinData.info.inGameGachaElement.gachaElement.timeLimitResourceId;
            }
        );
        // With quantity 5 and price 3 the player is asked to confirm; with quantity 2 only a
        // shortage message is shown and the coroutine ends.
        if (resource.packet.quantity >= spinData.set.price)
        {
            var builder = new System.Text.StringBuilder();
            // Confirmation shows the resource name, the price and the stack count; the next line
            // adds the current holding.
            builder.AppendLineFormat(StringTable.GetStringTable(5878), new object[] { resource.element.name, spinData.set.price.ToString(), spinData.set.stack.ToString() });
            builder.AppendFormat(StringTable.GetStringTable(5879), resource.element.name, resource.packet.quantity);
            result = false;
            var yesNodialog = UGUI.YesNoDialog.Create(
                (res) =>
                {
                    result = res;
                }, StringTable.GetStringTable(2605), builder.ToString(), UGUI.DialogBase.BackgroundType.Solid);
            yield return new WaitWhile(
                () =>
                {
                    return yesNodialog;
                }
            );
            // Declining the confirmation releases isBusy before anything is sent to the server.
            if (!result) 
            {
                isBusy = false;
                yield break;
            }
        }
        else
        {
            var dialog = UGUI.OkDialog.Create(
                null, StringTable.GetStringTable(2611),
                 string.Format(StringTable.GetStringTable(5877), resource.element.name,
                          resource.packet.quantity
                 ),
                UGUI.DialogBase.BackgroundType.Solid
            );
            yield return new WaitWhile(
                () =>
                {
                    return dialog;
                }
            );
            isBusy = false;
            yield break;
        }
        // Cleared so the value read afterwards is the one onSpin delivers from this call.
        spinResult = null;
        CommonUtilBase.CreateConnectDialog();
        // The last argument is true only for multi-stacks, so stack 10 passes true and stack 1
        // passes false.
        yield return CommonApi.GameGachaDoStart(onSpin, spinData.info.gacha_id, (1 < spinData.set.stack));
        CommonUtilBase.DeleteConnectDialog();
        // A non-OK server result ends the flow without playing the direction.
        if (spinResult.result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            isBusy = false;
            yield break;
        }
        
        // The prize list is fetched only once per gacha and stored on spinData.info, so later
        // spins reuse it.
        if (spinData.info.gacha_prize == null)
        {
            var list = default(List<GachaPrize>);
            System.Action<List<GachaPrize>> onGetList =
                delegate(List<GachaPrize> a)
                {
                    list = a;
                };
            CommonUtilBase.CreateConnectDialog();
            yield return PaidShopUtil.GetGameGachaPrizeList(onGetList, spinData.info.gacha_id);
            CommonUtilBase.DeleteConnectDialog();

            if(list != null)
            {
                spinData.info.gacha_prize = list.ToArray();
                spinData.info.gacha_prize_count = list.Count;
            }
        }
        // Stops if no prize list could be obtained or it holds fewer entries than
        // gacha_prize_count says.
        if (spinData.info.gacha_prize == null || spinData.info.gacha_prize.Length < spinData.info.gacha_prize_count)
        {
            isBusy = false;
            yield break;
        }
        // Recorded only after a successful spin with a usable prize list.
        lastSpinGacha = spinData;

        var purchaseInfo = new GachaPurchaseInfo();
        purchaseInfo.SetData(spinResult);
        detailWindow.UpdateTag();
        var dispData = new GachaDirection.GachaDirection.DispData();
        dispData.gemOk = true;
        dispData.continueOk = false;
        dispData.ticketOk = false;
        // Movie is skipped for single-prize gachas or when no rare exists; e.g. 5 prizes with a
        // rare plays it, 5 without a rare skips it.
        dispData.skipMovie = (spinData.info.gacha_prize_count <= 1 || !spinData.info.isRareExist);
        direction.StartDirection(purchaseInfo, dispData);

        // Items the server reports as overflowed are named in a dialog that must be dismissed
        // before resources are refreshed.
        if (spinResult.overflowItemNoS.Length > 0)
        {
            var message = string.Format(StringTable.GetStringTable(5237), Torrelix.DataUtil.ItemElementToNameString(spinResult.overflowItemNoS));
            var dialog = UGUI.OkDialog.Create(
                    null, StringTable.GetStringTable(2611),
                     message,
                    UGUI.DialogBase.BackgroundType.Solid
                );
            yield return new WaitWhile(
                () =>
                {
                    return dialog;
                }
            );                
        }
        // Refreshes the time-limited resources with no callback before the busy flag is released.
        yield return GetLeakedTimeLimitResources(null);
        isBusy = false;
    }

    /// <summary>
    /// Buys num units of a product with gems: checks the balance, confirms, executes the purchase,
    /// reports the result and refetches coin info.
    /// </summary>
    public IEnumerator Purchase(ProductData data, int num)
    {
        bool result;
        var code = default(ProductPurchaseInfo);
        // With 100 gems, price 30 and num 4 the total 120 exceeds the balance, so the gem top-up
        // flow starts instead and no dialog is shown.
        if (gemData.gem < (data.price * num))
        {
            StartCoroutine(AddGem());
            yield break;
        }

        string itemName = data.name;
        string iconPath = null;
        var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(data.game_id);
        // Only the first product type takes its icon and display name from item data, and only
        // when the item is found; the second type uses a fixed icon path; any other keeps the
        // product name with no icon.
        if (data.product_type == Module.gxp<string>(3822525042u))
        {
            if (item != null)
            {
                iconPath = item.iconPath;
                itemName = item.jpName;
            }
        }
        else if (data.product_type == Module.gxo<string>(1337409468u))
        {
            iconPath = Module.gxo<string>(1358905651u);
        }

        var builder = new System.Text.StringBuilder();
        builder.AppendLine(itemName);
        builder.AppendLineFormat(StringTable.GetStringTable(2635), new object[] { StringTable.GetStringTable(41), data.price * num, StringTable.GetStringTable(2647), num, StringTable.GetStringTable(2637) });
        builder.AppendLine();
        builder.AppendLineFormat(StringTable.GetStringTable(2639), new object[] { gemData.gem, gemData.paidGem, gemData.freeGem });
        // Type 1 and any unlisted type show the same expense note.
        switch (data.coin_expense_type_id)
        {
            case 1:
                builder.AppendLine(StringTable.GetStringTable(2640));
                break;
            case 2:
                builder.AppendLine(StringTable.GetStringTable(2642));
                break;
            case 3:
                builder.AppendLine(StringTable.GetStringTable(2641));
                break;
            default:
                builder.AppendLine(StringTable.GetStringTable(2640));
                break;
        }

        result = false;
        var yesNodialog = UGUI.YesNoDialog.Create(a => result = a, StringTable.GetStringTable(2605), builder.ToString(), UGUI.DialogBase.BackgroundType.Solid);
        yield return new WaitWhile(
            ()=>{
                return yesNodialog;
                }
        );
        // Declining ends the coroutine before isBusy is set, so nothing needs resetting.
        if (!result)
        {
            yield break;
        }

        isBusy = true;
        code = null;
        // PurchaseExec hands back the purchase info through the callback, and its result selects
        // the dialog below.
        yield return PaidShopUtil.PurchaseExec((res) => code = res, data, num, this);
        //購入後
        var error = string.Empty;
        var isPointShortage = false;
        var purchaseResult = code.GetPurchaseResult();
        // Only PurchaseOk shows the bought item; every other result sets an error string shown in
        // a single failure dialog.
        switch (purchaseResult)
        {
            case ProductPurchaseInfo.PurchaseResult.PurchaseOk:
                var okDialog = UGUI.OkDialogWithItem.Create(null, StringTable.GetStringTable(2718),StringTable.GetStringTable(2725), UGUI.DialogBase.BackgroundType.Solid);
                okDialog.SetItem(iconPath, itemName, num);
                yield return new WaitWhile(
                    ()=>{
                        return okDialog;
                        }
                );
                break;
            case ProductPurchaseInfo.PurchaseResult.PointShortage:
                error = StringTable.GetStringTable(2719);
                isPointShortage = true;
                break;
            case ProductPurchaseInfo.PurchaseResult.SaleNot:
                error = StringTable.GetStringTable(2727);
                break;
            case ProductPurchaseInfo.PurchaseResult.PurchaseLimitOver:
                error = StringTable.GetStringTable(2728);
                break;
            default:
                error = StringTable.GetStringTable(2721);
                break;
        }
        if (!string.IsNullOrEmpty(error))
        {
            var failDialog = UGUI.OkDialog.Create(null, StringTable.GetStringTable(2718), error, UGUI.DialogBase.BackgroundType.Solid);
            yield return new WaitWhile(
                ()=>{
                    return failDialog;
                    }
            );
        }

        // Stays false unless UpdateCoinInfo invokes the callback, which is treated as a failed
        // coin fetch.
        bool getCoinOk = false;
        CommonUtilBase.CreateConnectDialog();
        yield return UpdateCoinInfo(delegate
        {
            getCoinOk = true;
        });
        CommonUtilBase.DeleteConnectDialog();
        if (!getCoinOk)
        {
            // A failed coin refresh hands off to the shop's fail-close task with the gem error
            // code.
            StartCoroutine(InitFailCloseTask(PaidShopManager.InitResult.Fail_GetGem));
            isBusy = false;
            yield break;
        }
        isBusy = false;
        // After a point shortage the top-up flow starts only once coin info is current and isBusy
        // is cleared.
        if (isPointShortage)
        {
            StartCoroutine(AddGem());
        }
    }
}
}
