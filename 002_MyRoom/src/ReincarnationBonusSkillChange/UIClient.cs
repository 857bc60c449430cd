/*
 * Entry point of the bonus skill change flow. It first asks the server whether a change is
 * allowed. If it is, it builds the Operations and a UIFactory and opens the skill select window.
 * If not, it shows a notice and reports false. In the allowed case, dst is later called through
 * the UIFactory's finished wrapper.
 */
namespace ReincarnationBonusSkillChange
{
  using System;

  /// <summary>
  /// UI層にクライアントクラス
  /// </summary>
  public class UIClient
  {
    /// <summary>
    /// Start this instance.
    /// </summary>
    /// <param name="dst">Dst.</param>
    /// <param name="use_item_name">Use item name.</param>
    /// <param name="use_item_uid">Use item uid.</param>
    public void Start(Action<bool> dst, string use_item_name, long use_item_uid)
    {
      this.IsEnableChangeBonusSkill(enable =>
      {
        if (enable)
        {
          var operations = new Operations();
          operations.CreateOperations(new OperationFactory());
          // The uid is stored on the change manager before any window exists, so the later change
          // request sends it.
          operations.skill_type_change_manager.use_item_uid = use_item_uid;
          var factory = new UIFactory(dst);
          factory.use_item_name = use_item_name;
          factory.operations = operations;
          // The connection counter is reset after the check request and before the windows start
          // their own requests.
          ConnectCounter.GetInstance().ResetCount();
          factory.CreateSkillSelectWindow();
        }
        else
        {
          OKWindowWithMultiMessage.Create(() =>
          {
            dst.Invoke(false);
          }, StringTable.GetStringTable(StringTable.TableData.NOTICE_STRING_12), StringTable.GetStringTable(StringTable.TableData.NOTICE_STRING_58));
        }
      });
    }

    /// <summary>
    /// 生まれ変わりスキル変更可能かどうか
    /// </summary>
    /// <returns>The enable change bonus skill start.</returns>
    /// <param name="dst">Dst.</param>
    private UnityEngine.Coroutine IsEnableChangeBonusSkill(Action<bool> dst)
    {
      ConnectCounter.GetInstance().PlusCount();
      return CommonApi.ReincarnationBonusSkillChangeCheckStart(obj =>
      {
        ConnectCounter.GetInstance().MinusCount();
        // Only GAMEAPIRESULT_OK counts as allowed. Any other result leads to the notice window and
        // dst(false).
        dst.Invoke(obj.result == ServerApiResult.GAMEAPIRESULT_OK);
      });
    }
  }
}
