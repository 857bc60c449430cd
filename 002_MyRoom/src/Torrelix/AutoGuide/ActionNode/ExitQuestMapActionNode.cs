/*
 * Sets the move target in OnStart from the current portals, StopDistance, and the network
 * manager's last entered field.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    // クエストマップから外に移動する
    // 停止距離が指定されていてポータルがある場合はポータルに移動
    // それ以外は最後に入ったマップに移動する
    public class ExitQuestMapActionNode : MoveBaseActionNode
    {
        public override void OnStart()
        {
            if (StopDistance > 0f && SceneManager.portalManager.Portal.Count > 0)
            {
                // 脱出ゲートに移動する
                int fieldNo = SceneManager.currentField.field_no;
                // Only the first portal in the list is used as the destination.
                SetTargetPosition(fieldNo, SceneManager.portalManager.Portal[0].transform.position);
            }
            else
            {
                // 最後にいたマップに移動する
                SetTargetPosition(NetManager.inst.LastEnteredFieldNo, null);
            }
        }
    }
}
